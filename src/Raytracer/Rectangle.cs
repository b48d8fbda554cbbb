/*
 * Stores a colored shape and tests integer pixel coordinates against it; every bound in the test
 * is strict, so points lying on an edge count as outside.
 */
using OpenTK.Mathematics;
using System;

namespace raytracer
{
    class Rectangle
    {
        Vector2 position;
        float width;
        float height;
        public Vector3 color;
        float angle; //in radians

        public Rectangle(Vector2 pos, float w, float h, Vector3 col, float ang)
        {
            position = pos;
            width = w;
            height = h;
            color = col;
            angle = ang;
        }

        public bool IsInside(int x, int y)
        {
            //distance b from upper right corner to parallelogram diagonal:
            float b = MathF.Sqrt(2 * width * width * (1 - MathF.Cos(angle))) * MathF.Cos((MathF.PI - angle) / 2);
            
            // The left bound shifts left by tan(angle) for each unit below the top edge; with
            // angle 0, b is 0 and the test becomes a plain axis-aligned box.
            if (x > position.X - MathF.Tan(angle) * (position.Y + height - y) && x < position.X + width - b && y > position.Y && y < position.Y + height)
                return true;
            else return false;
        }
    }
}
