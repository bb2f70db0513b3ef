// Stand-in for the Unity engine's 2D physics: Physics2D.OverlapCircleAll, Collider2D, CircleCollider2D,
// BoxCollider2D and Collision2D (plain replacement; the engine is not available). There is no simulation:
// queries test the colliders where their transforms put them, and Physics2D.StepContacts (called by the frame
// loop) sends OnCollisionEnter2D when a circle starts to overlap a box.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> all = new List<Collider2D>();

        static Collider2D() { Engine.Resetting += () => { all.Clear(); Physics2D.touching.Clear(); }; }

        public Collider2D() { all.Add(this); }

        public Vector2 offset = Vector2.zero;

        internal static List<T> Live<T>() where T : Collider2D
        {
            all.RemoveAll(c => c == null);
            List<T> live = new List<T>();
            foreach (Collider2D c in all)
                if (c is T t && c.enabled && c.gameObject.activeInHierarchy) live.Add(t);
            return live;
        }

        internal Vector2 WorldCenter => transform.TransformPoint(offset);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The radius grows with the larger of the world x and y scales.
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // Distance from p to the box (0 inside), with the box rotated and scaled by its transform.
        internal float Distance(Vector2 p)
        {
            Vector2 c = WorldCenter;
            Vector2 ax = (Vector2)transform.TransformPoint(offset + new Vector2(size.x / 2f, 0f)) - c;
            Vector2 ay = (Vector2)transform.TransformPoint(offset + new Vector2(0f, size.y / 2f)) - c;
            Vector2 d = p - c;
            float ex = ax.magnitude, ey = ay.magnitude;
            float u = ex > 0f ? Vector2.Dot(d, ax) / ex : 0f, v = ey > 0f ? Vector2.Dot(d, ay) / ey : 0f;
            float ou = Mathf.Max(Mathf.Abs(u) - ex, 0f), ov = Mathf.Max(Mathf.Abs(v) - ey, 0f);
            return Mathf.Sqrt(ou * ou + ov * ov);
        }
    }

    public class Collision2D
    {
        // The other object's collider.
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(CircleCollider2D, BoxCollider2D)> touching = new HashSet<(CircleCollider2D, BoxCollider2D)>();

        // Enabled circle and box colliders of active objects that touch the circle at point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.Live<Collider2D>())
            {
                if (c is CircleCollider2D circle && Vector2.Distance(circle.WorldCenter, point) <= circle.WorldRadius + radius)
                    found.Add(c);
                else if (c is BoxCollider2D box && box.Distance(point) <= radius)
                    found.Add(c);
            }
            return found.ToArray();
        }

        // Not Unity API: called by Engine.Frame once per frame. Each circle that starts to overlap a box sends
        // OnCollisionEnter2D to both objects.
        public static void StepContacts()
        {
            List<BoxCollider2D> boxes = Collider2D.Live<BoxCollider2D>();
            HashSet<(CircleCollider2D, BoxCollider2D)> now = new HashSet<(CircleCollider2D, BoxCollider2D)>();
            List<(CircleCollider2D, BoxCollider2D)> entered = new List<(CircleCollider2D, BoxCollider2D)>();
            foreach (CircleCollider2D circle in Collider2D.Live<CircleCollider2D>())
            {
                foreach (BoxCollider2D box in boxes)
                {
                    if (box.gameObject == circle.gameObject || box.Distance(circle.WorldCenter) > circle.WorldRadius) continue;
                    now.Add((circle, box));
                    if (!touching.Contains((circle, box))) entered.Add((circle, box));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((CircleCollider2D circle, BoxCollider2D box) in entered)
            {
                // An earlier message may have switched either one off.
                if (circle == null || box == null) continue;
                circle.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = box }, SendMessageOptions.DontRequireReceiver);
                if (circle == null || box == null) continue;
                box.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = circle }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
