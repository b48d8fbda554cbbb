/*
 * Per-surface texture set and light flag; the shown Shade methods ignore it.
 */
namespace Raytracer
{
    public class Surface
    {
        public ITexture fresnel;
        public ITexture alpha;
        public ITexture reflectionRate;
        public ITexture emission;
        public ITexture color;

        public bool isLight;
    }
}
