/*
 * Plain mutable value types: a double pair, an int pair and four ints. Constructors only assign
 * fields, so default values are all zero and each copy is independent.
 */
namespace Raytracer
{
    public struct Vector2
    {
        public double x;
        public double y;
        public Vector2(double x, double y)
        {
            this.x = x;this.y = y;
        }
    }

    public struct Vector2i
    {
        public int x;
        public int y;
        public Vector2i(int x, int y)
        {
            this.x = x;this.y = y;
        }
    }

    public struct Vector4i
    {
        public int x;
        public int y;
        public int z;
        public int w;
        public Vector4i(int x, int y, int z, int w)
        {
            this.x = x;this.y = y;this.z = z;this.w = w;
        }
    }
}
