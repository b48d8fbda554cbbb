/*
 * Builds a demo scene, renders it and saves the image. Main hangs six infinite planes, two unit
 * cubes and a sphere under one root Transform, gives each a shader by its index in root.children,
 * then places the cubes. Renderer.Render bakes the cube transforms into their vertices, traces the
 * image in parallel tiles and returns a Bitmap, which is written to render.bmp in the working
 * directory and then opened.
 */
using System;
using System.Diagnostics;
using Raytracer;

namespace Rayrracer
{
    /// <summary>
    /// Holds a set of renderables, their enclosing bound and eight child nodes; the child array
    /// starts with eight null slots.
    /// </summary>
    public class OctTree
    {
        public Renderable[] objs;
        public Bound bound;

        public OctTree[] leaves = new OctTree[8];

    }
}

namespace Raytracer
{
    /// <summary>
    /// Camera settings read by Renderer: resolution sets the image size and the tile grid, while
    /// frameSize and focalDistance shape each primary ray's direction.
    /// </summary>
    public class Camera : SceneObject
    {
        public double focalDistance;
        public Vector2 frameSize;
        public Vector2i resolution;

        public Camera(double focald, Vector2 fsize, Vector2i res)
        {
            focalDistance = focald;
            frameSize = fsize;
            resolution = res;
        }
    }

    /// <summary>
    /// Four-component double vector, also used by Transform to store its rotation as a quaternion
    /// through the conversions below.
    /// </summary>
    public struct Vector4
    {
        public double x;
        public double y;
        public double z;
        public double w;
        public Vector4(double x, double y, double z, double w)
        {
            this.x = x;this.y = y;this.z = z;this.w = w;
        }
        /// <summary>
        /// Each component is cast to int, so fractions are truncated toward zero: (2.7, -2.7, 0, 1)
        /// becomes (2, -2, 0, 1).
        /// </summary>
        public static implicit operator Vector4i(Vector4 i) => new Vector4i((int)i.x, (int)i.y, (int)i.z, (int)i.w);
        public static implicit operator System.Numerics.Quaternion(Vector4 i) => new System.Numerics.Quaternion((float)i.x, (float)i.y, (float)i.z, (float)i.w);
        public static implicit operator Vector4(System.Numerics.Quaternion i) => new Vector4(i.X, i.Y, i.Z, i.W);
    }
    public struct Bound : IHitable
    {
        public Vector3 min;
        public Vector3 max;

        /// <summary>
        /// Example: min (-1,-1,-1) and max (3,1,1) give center (1,0,0) and size (4,2,2).
        /// </summary>
        public Vector3 center => (min + max) / 2;
        public Vector3 size => max - min;

        public Bound(Vector3 min, Vector3 max)
        {
            this.min = min;
            this.max = max;
        }
        public bool Hit(Ray ray)
        {

            return false;
        }
    }
}

namespace Raytracer
{
    
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 o, Vector3 d)
        {
            origin = o;
            // Direction is normalized here, so hit tests can treat the ray parameter as distance
            // along the ray; Renderer relies on this when it builds camera directions that are not
            // unit length.
            direction = d.normalized;
        }
    }
}

