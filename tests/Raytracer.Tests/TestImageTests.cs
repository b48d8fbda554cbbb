/*
 * Runs the built Ray.dll as a separate dotnet process and checks the BMP it writes, byte by byte.
 * The file has a 14-byte file header, a 12-byte core header for 255 × 255 pixels at 24 bits, and
 * zeroed row padding.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Raytracer.Tests
{
    public class TestImageTests
    {
        [Fact]
        public void MainWritesGradientWithGreenSquare()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The program writes test2.bmp into this folder, resolved against the temporary
            // working directory.
            Directory.CreateDirectory(Path.Combine(dir, "C:/Users/Sample"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Ray.dll")) { WorkingDirectory = dir };
            using (Process program = Process.Start(start))
            {
                program.WaitForExit();
                Assert.Equal(0, program.ExitCode);
            }
            byte[] file = File.ReadAllBytes(Path.Combine(dir, "C:/Users/Sample/test2.bmp"));

            // The size is 26 header bytes plus 255 rows of 768 bytes: 26 + 195840 = 195866.
            Assert.Equal(195866, file.Length);
            Assert.Equal((byte)'B', file[0]);
            Assert.Equal((byte)'M', file[1]);
            Assert.Equal(195866u, BitConverter.ToUInt32(file, 2));
            Assert.Equal(26u, BitConverter.ToUInt32(file, 10));
            Assert.Equal(12u, BitConverter.ToUInt32(file, 14));
            Assert.Equal(new ushort[] { 255, 255, 1, 24 },
                new[] { BitConverter.ToUInt16(file, 18), BitConverter.ToUInt16(file, 20), BitConverter.ToUInt16(file, 22), BitConverter.ToUInt16(file, 24) });
            // Rows of 765 pixel bytes and 3 padding bytes, bottom row first; pixels stored b,g,r.
            Assert.Equal(new byte[] { 20, 0, 10 }, file[(26 + 20 * 768 + 10 * 3)..][..3]);
            // File row 220 from the bottom, column 210, holds pure green.
            Assert.Equal(new byte[] { 0, 255, 0 }, file[(26 + 220 * 768 + 210 * 3)..][..3]);
            // Bytes 765 to 767 of every row are padding and must be zero.
            for (int y = 0; y < 255; y++)
                Assert.Equal(new byte[3], file[(26 + y * 768 + 765)..][..3]);
        }
    }
}
