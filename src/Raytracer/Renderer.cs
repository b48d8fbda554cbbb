/*
 * Renders a camera view of a scene into a Bitmap by Monte Carlo path tracing. Render first
 * collects the root's direct children that are Renderables, baking mesh transforms into their
 * vertices, then splits the image into areaSize tiles and runs RenderTask for each on the thread
 * pool, with at most threadNum running. Each task casts SamplePerPixel rays per pixel through
 * Trace, which finds the nearest hit, asks its shader for attenuation, bounce direction and
 * emitted light, and recurses; colors accumulate in a shared float buffer that tasks write in
 * disjoint tiles. Once every tile finishes, the buffer is averaged into the bitmap.
 */
using System;
using System.Collections.Generic;
using System.DrawingCore;
using System.DrawingCore.Imaging;
using System.Threading.Tasks;

namespace Raytracer
{
    public class Renderer
    {
        private Transform scene;

        private int threadNum;
        public Vector2i areaSize = new Vector2i(32, 32);
        Renderable[] renderables;

        public Renderer(Transform scene, int thread)
        {
            this.scene = scene;
            threadNum = thread;
        }
        /// <summary>
        /// area holds the tile's origin in x and y and its width and height in z and w.
        /// </summary>
        void RenderTask(Camera cam, ref RenderProperty property, System.Numerics.Vector3[,] pixels, Vector4i area)
        {
            HitInfo hit;
            int x, y;
            // Each tile has its own generator, as System.Random is not thread safe and the shaders
            // draw from it on every bounce.
            var rnd = new Random();
            for (int i = 0; i < area.z; i++)
            {
                x = area.x + i;
                for (int k = 0; k < area.w; k++)
                {
                    y = area.y + k;

                    
                    // With the demo camera, pixel x = 0 maps to -0.005 and x = 512 would map to
                    // +0.005; y is negated so row 0 is the top of the frame. Ray normalizes the
                    // direction.
                    Ray refray = new Ray(cam.transform.position,
                        new Vector3(cam.frameSize.x * ((double)x / cam.resolution.x - 0.5),
                        -cam.frameSize.y * ((double)y / cam.resolution.y - 0.5),
                        cam.focalDistance));
                    
                    // The same primary ray is used for every sample; the variation comes from the
                    // random bounces the shaders choose.
                    for (int j = 0; j <property.SamplePerPixel;j++)
                    {
                        // Only paths whose first ray hits something add color; misses add nothing
                        // to the sum.
                        if (Trace(refray, out hit, property.MaxDepth, rnd))
                        {
                            pixels[x, y] += hit.color;
                        }
                    }
                }
            }
            Console.WriteLine("Area " + area.x.ToString() + "," + area.y.ToString() + " done!");
        }
        private void BuildRenderables()
        {
            Renderable renderable;
            List<Renderable> renderables = new List<Renderable>();
            // Only direct children of the scene root are visited, so nested transforms are not
            // rendered.
            foreach (Transform child in scene.children)
            {
                renderable = child.sceneObject as Renderable;
                if (renderable == null)
                    continue;
                MeshRenderer mesh = renderable as MeshRenderer;
                if (mesh != null)
                {
                    System.Numerics.Matrix4x4 matrix;
                    // With the row-vector convention of System.Numerics, this product scales
                    // first, then rotates, then translates.
                    matrix = System.Numerics.Matrix4x4.CreateScale(renderable.transform.scale);
                    matrix *= System.Numerics.Matrix4x4.CreateFromQuaternion(renderable.transform.rotation);
                    matrix *= System.Numerics.Matrix4x4.CreateTranslation(renderable.transform.position);

                    // Vertices are overwritten in place, so the transform is reset once it is baked
                    // in, and a second Render does not apply it again.
                    for (int i=0;i<mesh.mesh.vertices.Length;i++)
                    {
                        mesh.mesh.vertices[i] = mesh.mesh.vertices[i]* matrix;
                    }
                    renderable.transform.scale = new Vector3(1);
                    renderable.transform.rotation = System.Numerics.Quaternion.Identity;
                    renderable.transform.position = new Vector3(0);
                }

                renderables.Add(renderable);
            }
            this.renderables = renderables.ToArray();
        }
        public Bitmap Render(Camera cam, RenderProperty property)
        {
            BuildRenderables();
            Bitmap frame = new Bitmap(cam.resolution.x, cam.resolution.y, PixelFormat.Format32bppArgb);
            System.Numerics.Vector3[,] pixels = new System.Numerics.Vector3[cam.resolution.x, cam.resolution.y];

            var tasks = new List<Task>();

            // Integer division schedules only full tiles: a width of 500 with 32-pixel tiles gives
            // 15 columns covering 480 pixels, and the rest stay zero in the buffer.
            int columns = cam.resolution.x / areaSize.x;
            int rows = cam.resolution.y / areaSize.y;
            // j counts finished tiles and last counts tiles started; the loop ends only when every
            // tile has finished.
            int j = 0;
            int last = 0;
            int areaNum = columns * rows;
            while (j < areaNum)
            {
                if (last < areaNum)
                {
                    // Tile number last maps to column last % columns and row last / columns; with
                    // 16 columns, tile 35 starts at pixel (96, 64).
                    int x = last % columns;
                    int y = last / columns;
                    System.Console.WriteLine("Area " + (x * areaSize.x).ToString() + "," + (y * areaSize.y).ToString() + " started!");
                    tasks.Add(Task.Run(() =>
                    {
                        RenderTask(cam, ref property, pixels, new Vector4i(x * areaSize.x, y * areaSize.y, areaSize.x, areaSize.y));
                    }));
                        
                }
                last++;

                // This blocks once threadNum tasks are in flight, and near the end waits on every
                // remaining task. The loop ends after areaNum completions; a tile that failed
                // rethrows its exception here.
                if (tasks.Count >= threadNum || last+threadNum>=areaNum)
                {
                    var ind = Task.WaitAny(tasks.ToArray());
                    tasks[ind].Wait();
                    tasks.RemoveAt(ind);

                    j++;
                }
            }



            for (int l = 0; l < cam.resolution.x; l++)
            {
                for (int k = 0; k < cam.resolution.y; k++)
                {
                    // Averaging over samples; values above 1 are clipped to 255, as Color.FromArgb
                    // throws for channels above 255.
                    float r = pixels[l, k].X/property.SamplePerPixel;
                    float g = pixels[l, k].Y / property.SamplePerPixel;
                    float b = pixels[l, k].Z / property.SamplePerPixel;
                    
                    
                    // A NaN pixel is printed and its bitmap pixel is left unset.
                    if (Double.IsNaN(r) || Double.IsNaN(g) || Double.IsNaN(b))
                        Console.WriteLine(pixels[l,k]);
                    else
                        frame.SetPixel(l, k, Color.FromArgb(Math.Min((int)(r * 255), 255), Math.Min((int)(g * 255), 255), Math.Min((int)(b * 255), 255)));
                }
            }
            return frame;
        }
        /// <summary>
        /// Returns whether the ray hit anything; hitinfo.color then holds the light carried back
        /// along it. With MaxDepth 32 the camera ray runs at depth 31 after the decrement, so a
        /// path can hit 32 surfaces before a call sees -1 and returns false with zero color.
        /// </summary>
        bool Trace(Ray ray, out HitInfo hitinfo, int depth, Random rnd)
        {
            depth--;
            if (depth < 0)
            {
                hitinfo = new HitInfo();
                return false;
            }
            HitInfo nearest = new HitInfo();
            HitInfo recentHit;
            Renderable nearestRenderable = null;
            bool anyHit = false;
            double closestHit = 999999999999;

            foreach (Renderable renderable in renderables)
            {
                if (IntersectAABB(renderable.bound, ray))
                {
                    if (renderable.HitTest(ray, out hitinfo))
                    {
                        if ((hitinfo.position - ray.origin).sqrMagnitude < closestHit)
                        {
                            nearest = hitinfo;
                            closestHit = (hitinfo.position - ray.origin).sqrMagnitude;
                            nearestRenderable = renderable;
                            anyHit = true;
                        }
                    }
                }
            }
            hitinfo = nearest;
            if (anyHit && nearestRenderable != null)
            {
                Vector3 exitDir;
                Vector3 illum;
                Vector3 res;
                res = nearestRenderable.shader.Shade(rnd, ray.direction, hitinfo.normal, out exitDir, out illum, null);

                // Shaders that return near-zero attenuation, such as lights, end the path here;
                // the 0.001 threshold applies to the squared length.
                if (res.sqrMagnitude >= 0.001)
                {
                    // A missed or depth-exhausted bounce leaves recentHit.color at zero, so the
                    // path then carries only this surface's own illum.
                    Trace(new Ray(hitinfo.position, exitDir), out recentHit, depth, rnd);
                    
                    hitinfo.color = recentHit.color * res + illum;

                    //refracted/reflected light*amount
                }
                else
                {
                    hitinfo.color = illum;
                    //illumination
                }
            }
            else
            {
                hitinfo.color = new Vector3(0,0,0);
            }
            return anyHit;
        }
        bool IntersectAABB(Bound aabb, Ray ray)
        {
            return true;
        }


    }
    public struct RenderProperty
    {
        public int SamplePerPixel;
        public int MaxDepth;

        public RenderProperty(int spp, int maxDepth)
        {
            SamplePerPixel = spp; MaxDepth = maxDepth;
        }
    }

}
