/*
 * Hit data from HitTest, with color filled in by Renderer.Trace.
 */
namespace Raytracer
{
    public struct HitInfo
    {
        public  Vector3 position;
        public Vector3 normal;
        public  Vector2 uv;
        public Vector3 color;
    }
}
