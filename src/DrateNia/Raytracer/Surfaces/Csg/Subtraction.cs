/*
 * Constructive-solid-geometry difference, A with B carved out of it. GetCollision keeps A's
 * surface hits that lie outside B, and B's hits that lie inside A, where B forms the walls of the
 * cavity. PointIsInside applies the same rule to single points. Texture lookups are delegated to
 * whichever operand's surface the point lies on.
 */
using System.Collections.Generic;

namespace DrateNia.Raytracer.Surfaces.Csg
{
  public class Subtraction : IRayCollidable, ITexturable
  {
    public IRayCollidable A { get; set; }
    public IRayCollidable B { get; set; }

    public Subtraction (IRayCollidable a, IRayCollidable b)
    {
      A = a;
      B = b;
    }
		
    public Collision[] GetCollision (Ray ray)
    {
      // A child may return null for no hit, as Plane does, so null is treated as an empty array.
      // The returned list lists A's kept hits before B's and is not ordered by distance.
      var a = new List<Collision> (A.GetCollision (ray) ?? new Collision [0]);
      var b = new List<Collision> (B.GetCollision (ray) ?? new Collision [0]);
			
      a.RemoveAll (c => B.PointIsInside (c.Position));
      b.RemoveAll (c => !A.PointIsInside (c.Position));
			
      var l = new List<Collision> ();
      l.AddRange (a);
      l.AddRange (b);
      return l.ToArray ();
    }
		
    public bool PointIsInside (Vector3 point)
    {
      return A.PointIsInside (point) && !B.PointIsInside (point);
    }
		
    public Vector3 GetClosestPoint (Vector3 point)
    {
      return Vector3.Zero;
    }

    public Vector2 GetTextureCoordinate(Vector3 surfacePoint)
    {
      // A point inside both operands lies on the carved-out wall, which is B's surface, so B
      // supplies the texture coordinate. A non-texturable operand yields the zero coordinate.
      if (A.PointIsInside(surfacePoint) && B.PointIsInside(surfacePoint))
      {
        if (B is ITexturable)
          return (B as ITexturable).GetTextureCoordinate(surfacePoint);
        else
          return Vector2.Zero;
      }

      if (A is ITexturable)
        return (A as ITexturable).GetTextureCoordinate(surfacePoint);
      else
        return Vector2.Zero;
    }
  }
}
