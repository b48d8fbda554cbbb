/*
 * A sphere given by a centre and radius. GetCollision solves the ray–sphere quadratic and returns
 * the hits in front of the ray origin, nearer first. Containment, closest surface point and a
 * longitude/latitude texture mapping are computed directly from the centre offset.
 */
using System;
using System.Collections.Generic;

namespace DrateNia.Raytracer.Surfaces
{
  public struct Sphere : IRayCollidable, ITexturable
  {
    Vector3 origin;
    double radius;
    
    #region --- Public Properties ---
    public Vector3 Origin
    {
      get { return origin; }
      set { origin = value; }
    }

    public double Radius
    {
      get { return radius; }
      set { radius = value; }
    }
    #endregion

    public Sphere (Vector3 origin, double radius)
    {
      this.origin = origin;
      this.radius = radius;
    }

		/// <summary>
		/// Gets all collision points of the surface with the given ray.
		/// </summary>
		/// <param name="ray">The ray to test collision with.</param>
		/// <returns>An array of collisions or null, if there was no collision.</returns>
		public Collision[] GetCollision (Ray ray)
    {
			// http://www.scratchapixel.com/lessons/3d-basic-lessons/lesson-7-intersecting-simple-shapes/ray-sphere-intersection/
      var length = Vector3.Dot (ray.Direction, ray.Origin - origin); // st
      var sqrDistance = Vector3.DistanceSquared (ray.Origin, origin) - (radius * radius); // d2
			
			// The quadratic t² + 2·st·t + d2 = 0 assumes a unit-length ray direction, and this is
			// its discriminant. For example, O = (0,0,−5), V = (0,0,1) and a unit sphere at the
			// origin give st = −5, d2 = 24 and result = 1, so the hits are at 4 and 6.
			var result = length * length - sqrDistance;
			if (result < 0)
				return null;

      var list = new List<Collision>(2);
			for (int i = -1; i <= 1; i += 2)
			{
				var distance = -length + i * Math.Sqrt(result);
				// Hits behind the origin are dropped, so a ray starting inside the sphere gets
				// only the far exit hit.
				if (distance >= 0)
				{
          var position = ray.Origin + (distance * ray.Direction);
          // The near root (i = −1) is tagged as direction 0, the entering hit, and the far root as
          // direction 1.
          list.Add(new Collision ((Collision.CollisionDirection)(i == -1 ? 0 : 1),
              position, distance, Vector3.Normalise(position - origin)));
				}
			}

      return list.ToArray();
		}

    public bool PointIsInside (Vector3 point)
    {
      return (point - Origin).MagnitudeSquared < radius * radius;
    }

    public Vector3 GetClosestPoint (Vector3 point)
    {
			return Vector3.Normalise (point - origin) * radius + origin;
    }

    public DrateNia.Raytracer.Vector2 GetTextureCoordinate(Vector3 surfacePoint)
    {
      var temp = surfacePoint - origin;
      // Atan2 gives the longitude around the Y axis, and Acos(y / radius) gives the latitude
      // measured from +Y. The divisions map these to u in about −0.5..0.5 and v in −1..0.
      var vector = new Vector2 (-Math.Atan2 (temp.X, temp.Z), -Math.Acos (temp.Y / radius));

      return new Vector2 (vector.X / (2.0f * Math.PI), vector.Y / Math.PI);
    }
  }
}
