/*
 * Unit tests for hit testing on a sphere, an infinite plane and a triangle mesh, for the diffuse
 * shader's exit directions, and for loading a mesh from a binary file. Hit checks compare
 * positions and normals by squared distance, so small floating-point error still passes.
 */
using System;
using System.IO;
using Xunit;

namespace Raytracer.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Starts at the origin and points along +z, and several tests share it.
        /// </summary>
        static readonly Ray forward = new Ray(new Vector3(0), new Vector3(0, 0, 1));

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(0, (expected - actual).sqrMagnitude, 1e-9);
        }

        [Fact]
        public void SphereHitTest()
        {
            Sphere sphere = new Sphere(new Vector3(0, 0, 5), 1);

            // The ray passes 2 units above the centre, beyond the radius of 1, so it misses.
            Assert.False(sphere.HitTest(new Ray(new Vector3(0, 2, 0), new Vector3(0, 0, 1)), out _));

            Assert.True(sphere.HitTest(forward, out HitInfo outside));
            AssertNear(new Vector3(0, 0, 4), outside.position);
            AssertNear(new Vector3(0, 0, -1), outside.normal);

            // Starting at the centre, the only hit ahead is the far surface at z = 6.
            Assert.True(sphere.HitTest(new Ray(new Vector3(0, 0, 5), new Vector3(0, 0, 1)), out HitInfo inside));
            AssertNear(new Vector3(0, 0, 6), inside.position);
        }

        [Fact]
        public void PlaneBehindTheRayMisses()
        {
            // The plane at z = -5 lies behind a ray heading +z, so no hit is reported.
            Assert.False(new InfinityPlane(new Vector3(0, 0, -5), new Vector3(0, 0, 1)).HitTest(forward, out _));
            Assert.True(new InfinityPlane(new Vector3(0, 0, 5), new Vector3(0, 0, -1)).HitTest(forward, out HitInfo hit));
            AssertNear(new Vector3(0, 0, 5), hit.position);
        }

        [Fact]
        public void MeshKeepsTheNearestTriangle()
        {
            Mesh mesh = new Mesh();
            // Triangles sit at z = 10, 4 and 7, listed out of depth order, and each covers the
            // point x = 0, y = 0.
            mesh.vertices = new[]
            {
                new Vector3(-1, -1, 10), new Vector3(1, -1, 10), new Vector3(0, 1, 10),
                new Vector3(-1, -1, 4), new Vector3(1, -1, 4), new Vector3(0, 1, 4),
                new Vector3(-1, -1, 7), new Vector3(1, -1, 7), new Vector3(0, 1, 7),
            };
            mesh.indices = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

            Assert.True(new MeshRenderer(mesh).HitTest(forward, out HitInfo hit));
            AssertNear(new Vector3(0, 0, 4), hit.position);
        }

        [Fact]
        public void DiffShaderExitsIntoTheNormalsSide()
        {
            // A fixed seed keeps the 300 sampled directions the same on every run.
            Random rnd = new Random(1);
            DiffShader shader = new DiffShader(new Vector3(1));
            foreach (Vector3 normal in new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0),
                new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) })
            {
                for (int i = 0; i < 50; i++)
                {
                    shader.Shade(rnd, -normal, normal, out Vector3 exit, out _);
                    // Each exit must be a unit vector strictly on the normal's side.
                    Assert.True(exit.Dot(normal) > 0);
                    Assert.Equal(1, exit.sqrMagnitude, 1e-9);
                }
            }
        }

        [Fact]
        public void LoadFromFileReadsIndicesVerticesAndUvs()
        {
            string path = Path.GetTempFileName();
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                // A leading int, the index and vertex counts, indices, xyz per vertex, uv per vertex.
                foreach (int i in new[] { 1, 3, 2, 1, 0, 1 })
                    writer.Write(i);
                foreach (float f in new[] { 1f, 2f, 3f, 4f, 5f, 6f, 0.5f, 0.25f, 0.75f, 1f })
                    writer.Write(f);
            }
            Mesh mesh = new Mesh();
            mesh.LoadFromFile(path);

            // The leading int 1 is not part of the result, and the counts 3 and 2 size the arrays.
            Assert.Equal(new[] { 1, 0, 1 }, mesh.indices);
            // The stored z values 3 and 6 come back negated.
            Assert.Equal(new[] { new Vector3(1, 2, -3), new Vector3(4, 5, -6) }, mesh.vertices);
            Assert.Equal(new[] { new Vector2(0.5, 0.25), new Vector2(0.75, 1) }, mesh.uv);
        }
    }
}
