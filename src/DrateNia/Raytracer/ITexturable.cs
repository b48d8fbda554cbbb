/*
 * Maps a point on a surface to a 2D texture coordinate.
 */
namespace DrateNia.Raytracer
{
  public interface ITexturable
  {
    Vector2 GetTextureCoordinate (Vector3 surfacePoint);
  }
}
