// Stand-in for the Unity engine's 3D physics queries: Physics.RaycastAll, RaycastHit, Collider and BoxCollider
// (plain replacement; the engine is not available). Rays are tested against enabled BoxColliders of active
// objects, each in its own transform's space.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        static readonly List<BoxCollider> all = new List<BoxCollider>();

        static BoxCollider() { Engine.Resetting += () => all.Clear(); }

        public BoxCollider() { all.Add(this); }

        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal static List<BoxCollider> Live()
        {
            all.RemoveAll(c => c == null);
            return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
        }

        // Distance along the ray to where it enters the box, or -1 when it misses or starts inside (as in Unity).
        internal float Enter(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - Mathf.Abs(size[i]) / 2f, hi = center[i] + Mathf.Abs(size[i]) / 2f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return -1f;
            }
            return tmin >= 0f ? tmin : -1f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider c in BoxCollider.Live())
            {
                float t = c.Enter(ray);
                if (t >= 0f && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }
    }
}
