/*
 * Keeps a grid of colors in memory and saves it as an uncompressed 24-bit BMP. Callers fill pixels
 * with setPixel, then writeImage writes a 26-byte header followed by the rows.
 */
namespace Ray;

using System;
using System.IO;

internal class BitmapImage
{
    public readonly ushort width,height;
    /// <summary>
    /// Indexed [x, y]. An index at or past width or height throws IndexOutOfRangeException, and
    /// pixels never set stay black.
    /// </summary>
    private Color[,] pixels;

    public BitmapImage(ushort width, ushort height)
    {
        this.width = width;
        this.height = height;
        this.pixels = new Color[width, height];
    }

    public void setPixel(in ushort x, in ushort y, in Color c)
    {
        this.pixels[x,y] = c;
    }

    public void writeImage(in String path)
    {
        // Each BMP row must fill a multiple of 4 bytes. For width 255 a row is 765 bytes, and 765
        // % 4 = 1, so 3 zero bytes follow it.
        int padding = (4 - (this.width * 3 % 4)) % 4; 
        UInt32 fileSize = (UInt32)(this.width * this.height * 3 + padding * this.height + 26);
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write('B');
                writer.Write('M');
                writer.Write(fileSize);
                writer.Write((UInt32)0);
                // Pixel data starts after the 14-byte file header and the 12-byte core header.
                writer.Write((UInt32)26);
                writer.Write((UInt32)12);
                writer.Write((UInt16)this.width);
                writer.Write((UInt16)this.height);
                writer.Write((UInt16)1);
                writer.Write((UInt16)24);
                // Row y = 0 is written first, which BMP readers show as the bottom row.
                for(UInt16 y = 0; y < this.height; y++)
                {
                    for(UInt16 x = 0; x < this.width; x++)
                    {
                        writer.Write(this.pixels[x,y].b);
                        writer.Write(this.pixels[x,y].g);
                        writer.Write(this.pixels[x,y].r);
                    }
                    for(UInt16 i = 0; i < padding; i++)
                    {
                        writer.Write((byte)0);
                    }
                }
            }
        }
    }
}
