// Stand-in for ZKWeb's System.DrawingCore.Imaging.PixelFormat (not served by the NuGet registry
// here): only the value that the path tracer names. Bitmap's stand-in always saves 24-bit pixels.
namespace System.DrawingCore.Imaging
{
    public enum PixelFormat
    {
        Format32bppArgb
    }
}
