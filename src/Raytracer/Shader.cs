/*
 * Surface responses for path tracing. Shade receives the incoming ray direction and the hit normal
 * and returns an attenuation; exit is the direction Trace follows next, and illum is light the
 * surface emits. Trace adds illum and, unless the attenuation is nearly zero, multiplies it into
 * the light found along exit. The shown shaders ignore the Surface argument.
 */
using Raytracer;
using System;

namespace Raytracer
{
    public abstract class Shader
    {
        public abstract Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum,Surface param=null);
    }
    public class DiffShader : Shader
    {
        Vector3 diffColor;

        public DiffShader(Vector3 color)
        {
            diffColor = color;
        }


        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            // t1, t2 and the normal act as the axes of a local frame around the normal.
            Vector3 t1 = normal.vertical.normalized;
            Vector3 t2 = t1.Cross(normal).normalized;
            //pdf bot^2
            double theta = rnd.NextDouble() * 2 * Math.PI;
            double circleLength = (rnd.NextDouble());
            double circleRange = Math.Sqrt(circleLength);
            double circleX = Math.Sin(theta) * circleRange;
            double circleY = Math.Cos(theta) * circleRange;
            double remainingRadius = Math.Sqrt(1 - circleLength);
            exit = t1 * circleX + t2 * circleY + normal * remainingRadius;

            illum = new Vector3(0);
            return diffColor;
        }


    }
    public class LightShader : Shader
    {
        Vector3 col;

        public LightShader(Vector3 color)
        {
            col = color;
        }

        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            // Zero attenuation makes Trace stop here, so the path returns this emitted color.
            illum = col;
            exit = new Vector3(0);
            return new Vector3(0);
        }
    }
    public class MirrorShader : Shader
    {
        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            illum = new Vector3(0, 0, 0);
            // Mirror reflection: incident (0,-1,0) on normal (0,1,0) leaves as (0,1,0); white
            // attenuation keeps all the light.
            exit = incident - 2 * incident.Dot(normal) * normal;
            return new Vector3(1, 1, 1);
        }
    }
    public class DebugView : Shader
    {
        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            // Maps a unit vector from [-1,1] to a color in [0,1]; zero attenuation stops the path,
            // so the image shows the vector itself.
            illum = incident / 2 + new Vector3(0.5);
            exit = incident - 2 * incident.Dot(normal) * normal;
            return new Vector3(0, 0, 0);
        }
    }
    public class DebugNormal : Shader
    {
        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            // Example: normal (0,1,0) shows as (0.5,1,0.5).
            illum = normal / 2 + new Vector3(0.5);
            exit = incident - 2 * incident.Dot(normal) * normal;
            return new Vector3(0, 0, 0);
        }
    }
    public class DebugExitDirection : Shader
    {
        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            exit = incident - 2 * incident.Dot(normal) * normal;
            illum = exit / 2 + new Vector3(0.5);
            return new Vector3(0, 0, 0);
        }
    }

    public class DiffShaderA : Shader
    {
        private Vector3 diffColor;
        private double roughness;

        public DiffShaderA(Vector3 color, double roughness)
        {
            diffColor = color;
            // Stored squared: roughness 0.5 gives 0.25.
            this.roughness = roughness*roughness;
        }


        public override Vector3 Shade(Random rnd, Vector3 incident, Vector3 normal, out Vector3 exit, out Vector3 illum, Surface param = null)
        {
            // Flipped to point away from the surface, so reflectedDir is the mirror direction.
            incident = -incident;
            Vector3 reflectedDir = (2 * incident.Dot(normal) * normal) - incident;
            Vector3 t1 = reflectedDir.vertical.normalized;
            Vector3 t2 = t1.Cross(reflectedDir).normalized;
            //pdf bot^2
            double theta = rnd.NextDouble() * 2 * Math.PI;
            // Scaling by roughness shrinks the disk and narrows the cone around the mirror
            // direction: 0 returns reflectedDir exactly, while 1 spreads as widely as DiffShader,
            // but around that direction.
            double circleLength = (rnd.NextDouble()*roughness);
            double circleRange = Math.Sqrt(circleLength);
            double circleX = Math.Sin(theta) * circleRange;
            double circleY = Math.Cos(theta) * circleRange;
            double remainingRadius = Math.Sqrt(1 - circleLength);
            exit = t1 * circleX + t2 * circleY + reflectedDir * remainingRadius;

            illum = new Vector3(0);
            return diffColor;
        }


    }
}
