/*
 * Builds a box as an intersection of six planes, with each normal pointing outward from origin by
 * half of the matching dimension. Since a Plane counts the side behind its normal as inside,
 * nesting the planes in Intersection nodes encloses the box. Each face also gets texture axes
 * scaled by 1/dimension and an origin at one corner, so texture coordinates run 0..1 across the
 * face.
 */
using DrateNia.Raytracer.Surfaces.Csg;

namespace DrateNia.Raytracer.Surfaces
{
  public class SurfaceBuilder
  {
    public static IRayCollidable BuildCuboid (Vector3 origin, Vector3 topNormal, Vector3 frontNormal, double width, double height, double depth)
    {
      topNormal = Vector3.Normalise(topNormal);
      frontNormal = Vector3.Normalise(frontNormal);
      // Right is top × front, which completes the box's local frame. It is unit length only when
      // top and front are perpendicular.
      var rightNormal = Vector3.Cross (topNormal, frontNormal);

      // Front face, whose texture starts at its top-left corner (−right, +top). u grows to the
      // right and v grows downward. For example, with width 2, a point 2 units right of the corner
      // has u = 1.
      var a = new Plane(frontNormal, origin + frontNormal * depth * (0.5f)) {
        TextureXAxis = rightNormal / width,
        TextureYAxis = -topNormal / height,
        TextureOrigin = origin + frontNormal * (depth * 0.5) + -rightNormal * (width * 0.5) + topNormal * (height * 0.5)
      };
      var b = new Plane(-frontNormal, origin - frontNormal * depth * (0.5f)) {
        TextureXAxis = -rightNormal / width,
        TextureYAxis = -topNormal / height,
        TextureOrigin = origin + -frontNormal * (depth * 0.5) + rightNormal * (width * 0.5) + topNormal * (height * 0.5)
      };
      var c = new Plane(topNormal, origin + topNormal * (height * 0.5f)) {
        TextureXAxis = rightNormal / width,
        TextureYAxis = frontNormal / depth,
        TextureOrigin = origin + -frontNormal * (depth * 0.5) + -rightNormal * (width * 0.5) + topNormal * (height * 0.5)
      };
      var d = new Plane(-topNormal, origin - topNormal * (height * 0.5f)) {
        TextureXAxis = rightNormal / width,
        TextureYAxis = -frontNormal / depth,
        TextureOrigin = origin + frontNormal * depth * 0.5 + -rightNormal * width * 0.5 + -topNormal * height * 0.5
      };
      var e = new Plane(rightNormal, origin + rightNormal * (width * 0.5f)) {
        TextureXAxis = -frontNormal / depth,
        TextureYAxis = -topNormal / height,
        TextureOrigin = origin + frontNormal * (depth * 0.5) + rightNormal * (width * 0.5) + topNormal * (height * 0.5)
      };
      var f = new Plane(-rightNormal, origin - rightNormal * (width * 0.5f)) {
        TextureXAxis = frontNormal / depth,
        TextureYAxis = -topNormal / height,
        TextureOrigin = origin + -frontNormal * (depth * 0.5) + -rightNormal * (width * 0.5) + topNormal * (height * 0.5)
      };

      // The six half-spaces are combined pairwise: front/back, then top/bottom with right/left.
      return new Intersection (new Intersection (a, b), new Intersection (new Intersection (c, d), new Intersection (e, f)));
    }

    /// <summary>
    /// A cube is a cuboid whose width, height and depth all equal size.
    /// </summary>
    public static IRayCollidable BuildCube (Vector3 origin, Vector3 topNormal, Vector3 frontNormal, double size)
    {
      return BuildCuboid (origin, topNormal, frontNormal, size, size, size);
    }
  }
}
