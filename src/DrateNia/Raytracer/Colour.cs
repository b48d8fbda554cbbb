/*
 * An RGB colour with alpha, each channel stored as a double where 1.0 is full intensity. Operators
 * scale, add and multiply colours. Helpers pack to and from 32-bit ARGB and blend two colours by
 * linear interpolation. Values are not clamped until ToArgb, so intermediate lighting sums may
 * exceed 1 or go below 0.
 */
using System;

namespace DrateNia.Raytracer
{
  public struct Colour
  {
    double a, r, g, b;

    #region --- Public Properties ---
    public double A
    {
      get { return a; }
      set { a = value; }
    }

    public double R
    {
      get { return r; }
      set { r = value; }
    }

    public double G
    {
      get { return g; }
      set { g = value; }
    }

    public double B
    {
      get { return b; }
      set { b = value; }
    }
    #endregion

    public Colour (double a, double r, double g, double b)
    {
      this.a = a;
      
      this.r = r;
      this.g = g;
      this.b = b;
    }

    public Colour (double a, Colour baseColour)  : this(a, baseColour.r, baseColour.g, baseColour.b) { }

    /// <summary>
    /// Unpacks 8-bit channels from the ARGB bit layout. For example, 0x80FF0000 gives a = 128/255 ≈
    /// 0.502, r = 1, g = 0, b = 0. The &amp; 0xff mask keeps this correct when the high alpha byte
    /// makes the int negative.
    /// </summary>
    public Colour (int argb)
    {
      this.a = ((argb >> 24) & 0xff) / 255.0;
      this.r = ((argb >> 16) & 0xff) / 255.0;
      this.g = ((argb >> 8) & 0xff) / 255.0;
      this.b = (argb & 0xff) / 255.0;
    }

    #region --- Operator Overloads ---
    /// <summary>
    /// Scales only the colour channels and leaves alpha as it was, so shading a colour does not
    /// change its opacity.
    /// </summary>
    public static Colour operator * (Colour colour, double multiplier)
    {
      return new Colour (colour.a, colour.r * multiplier, colour.g * multiplier, colour.b * multiplier);
    }

    /// <summary>
    /// Alpha is summed too, so adding two opaque colours yields alpha 2 until ToArgb clamps it.
    /// </summary>
    public static Colour operator + (Colour a, Colour b)
    {
      return new Colour (a.a + b.a, a.r + b.r, a.g + b.g, a.b + b.b);
    }

    public static Colour operator * (Colour a, Colour b)
    {
      return new Colour (a.a * b.a, a.r * b.r, a.g * b.g, a.b * b.b);
    }
    #endregion

    #region --- Colour Constant Properties ---
    public static Colour Black
    {
      get { return new Colour(1, 0, 0, 0); }
    }

    public static Colour Red
    {
      get { return new Colour(1, 1, 0, 0); }
    }

    public static Colour Green
    {
      get { return new Colour(1, 0, 1, 0); }
    }

    public static Colour Blue
    {
      get { return new Colour(1, 0, 0, 1); }
    }

    public static Colour Cyan
    {
      get { return new Colour(1, 0, 1, 1); }
    }

    public static Colour Magenta
    {
      get { return new Colour(1, 1, 0, 1); }
    }

    public static Colour Yellow
    {
      get { return new Colour(1, 1, 1, 0); }
    }

    public static Colour White
    {
      get { return new Colour (1, 1, 1, 1); }
    }

    public static Colour Grey
    {
      get { return new Colour (1, .5, .5, .5); }
    }

    public static Colour Transparent
    {
      get { return new Colour (0, 0, 0, 0); }
    }
    #endregion

    #region --- Helper Methods ---
    /// <summary>
    /// Each channel is scaled by 255, truncated and clamped to 0..255, so r = 1.2 becomes 306 and
    /// then 255. The channels are then placed back in the same bit layout the int constructor
    /// reads.
    /// </summary>
    public int ToArgb ()
    {
      return (Math.Min(255, Math.Max(0, (int) (a * 255))) << 24) +
             (Math.Min(255, Math.Max(0, (int) (r * 255))) << 16) +
             (Math.Min(255, Math.Max(0, (int) (g * 255))) << 8) +
             (Math.Min(255, Math.Max(0, (int) (b * 255))));
    }

    static double Lerp (double a, double b, double amount)
    {
      return a + (b - a) * amount;
    }
    #endregion

    /// <summary>
    /// Uses newColour's alpha as the blend weight and forces the result opaque. For example, red
    /// base and blue new with a = 0.25 give r = 0.75, b = 0.25.
    /// </summary>
    public static Colour Blend (Colour baseColour, Colour newColour)
    {
      return new Colour(1, Lerp(baseColour.r, newColour.r, newColour.a),
                        Lerp(baseColour.g, newColour.g, newColour.a),
                        Lerp(baseColour.b, newColour.b, newColour.a));
    }

    /// <summary>
    /// Interpolates all four channels, including alpha, by an explicit amount. The amount is not
    /// clamped, so values outside 0..1 extrapolate.
    /// </summary>
    public static Colour Blend (Colour baseColour, Colour newColour, double amount)
    {
      return new Colour(Lerp(baseColour.a, newColour.a, amount),
                        Lerp(baseColour.r, newColour.r, amount),
                        Lerp(baseColour.g, newColour.g, amount),
                        Lerp(baseColour.b, newColour.b, amount));
    }

    /// <summary>
    /// Multiplies the colour channels by alpha and returns an opaque colour carrying that
    /// weighting.
    /// </summary>
    public static Colour PremultiplyAlpha (Colour c)
    {
      return new Colour(1, c.r * c.a, c.g * c.a, c.b * c.a);
    }
  }
}
