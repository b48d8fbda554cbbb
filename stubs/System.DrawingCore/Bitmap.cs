// Stand-in for ZKWeb's System.DrawingCore.Bitmap (not served by the NuGet registry here):
// keeps the pixels set and saves them as an uncompressed 24-bit BMP.
using System.IO;
using System.DrawingCore.Imaging;

namespace System.DrawingCore
{
    public class Bitmap
    {
        private readonly Color[,] pixels;

        public Bitmap(int width, int height, PixelFormat format)
        {
            pixels = new Color[width, height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[x, y] = color;
        }

        public void Save(string filename)
        {
            int width = pixels.GetLength(0), height = pixels.GetLength(1);
            int stride = (width * 3 + 3) / 4 * 4;
            using (BinaryWriter writer = new BinaryWriter(File.Create(filename)))
            {
                // File header, then a 40-byte info header: 1 plane, 24 bits, no compression.
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(54 + stride * height);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(stride * height);
                writer.Write(new byte[16]);
                // Rows are stored bottom-up, so the last row goes first and y = 0 shows at the top.
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        writer.Write(pixels[x, y].b);
                        writer.Write(pixels[x, y].g);
                        writer.Write(pixels[x, y].r);
                    }
                    writer.Write(new byte[stride - width * 3]);
                }
            }
        }
    }
}
