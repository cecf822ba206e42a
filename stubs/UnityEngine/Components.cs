// Stand-in for Unity's Camera, Renderer, Material, Collider and BoxCollider, so that the scripts build and
// run on .NET; it is not Unity. Nothing is drawn: a camera only projects points from its pose.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask = -1;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>
        /// Half the view's height at the given depth.
        /// </summary>
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        /// <summary>
        /// (0, 0) bottom left to (1, 1) top right; z is the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2 * half * aspect), 0.5f + local.y / (2 * half), local.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2 * half * aspect, (position.y / Screen.height - 0.5f) * 2 * half, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        /// <summary>
        /// A copy of the array on get and on set.
        /// </summary>
        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }
}
