/*
 * A texture whose colour is computed on demand by a caller-supplied delegate. Any function of the
 * 2D coordinate can therefore act as an ITexture, and the delegate can be replaced later through
 * Generator.
 */
namespace DrateNia.Raytracer
{
  public class ProceduralTexture : ITexture
  {
    public ProceduralTextureGenerator Generator { get; set; }
    public delegate Colour ProceduralTextureGenerator(Vector2 coordinate);

    public ProceduralTexture(ProceduralTextureGenerator generator)
    {
      Generator = generator;
    }

    public Colour GetColour(Vector2 coordinate)
    {
      return Generator(coordinate);
    }
  }
}
