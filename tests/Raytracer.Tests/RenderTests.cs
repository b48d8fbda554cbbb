using System;
using System.IO;
using Xunit;

namespace Raytracer.Tests
{
    public class RenderTests
    {
        // Joins the objects under a root transform as Program.Main does, renders 64x64 and reads
        // the saved file back.
        static byte[] Render(int depth, params Renderable[] objects)
        {
            Transform root = new Transform(new Vector3(0));
            foreach (Renderable renderable in objects)
                root.childen.Add(renderable.transform);
            Camera cam = new Camera(1, new Vector2(1, 1), new Vector2i(64, 64));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            new Renderer(root, 15).Render(cam, new RenderProperty(2, depth)).Save(path);
            return File.ReadAllBytes(path);
        }

        // Image rows grow downward, so row y is stored at 63 - y in the bottom-up file.
        static byte[] Pixel(byte[] bmp, int x, int y)
        {
            int at = BitConverter.ToInt32(bmp, 10) + (63 - y) * 64 * 3 + x * 3;
            return new[] { bmp[at + 2], bmp[at + 1], bmp[at] };
        }

        static void AssertEveryPixel(byte[] bmp, params byte[] rgb)
        {
            Assert.Equal(64, BitConverter.ToInt32(bmp, 18));
            Assert.Equal(64, BitConverter.ToInt32(bmp, 22));
            for (int x = 0; x < 64; x++)
                for (int y = 0; y < 64; y++)
                    Assert.Equal(rgb, Pixel(bmp, x, y));
        }

        [Fact]
        public void LightPlaneFillingTheViewGivesItsColour()
        {
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            light.shader = new LightShader(new Vector3(0.25, 0.5, 1));

            AssertEveryPixel(Render(1, light), 63, 127, 255);
        }

        [Fact]
        public void MirrorReflectsTheLightBehindTheCamera()
        {
            InfinityPlane mirror = new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1));
            mirror.shader = new MirriorShader();
            InfinityPlane light = new InfinityPlane(new Vector3(0, 0, -5), new Vector3(0, 0, 1));
            light.shader = new LightShader(new Vector3(1, 0.5, 0.25));

            AssertEveryPixel(Render(2, mirror, light), 255, 127, 63);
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

            byte[] bmp = Render(1, bar);

            Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(bmp, 32, 16));
            Assert.Equal(new byte[3], Pixel(bmp, 32, 48));
            // Rotating before scaling would lay the bar along x here.
            Assert.Equal(new byte[3], Pixel(bmp, 16, 36));
        }
    }
}
