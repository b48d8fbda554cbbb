// Stand-in for ZKWeb's System.DrawingCore.Color (not served by the NuGet registry here):
// only the members that the path tracer calls.
using System;

namespace System.DrawingCore
{
    public readonly struct Color
    {
        internal readonly byte r, g, b;

        private Color(byte r, byte g, byte b)
        {
            this.r = r; this.g = g; this.b = b;
        }

        public static Color FromArgb(int red, int green, int blue)
        {
            return new Color(Channel(red, nameof(red)), Channel(green, nameof(green)), Channel(blue, nameof(blue)));
        }

        private static byte Channel(int value, string name)
        {
            if (value < 0 || value > 255)
                throw new ArgumentException($"Value of '{value}' is not valid for '{name}'. It should be between 0 and 255.", name);
            return (byte)value;
        }
    }
}
