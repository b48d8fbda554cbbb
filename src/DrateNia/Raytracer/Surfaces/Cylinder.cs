/*
 * A finite cylinder between StartPoint and EndPoint with optional flat caps. GetCollision gathers
 * cap hits first, by testing each cap plane and keeping hits within Radius of the cap centre. It
 * then solves a quadratic for the infinite side surface and keeps only hits whose projection falls
 * between the two end points. Results are in that order, not sorted by distance.
 * GetTextureCoordinate maps the angle around the axis and the fraction along it to (u, v).
 */
using System;
using System.Collections.Generic;

namespace DrateNia.Raytracer.Surfaces
{
  public class Cylinder : IRayCollidable, ITexturable
  {
    public Vector3 StartPoint { get; set; }
    public Vector3 EndPoint { get; set; }
    public double Radius { get; set; }
    public bool StartCapped { get; set; }
    public bool EndCapped { get; set; }

    public Collision[] GetCollision (Ray ray)
    {
      double sqrRadius = Radius * Radius;
      var results = new List<Collision> ();
      // First, check if it hits either caps
      if (StartCapped) {
        // The start cap's normal points away from the end point, so it faces out of the cylinder.
        var normal = Vector3.Normalise(StartPoint - EndPoint);
        var plane = new Plane (normal, Vector3.Dot (StartPoint, normal));
        var collisions = plane.GetCollision (ray);
        if (collisions != null && collisions.Length > 0) {
          var dis = collisions [0].Position - StartPoint;
          // The strict comparison excludes a hit exactly on the rim, leaving that to the side
          // surface.
          if (dis.MagnitudeSquared < sqrRadius)
            results.Add (collisions [0]);
        }
      }
      if (EndCapped) {
        var normal = Vector3.Normalise(EndPoint - StartPoint);
        var plane = new Plane (normal, Vector3.Dot (EndPoint, normal));
        var collisions = plane.GetCollision (ray);
        if (collisions != null && collisions.Length > 0) {
          var dis = collisions [0].Position - EndPoint;
          if (dis.MagnitudeSquared < sqrRadius)
            results.Add (collisions [0]);
        }
      }
      
      // The distance of a point P from the axis is |AP × AB| / |AB|. Substituting P = Origin +
      // t·Direction and setting that distance to Radius gives |AO×AB + t·V×AB|² = r²|AB|², whose
      // coefficients are a, b and c below.
      var AB = EndPoint - StartPoint;
      var AO = ray.Origin - StartPoint;
      var AOxAB = Vector3.Cross (AO, AB);
      var VxAB = Vector3.Cross (ray.Direction, AB);
      
      var ab2 = Vector3.Dot (AB, AB);
      var a = Vector3.Dot (VxAB, VxAB);
      var b = 2 * Vector3.Dot (VxAB, AOxAB);
      var c = Vector3.Dot (AOxAB, AOxAB) - (sqrRadius * ab2);
      
      var d = (b * b) - 4 * a * c;
      if (d >= 0) {
        d = Math.Sqrt (d);
        // The loop takes i = -1, then 1, which gives the smaller root first when a > 0. Roots
        // behind the ray origin (t < 0) are skipped.
        for (int i = -1; i <= 1; i += 2) {
          // A ray parallel to the axis makes a zero, giving NaN t, which fails this check; such a
          // ray can only hit the caps.
          var t = (-b + d * i) / (2.0 * a);
          if (t >= 0) {
          
            var position = ray.Origin + ray.Direction * t;
            var angleCheck = Vector3.Dot(position - StartPoint, EndPoint - StartPoint);
            var totalAngle = (EndPoint - StartPoint).MagnitudeSquared;
            // dPos is the fraction of the axis length at which the hit projects onto the axis: 0
            // at StartPoint and 1 at EndPoint. Values outside 0..1 lie beyond the caps and are
            // discarded.
            var dPos = angleCheck / totalAngle;
            
            if (!(dPos < 0) && !(dPos > 1))
            {
              var closestPointOnCenter = StartPoint + (EndPoint-StartPoint) * dPos;
              var normal = Vector3.Normalise((position - closestPointOnCenter));
              // The outward normal is the hit point minus its foot on the axis. A positive dot
              // with the ray direction means the ray is leaving the surface, which is cast as
              // direction 1; otherwise it is 0.
              results.Add (new Collision ((Collision.CollisionDirection) (Vector3.Dot (normal, ray.Direction) > 0 ? 1 : 0),
              position,
              t,
              normal
              ));
            }
          }
        }
      }
      return results.ToArray();
    }

    /// <summary>
    /// Inside means the projection fraction lies within 0..1 and the distance from the axis is
    /// strictly under Radius. Points exactly on the surface count as outside.
    /// </summary>
    public bool PointIsInside (Vector3 point)
    {
      var ab = EndPoint-StartPoint;
      var length = Vector3.Dot(ab, point - StartPoint) / ab.MagnitudeSquared;
      if (length < 0 || length > 1)
        return false;
      
      var offset = ((length * ab) + StartPoint - point);
      return offset.MagnitudeSquared < Radius * Radius;
    }

    public Vector2 GetTextureCoordinate (Vector3 surfacePoint)
    {
      var axis = EndPoint - StartPoint;
      var values = Vector3.Dot (surfacePoint - StartPoint, EndPoint - StartPoint);
      var lengthSquared = (EndPoint - StartPoint).MagnitudeSquared;
      var along = values / lengthSquared;
      var vec = StartPoint + ((EndPoint - StartPoint) * along);
      
      // A reference direction perpendicular to the axis is needed to measure the angle. Crossing
      // with the world axis that has the smallest component avoids a near-parallel cross product.
      // For example, axis (0,1,0) falls through to Z, and (0,1,0) × (0,0,1) = (1,0,0).
      var absAb = Vector3.Abs (axis);
      Vector3 ab2;
      if (absAb.X < absAb.Y && absAb.X < absAb.Z)
        ab2 = Vector3.Cross (axis, new Vector3 (1, 0, 0));
      else if (absAb.Y < absAb.X && absAb.Y < absAb.Z)
        ab2 = Vector3.Cross (axis, new Vector3 (0, 1, 0));
      else
        ab2 = Vector3.Cross (axis, new Vector3 (0, 0, 1));
      
      var distance = surfacePoint - vec;
      var distanceDotAb2 = Vector3.Dot (ab2, distance);
      // Acos yields 0..π, so the angle becomes 0..0.5. The following side test mirrors one half of
      // the circle to 0.5..1, giving u a full turn.
      var angle = Math.Acos (distanceDotAb2 / (ab2.Magnitude * distance.Magnitude)) / (2 * Math.PI);
      
      if (Vector3.Dot (Vector3.Cross (distance, axis), ab2) > 0)
        angle = 1 - angle;
      
      return new Vector2 (angle, along);
    }

    public Vector3 GetClosestPoint (Vector3 point)
    {
      return Vector3.Zero;
    }
  }
}
