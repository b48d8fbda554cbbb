/*
 * An infinite plane made of the points p where Dot(Normal, p) equals Offset. Offset equals the
 * distance from the world origin only when Normal has unit length, which GetClosestPoint relies
 * on. The half-space behind the normal counts as inside, and texture coordinates are projections
 * onto two configurable axes.
 */
namespace DrateNia.Raytracer.Surfaces
{
  public class Plane : IRayCollidable, ITexturable
  {
    Vector3 normal, textureXAxis, textureYAxis;
    double offset;
    public Vector2 TextureOffset { get; set; }
    public Vector3 TextureOrigin { get; set; }

    #region --- Public Properties ---
    public Vector3 Normal
    {
      get { return normal; }
      set { normal = value; }
    }

    public double Offset
    {
      get { return offset; }
      set { offset = value; }
    }

    public Vector3 TextureXAxis
    {
      get { return textureXAxis; }
      set { textureXAxis = value; }
    }

    public Vector3 TextureYAxis
    {
      get { return textureYAxis; }
      set { textureYAxis = value; }
    }
    #endregion

    public Plane (Vector3 normal, double offset)
    {
      this.normal = normal;
      this.offset = offset;

      textureXAxis = Vector3.Right;
      textureYAxis = Vector3.Up;
    }

    /// <summary>
    /// Derives Offset from any point on the plane, so the plane passes through that point.
    /// </summary>
    public Plane (Vector3 normal, Vector3 pointOnPlane) : this (normal, Vector3.Dot(normal, pointOnPlane)) { }

    public enum Side
    {
      Front,
      Back,
      Inside
    }

    /// <summary>
    /// Classifies p by the sign of its signed offset from the plane. Only an exact zero is reported
    /// as Inside.
    /// </summary>
    public Side GetSide (Vector3 p)
    {
      double result = Vector3.Dot(Normal, p) - Offset;
      if (result > 0)
        return Side.Front;

      if (result < 0)
        return Side.Back;

      return Side.Inside;
    }

    public Collision[] GetCollision (Ray ray)
    {
      Vector3 inwardNormal = -Normal;
      double dot = Vector3.Dot(ray.Direction, inwardNormal);

      // This works out to t = (Offset − N·O) / (N·V). For example, N = (0,1,0), Offset = 0, O =
      // (0,5,0) and V = (0,−1,0) give dot = 1 and t = 5.
      double t = -(Vector3.Dot(ray.Origin, inwardNormal) + Offset)  / dot;

      // A negative t means the plane is behind the ray. A ray parallel to the plane gives
      // infinity, or NaN when it lies in the plane, and NaN also fails t >= 0. A miss returns null
      // rather than an empty array.
      if (!(t >= 0) || double.IsInfinity(t))
        return null;

      // A negative dot means the ray travels along Normal, from the back side to the front, and
      // this is cast as direction 1. The reported normal is always Normal itself.
      return new Collision[] {
        new Collision ((Collision.CollisionDirection) (dot < 0 ? 1 : 0),
            ray.Origin + ray.Direction * t,
            t,
            Normal)
        };
    }

    public bool PointIsInside (Vector3 point)
    {
      return Vector3.Dot(Normal, point) - Offset < 0;
    }

    /// <summary>
    /// The point is shifted by TextureOrigin, projected onto the two texture axes, and then
    /// TextureOffset is added. Axes scaled by 1/size make the coordinate run 0..1 across that size.
    /// </summary>
    public Vector2 GetTextureCoordinate(Vector3 surfacePoint)
    {
      surfacePoint -= TextureOrigin;
      return new Vector2(Vector3.Dot(surfacePoint, textureXAxis), Vector3.Dot(surfacePoint, textureYAxis)) + TextureOffset;
    }

    public Vector3 GetClosestPoint(Vector3 point)
    {
      double distance = Vector3.Dot(normal, point - (normal * offset));
      return (point - (normal * distance));
    }
  }
}
