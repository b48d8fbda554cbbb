/*
 * Every SceneObject owns a Transform linked back to it, and Renderer finds objects by reading
 * sceneObject from the root's children.
 */
using System.Collections.Generic;
using Numerics = System.Numerics;

namespace Raytracer
{
    public class SceneObject
    {
        public Transform transform;

        public SceneObject()
        {
            transform = new Transform(new Vector3(0));
            transform.sceneObject = this;

        }
    }

    public class Transform
    {
        public Vector3 position;
        /// <summary>
        /// Assigned through the Vector4 conversion from Quaternion and converted back when Renderer
        /// bakes a mesh.
        /// </summary>
        public Vector4 rotation = System.Numerics.Quaternion.Identity;
        public Vector3 scale = new Vector3(1);
        public Transform parent;
        public List<Transform> children = new List<Transform>();
        public SceneObject sceneObject;

        public Transform(Vector3 position)
        {
            this.position = position;
        }
    }
}
