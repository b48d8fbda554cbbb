/*
 * A double-precision 3D vector value type with component-wise arithmetic, dot and cross products,
 * and a transform through a single-precision System.Numerics matrix. The matrix path rounds each
 * component through float and back.
 */
using System;

namespace Raytracer
{
    public struct Vector3
    {
        public double x;
        public double y;
        public double z;
        public Vector3(double v)
        {
            x = v;y = v;z = v;
        }
        public Vector3(double x, double y, double z)
        {
            this.x = x;this.y = y;this.z = z;
        }

        public double sqrMagnitude => x * x + y * y + z * z;
        /// <summary>
        /// Divides by the length, so a zero vector gives 0/0 and every component becomes NaN.
        /// </summary>
        public Vector3 normalized => this / Math.Sqrt(sqrMagnitude);
        /// <summary>
        /// A vector at right angles to this one, non-zero for every non-zero vector.
        /// </summary>
        public Vector3 vertical => Math.Abs(x) > Math.Abs(z) ? new Vector3(-y, x, 0) : new Vector3(0, -z, y);

        public double Dot(Vector3 v) => x * v.x + y * v.y + z * v.z;
        /// <summary>
        /// Right-handed: (1,0,0) crossed with (0,1,0) gives (0,0,1).
        /// </summary>
        public Vector3 Cross(Vector3 v) => new Vector3(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        /// <summary>
        /// Component-wise product, not a dot or cross product.
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator *(Vector3 a, double d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(double d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, double d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // As a row vector: scale, rotation and translation apply in the matrix's own order.
        public static Vector3 operator *(Vector3 a, System.Numerics.Matrix4x4 m)
        {
            // Before the transform, a is converted to float by the implicit operator below.
            System.Numerics.Vector3 v = System.Numerics.Vector3.Transform(a, m);
            return new Vector3(v.X, v.Y, v.Z);
        }
        /// <summary>
        /// Narrowing each component to float drops digits past single precision.
        /// </summary>
        public static implicit operator System.Numerics.Vector3(Vector3 i) => new System.Numerics.Vector3((float)i.x, (float)i.y, (float)i.z);
    }
}
