/*
 * Ray hit tests for the scene's geometry. Renderable ties a bound and a shader to an abstract
 * HitTest, and Renderer.Trace calls HitTest on each one, keeping the hit nearest the ray origin.
 * Sphere solves the hit from the ray's closest approach to its center, InfinityPlane from the
 * plane equation, and MeshRenderer by testing every triangle of its Mesh and keeping the closest.
 * Mesh stores vertices and index triples, loaded from a binary stream or built as a cube;
 * MeshRenderer reads vertices as world positions, so Renderer bakes each mesh's transform into
 * them before rendering.
 */
using System;

namespace Raytracer
{
    public abstract class Renderable : SceneObject
    {
        public Bound bound;
        public Shader shader;

        public abstract bool HitTest(Ray ray, out HitInfo hitinfo);
    }

    public class Sphere : Renderable
    {
        private double radius;

        public Sphere(double radius)
        {
            this.radius = radius;
            bound = new Bound(new Vector3(-radius), new Vector3(radius));
        }
        /// <summary>
        /// The bound is centered on the given position, while the other constructor centers it on
        /// the origin.
        /// </summary>
        public Sphere(Vector3 position, double radius)
        {
            this.radius = radius;
            this.transform.position = position;
            this.bound = new Bound(new Vector3(-radius)+position, new Vector3(radius) + position);
        }

        public override bool HitTest(Ray ray, out HitInfo hitinfo)
        {
            hitinfo = new HitInfo();
            // Worked example: center (0,0,5), radius 1, ray from the origin along +z: projection
            // 5, squared distance to the ray 25 - 25 = 0, thickness 1, so the hit distances are 4
            // and 6.
            Vector3 distance = transform.position - ray.origin;
            double projection = distance.Dot(ray.direction);
            double sqrDistanceToRay = distance.sqrMagnitude - projection * projection;
            // A ray that passes outside the sphere makes this argument negative and the root NaN;
            // the squared-distance check below rejects that case.
            double thickness = Math.Sqrt(radius * radius - sqrDistanceToRay);
            double firstPosition = projection - thickness;
            double secondPosition = projection + thickness;
            //inside sphere when firstpos<0
            if (firstPosition < 0)
                firstPosition = secondPosition;

            // The 0.0001 floor drops hits right at the ray origin, so a bounce ray that starts on
            // this sphere does not hit it again at once; distances are true lengths because Ray
            // directions are unit.
            if (sqrDistanceToRay <= radius * radius && firstPosition > 0.0001)
            {
                hitinfo = new HitInfo();
                hitinfo.position = ray.direction * firstPosition + ray.origin;
                // The normal points outward from the center, even when the ray starts inside.
                hitinfo.normal = (hitinfo.position - transform.position).normalized;
                hitinfo.uv = new Vector2(0, 0);
                
                return true;
            }
            return false;
        }
    }
    public class InfinityPlane:Renderable
    {
        public Vector3 normal;
        public InfinityPlane(Vector3 pos, Vector3 normal)
        {
            this.normal = normal;
            transform.position = pos;
        }
        public override bool HitTest(Ray ray, out HitInfo hitinfo)
        {
            hitinfo = new HitInfo();
            // Solves n·(o + t d) = n·p for t. Example: plane through y = -3 with normal (0,1,0),
            // origin (0,0,-5), direction (0,-1,0): t = (-3 - 0) / -1 = 3.
            double dist = (normal.Dot(transform.position) - normal.Dot(ray.origin)) / normal.Dot(ray.direction);
            if (dist > 0.0001)
            {
                hitinfo.position = ray.origin + ray.direction * dist;
                hitinfo.normal = normal;
                hitinfo.uv = new Vector2(0,0);
                return true;
            }
            return false;
        }

    }

    public class MeshRenderer : Renderable
    {
        public Mesh mesh;

        public MeshRenderer(Mesh mesh)
        {
            this.mesh = mesh;
        }

