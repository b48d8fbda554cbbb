/*
 * Holds one 24-bit color as separate red, green and blue bytes.
 */
namespace Ray;


internal readonly struct Color
{
    public readonly byte r,g,b;

    public Color(byte r, byte g, byte b)
    {
        this.r = r;
        this.g = g;
        this.b = b;
    }
}
