/*
 * Three vertex positions of one triangle.
 */
namespace Raytracer
{
    public struct Triangle
    {
        public Vector3 v1;
        public Vector3 v2;
        public Vector3 v3;
    }

}
