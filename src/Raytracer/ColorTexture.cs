/*
 * Texture that returns one fixed color for every uv.
 */
namespace Raytracer
{
    public class ColorTexture:ITexture
    {
        private Vector3 color;

        public ColorTexture(Vector3 c)
        {
            this.color = c;
        }

        public Vector3 GetColor(Vector2 uv) => color;
    }
}
