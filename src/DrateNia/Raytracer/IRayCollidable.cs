/*
 * Contract for surfaces: ray hits, point containment and nearest surface point.
 */
namespace DrateNia.Raytracer
{
  public interface IRayCollidable
  {
    Collision[] GetCollision (Ray ray);
    bool PointIsInside (Vector3 point);
    Vector3 GetClosestPoint (Vector3 point);
  }
}
