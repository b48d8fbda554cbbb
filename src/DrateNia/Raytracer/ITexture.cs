/*
 * Returns the colour stored at a 2D texture coordinate.
 */
namespace DrateNia.Raytracer
{
  public interface ITexture
  {
    Colour GetColour (Vector2 coordinate);
  }
}
