/*
 * End-to-end render tests. Scenes of lit planes, a mirror and a transformed cube mesh are rendered
 * to BMP files, read back as bytes and checked pixel by pixel. Expected bytes follow from shader
 * colours scaled by 255 and truncated, with values above one clamped to 255.
 */
using System;
using System.IO;
using Xunit;

namespace Raytracer.Tests
{
    public class RenderTests
    {
        // Joins the objects under a root transform as Program.Main does, renders and reads the
        // saved file back.
        static byte[] Render(int width, int height, int depth, params Renderable[] objects)
        {
            Transform root = new Transform(new Vector3(0));
            foreach (Renderable renderable in objects)
                root.children.Add(renderable.transform);
            Camera cam = new Camera(1, new Vector2(1, 1), new Vector2i(width, height));
            // A fresh Guid name per call keeps concurrently running tests from writing to the same
            // file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            new Renderer(root, 15).Render(cam, new RenderProperty(2, depth)).Save(path);
            return File.ReadAllBytes(path);
        }

        // Image rows grow downward, so row y is stored at height - 1 - y in the bottom-up file;
        // widths here are multiples of 4, so rows have no padding.
        static byte[] Pixel(byte[] bmp, int x, int y)
        {
            // Offsets 18, 22 and 10 hold the width, the height and the pixel-data offset in the
            // BMP headers.
            int width = BitConverter.ToInt32(bmp, 18), height = BitConverter.ToInt32(bmp, 22);
            // For a 64 × 64 image at y = 0, this lands on the last stored row: offset + 63 × 192 +
            // 3x.
            int at = BitConverter.ToInt32(bmp, 10) + (height - 1 - y) * width * 3 + x * 3;
            // Bytes are stored b, g, r, and reversing them gives r, g, b to match the
            // expectations.
            return new[] { bmp[at + 2], bmp[at + 1], bmp[at] };
        }

        static void AssertEveryPixel(byte[] bmp, int width, int height, params byte[] rgb)
        {
            Assert.Equal(width, BitConverter.ToInt32(bmp, 18));
            Assert.Equal(height, BitConverter.ToInt32(bmp, 22));
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    Assert.Equal(rgb, Pixel(bmp, x, y));
        }

        [Fact]
        public void LightPlaneFillingTheViewGivesItsColour()
        {
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            light.shader = new LightShader(new Vector3(0.25, 0.5, 1));

            // 0.25 × 255 = 63.75 and 0.5 × 255 = 127.5 give 63 and 127, so channels are truncated,
            // not rounded.
            AssertEveryPixel(Render(64, 64, 1, light), 64, 64, 63, 127, 255);
        }

        [Fact]
        public void WideImageRendersEveryTile()
        {
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            light.shader = new LightShader(new Vector3(0.25, 0.5, 1));

            // A 96 × 32 image checks that a non-square size wider than 64 still leaves no pixel
            // unset.
            AssertEveryPixel(Render(96, 32, 1, light), 96, 32, 63, 127, 255);
        }

        [Fact]
        public void LightAboveOneIsClippedToWhite()
        {
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            light.shader = new LightShader(new Vector3(2, 0.5, 1));

            // A red value of 2 × 255 = 510 is expected as 255.
            AssertEveryPixel(Render(64, 64, 1, light), 64, 64, 255, 127, 255);
        }

        [Fact]
        public void FailedTileFailsTheRender()
        {
            // A renderable with no shader makes its tiles throw.
            InfinityPlane plane = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));

            // The failure surfaces from Render as an AggregateException instead of an image.
            Assert.Throws<AggregateException>(() => Render(64, 64, 1, plane));
        }

        [Fact]
        public void MirrorReflectsTheLightBehindTheCamera()
        {
            InfinityPlane mirror = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            mirror.shader = new MirrorShader();
            // The light at z = -5 faces +z, back toward the mirror at z = 5, and this render uses
            // depth 2 rather than 1.
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, -5), new Vector3(0, 0, 1));
            light.shader = new LightShader(new Vector3(1, 0.5, 0.25));

            AssertEveryPixel(Render(64, 64, 2, mirror, light), 64, 64, 255, 127, 63);
        }

        [Fact]
        public void MeshIsScaledThenRotatedThenMoved()
        {
            Mesh mesh = new Mesh();
            mesh.CreateCube(new Vector3(1));
            MeshRenderer bar = new MeshRenderer(mesh);
            bar.shader = new LightShader(new Vector3(1));
            // A 4-wide bar turned a quarter about z stands upright over x -0.5..0.5, y -1..3.
            bar.transform.scale = new Vector3(4, 1, 1);
            bar.transform.rotation = System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.UnitZ, MathF.PI / 2);
            bar.transform.position = new Vector3(0.5, -1, 10);

            byte[] bmp = Render(64, 64, 1, bar);

            // Row 16, above the centre, is on the bar, while row 48, below it, is expected black.
            Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(bmp, 32, 16));
            Assert.Equal(new byte[3], Pixel(bmp, 32, 48));
            // Rotating before scaling would lay the bar along x here.
            Assert.Equal(new byte[3], Pixel(bmp, 16, 36));
        }
    }
}