        /// <summary>
        /// Tests every triangle and keeps the smallest distance; vertices are read as stored,
        /// without applying the transform.
        /// </summary>
        public override bool HitTest(Ray ray, out HitInfo hitinfo)
        {
            hitinfo = new HitInfo();
            HitInfo touched = hitinfo;
            Vector3 p, n;
            // The starting distance exceeds any expected hit, so the first triangle hit replaces
            // it.
            double closestDis = 99999999999999.9;
            double thisDis;
            bool didTouch = false;
            for(int i=0;i<mesh.indices.Length;i+=3)
            {
                if(TriangleIntersection(ray,mesh.vertices[mesh.indices[i]], mesh.vertices[mesh.indices[i+1]], mesh.vertices[mesh.indices[i+2]],
                    out p, out n, out thisDis))
                {
                    if (thisDis < closestDis)
                    {
                        closestDis = thisDis;
                        touched.normal = n;
                        touched.position = p;
                        didTouch = true;
                    }

                }
            }
            hitinfo = touched;
            return didTouch;
        }
        /// <summary>
        /// Barycentric ray–triangle test that defers the division by the determinant until a hit is
        /// likely. On success it returns the hit point, the triangle's unit normal from edge1 ×
        /// edge2 (so it follows the winding, not the ray), and t, the distance along the unit ray
        /// direction.
        /// </summary>
        public static bool TriangleIntersection(
    Ray ray,
    Vector3 v0, Vector3 v1, Vector3 v2,
    out Vector3 position, out Vector3 normal, out double t)
        {
            t = 0;
            position = new Vector3(0);
            normal = position;
            double u, v;
            // find vectors for two edges sharing vert0
            Vector3 edge1 = v1 - v0;
            Vector3 edge2 = v2 - v0;

            // begin calculating determinant - also used to calculate U parameter
            Vector3 pvec = ray.direction.Cross( edge2);

            normal = edge1.Cross(edge2).normalized;

            // if determinant is near zero, ray lies in plane of triangle
            double det = edge1.Dot( pvec);
            Vector3 tvec;
            // When the determinant is negative, both it and tvec change sign, which leaves u/det,
            // v/det and t unchanged while the bound tests compare against a positive det;
            // triangles are thus hit from either side.
            if (det > 0)
            {
                tvec = ray.origin - v0;
            }
            else
            {
                tvec = v0 - ray.origin;
                det = -det;
            }

            if (det < 0.0001f)
                return false;

            // calculate U parameter and test bound
            u = tvec.Dot( pvec);
            // u and v are still scaled by det here, so the barycentric range [0,1] becomes
            // [0,det].
            if (u < 0.0 || u > det)
                return false;

            // prepare to test V parameter
            Vector3 qvec = tvec.Cross( edge1);

            // calculate V parameter and test bound
            v = ray.direction.Dot( qvec);
            if (v < 0.0 || u + v > det)
                return false;

            // calculate t, scale parameters, ray intersects triangle
            t = edge2.Dot( qvec);
            // Calculate denominator
            double inv_det = 1.0 / det;

            // Calculate u and v parameters and test
            t *= inv_det;

            // ray intersection
            if (t < 0.0001)
                return false;

            u *= inv_det;
            v *= inv_det;

            // calculate ref.position using parametric ray eq.
            position = ray.origin + t * ray.direction;
            return true;
        }
    }
    public class Mesh
    {
        public Vector3[] vertices;
        public int[] indices;
        public Vector2[] uv;

        public Mesh[] subMeshes;

        public void LoadFromFile(string path)
        {
            using System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            using System.IO.BinaryReader reader = new System.IO.BinaryReader(fs);
            // The leading int32 is read and skipped before the mesh data.
            reader.ReadInt32();
            GetMesh(reader, out indices, out vertices, out uv);
        }
        /// <summary>
        /// Reads, in order, an int32 index count, an int32 vertex count, the indices as int32, each
        /// vertex as three floats, then one float pair of uv per vertex. A stream that ends early
        /// throws EndOfStreamException.
        /// </summary>
        void GetMesh(System.IO.BinaryReader br, out int[] indices, out Vector3[] verts, out Vector2[] uv)
        {
            indices = new int[0];
            verts = new Vector3[0];
            uv = new Vector2[0];
            int indexCount = br.ReadInt32();
            int vertexCount = br.ReadInt32();
            indices = new int[indexCount];
            verts = new Vector3[vertexCount];
            uv = new Vector2[vertexCount];
            for (int index = 0; index < indexCount; ++index)
                  indices[index] = br.ReadInt32();
            for (int index = 0; index < vertexCount; ++index)
            {
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                // z is negated, mirroring the model across the xy plane.
                float z = -br.ReadSingle();
                verts[index] = new Vector3(x, y, z);
            }
            for (int index = 0; index < vertexCount; ++index)
            {
                float u = br.ReadSingle();
                float v = br.ReadSingle();
                uv[index] = new Vector2(u, v);
            }
        }

        /// <summary>
        /// Builds an axis-aligned box from the origin to size as twelve triangles, two per face.
        /// vertices[0] keeps its default value, the origin corner, so scaling grows the cube away
        /// from the origin and translating moves that corner.
        /// </summary>
        public void CreateCube(Vector3 size)
        {
            vertices = new Vector3[8];
            vertices[1] = new Vector3(0, size.y, 0);
            vertices[2] = new Vector3(size.x, size.y, 0);
            vertices[3] = new Vector3(size.x, 0, 0);
            vertices[4] = new Vector3(0, 0, size.z);
            vertices[5] = new Vector3(0, size.y, size.z);
            vertices[6] = new Vector3(size.x, size.y, size.z);
            vertices[7] = new Vector3(size.x, 0, size.z);

            indices = new int[36];
            indices[0] = 0;indices[1] = 1;indices[2] = 2;
            indices[3] = 0;indices[4] = 2;indices[5] = 3;
            indices[6] = 4;indices[7] = 5;indices[8] = 1;
            indices[9] = 4;indices[10] =1;indices[11] = 0;
            indices[12] = 3;indices[13] = 2;indices[14] = 6;
            indices[15] = 3;indices[16] = 6;indices[17] = 7;
            indices[18] =7;indices[19] = 6;indices[20] = 5;
            indices[21] = 7;indices[22] = 5;indices[23] =4;
            indices[24] = 1;indices[25] =5;indices[26] = 6;
            indices[27] = 1;indices[28] = 6;indices[29] = 2;
            indices[30] = 4;indices[31] =0;indices[32] = 3;
            indices[33] = 4;indices[34] =3;indices[35] = 7;
        }
    }
}
