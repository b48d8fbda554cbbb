/*
 * Interfaces for hit testing by ray and color lookup by uv.
 */
using Raytracer;

namespace Raytracer
{
    public interface IHitable
    {
        bool Hit(Ray ray);
    }
    public interface ITexture
    {
        Vector3 GetColor(Vector2 uv);
    }
}
