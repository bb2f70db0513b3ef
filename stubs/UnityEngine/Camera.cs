// Stand-in for the Unity engine's Camera (plain replacement; the engine is not available).
// Orthographic projection only (the game is 2D): the view is 2*orthographicSize high and aspect times that wide,
// centred on the camera, looking along its forward (+z) axis; scale of the camera's transform is ignored as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        static Camera() { Engine.Resetting += () => all.Clear(); }

        public Camera() { all.Add(this); }

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        // Screen.width / Screen.height.
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        static bool Live(Camera c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                Camera first = null;
                foreach (Camera c in all)
                {
                    if (!Live(c)) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Screen pixels (z = distance in front of the camera) to world.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            Vector3 local = new Vector3((p.x / pixelWidth - 0.5f) * w, (p.y / pixelHeight - 0.5f) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / w + 0.5f) * pixelWidth, (local.y / h + 0.5f) * pixelHeight, local.z);
        }

        // Starts on the near plane and runs along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }
    }
}