namespace Raytracer
{
    class Program
    {
        static void Main(string[] args)
        {
            Transform root = new Transform(new Vector3(0));
            // Focal distance 0.006 and a 0.01 square frame: edge rays leave at 0.005/0.006, about
            // 40 degrees off the axis, and 512x512 gives a 16x16 grid of 32-pixel tiles.
            Camera cam = new Camera(0.006, new Vector2(0.01, 0.01), new Vector2i(512, 512));
            // The camera looks down +z, as Renderer gives every primary ray a positive z
            // component; Renderer reads only the camera's position.
            cam.transform.position= new Vector3(0, 0, -5);
            Renderer renderer = new Renderer(root, 15);
            LightShader WhiteShader = new LightShader(new Vector3(1));
            LightShader RedShader = new LightShader(new Vector3(0.6, 0.98, 0.12));
            LightShader GreenShader = new LightShader(new Vector3(0.10, 0.36, 0.89));
            LightShader BlueShader = new LightShader(new Vector3(0.9, 0.15, 0.25));


            DiffShader PinkWall = new DiffShader(new Vector3(236, 187, 206)/255);
            DiffShader GreenWall = new DiffShader(new Vector3(209, 241, 192)/255);
            DiffShader BlueWall = new DiffShader(new Vector3(149, 223, 240) / 255);
            DiffShader WhiteDiff = new DiffShader(new Vector3(1));
            DiffShader Floor = new DiffShader(new Vector3(0.9));
            MirrorShader mirrorShader = new MirrorShader();

            Mesh cube1 = new Mesh();
            cube1.CreateCube(new Vector3(1));
            Mesh cube2 = new Mesh();
            cube2.CreateCube(new Vector3(1));



            /*
                0,0,0
                0,1,0
                1,1,0
                1,0,0
                0,0,1
                0,1,1
                1,1,1
                1,0,1
                indices
                0,1,2
                0,2,3
                4,5,1
                4,1,0
                3,2,6
                3,6,7
                7,6,5
                7,5,4
                1,5,6
                1,6,2
                4,0,3
                4,3,7
             
             */



            root.children.Add((new InfinityPlane(new Vector3(0, 3, 0), new Vector3(0, -1, 0))).transform);
            root.children.Add((new InfinityPlane(new Vector3(0,-3, 0), new Vector3(0, 1, 0))).transform);
            root.children.Add((new InfinityPlane(new Vector3(3,0, 0), new Vector3(-1, 0, 0))).transform);
            // Only the component along the normal matters for a plane, so this plane sits at x =
            // -3 whatever its y.
            root.children.Add((new InfinityPlane(new Vector3(-3, 3, 0), new Vector3(1, 0, 0))).transform);
            root.children.Add((new InfinityPlane(new Vector3(0,0,3), new Vector3(0, 0, -1))).transform);
            // This plane lies behind the camera at z = -5 and closes the box for bounce rays.
            root.children.Add((new InfinityPlane(new Vector3(0,0,-10), new Vector3(0,0,1))).transform);

            // The shader assignments below index root.children by position, so this insertion order
            // must stay in step with them.
            root.children.Add((new MeshRenderer(cube1)).transform);
            root.children.Add((new MeshRenderer(cube2)).transform);
            root.children.Add((new Sphere(new Vector3(1, -0.6, -0.4), 0.6)).transform);

            (root.children[0].sceneObject as Renderable).shader = WhiteShader;
            (root.children[1].sceneObject as Renderable).shader = PinkWall;
            (root.children[2].sceneObject as Renderable).shader = GreenWall;
            (root.children[3].sceneObject as Renderable).shader = BlueWall;
            (root.children[4].sceneObject as Renderable).shader = WhiteDiff;
            (root.children[5].sceneObject as Renderable).shader = WhiteDiff;
            (root.children[6].sceneObject as Renderable).shader = WhiteDiff;
            (root.children[7].sceneObject as Renderable).shader = WhiteDiff;
            // The cube spans 0 to 1 on each axis, so after scaling it spans 0 to 3.8 in y; placed
            // at y = -3 it stands on the floor plane and reaches y = 0.8.
            root.children[6].scale = new Vector3(1.5, 3.8, 1.5);
            // Yaw is in radians about the y axis; Renderer applies scale, then this rotation, then
            // position.
            root.children[6].rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(-0.5f, 0, 0);
            root.children[6].position = new Vector3(-1.3, -3, 0);
            (root.children[7].sceneObject as Renderable).shader = WhiteDiff;
            root.children[7].scale = new Vector3(1.4, 1.4, 1.4);
            root.children[7].rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(0.3f, 0, 0);
            root.children[7].position = new Vector3(0.3, -3, 0);
            (root.children[8].sceneObject as Renderable).shader = WhiteShader;

            // 2048 samples per pixel, and each path may hit at most 32 surfaces.
            System.DrawingCore.Bitmap bmp = renderer.Render(cam, new RenderProperty(2048, 32));
            bmp.Save("./render.bmp");
            // Starting mspaint.exe only works where that program is on the path, so this final
            // step is Windows specific. The path goes as one argument, spaces and all.
            Process.Start("mspaint.exe", new[] { System.Environment.CurrentDirectory + "\\render.bmp" });
        }
    }



}
