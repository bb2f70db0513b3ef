// Stand-in for HOTween's value plugins (Holoville.HOTween.Plugins: PlugQuaternion, PlugVector3Path, and the
// plain-value plugin for float, Vector3 and Color): plain replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    public abstract class ABSTweenPlugin
    {
        internal EaseType? ease; // a plugin's own ease overrides the tween's

        internal ABSTweenPlugin Clone() { return (ABSTweenPlugin)MemberwiseClone(); }

        // current: the property's value when the tween starts; type: the property's type.
        internal abstract void Startup(object current, Type type, bool isFrom);

        // f: eased fraction (may leave 0..1 for Back/Elastic).
        internal abstract object Get(float f);

        internal static float[] Lerp(float[] s, float[] e, float f)
        {
            var r = new float[Math.Max(s.Length, e.Length)];
            for (int i = 0; i < r.Length; i++)
            {
                float a = i < s.Length ? s[i] : 0, b = i < e.Length ? e[i] : 0;
                r[i] = a + (b - a) * f;
            }
            return r;
        }
    }

    // float, Vector3, Color.
    internal class PlugValue : ABSTweenPlugin
    {
        readonly float[] value;
        float[] start, end;
        Type type;

        public PlugValue(object value) { this.value = ToArray(value); }

        internal override void Startup(object current, Type type, bool isFrom)
        {
            this.type = type;
            float[] cur = ToArray(current);
            if (isFrom) { start = value; end = cur; } else { start = cur; end = value; }
        }

        internal override object Get(float f) { return FromArray(type, Lerp(start, end, f)); }

        /// <summary>
        /// Only float, Vector3 and Color values tween in this stub; any other value, such as an int
        /// or a Vector2, throws, whereas HOTween has plugins for those types too.
        /// </summary>
        static float[] ToArray(object v)
        {
            switch (v)
            {
                case float f: return new[] { f };
                case Vector3 a: return new[] { a.x, a.y, a.z };
                case Color c: return new[] { c.r, c.g, c.b, c.a };
            }
            throw new ArgumentException("HOTween: can't tween a value of type " + (v == null ? "null" : v.GetType().Name));
        }

        static object FromArray(Type t, float[] a)
        {
            Func<int, float> g = i => i < a.Length ? a[i] : 0;
            if (t == typeof(float)) return g(0);
            if (t == typeof(Vector3)) return new Vector3(g(0), g(1), g(2));
            if (t == typeof(Color)) return new Color(g(0), g(1), g(2), g(3));
            throw new ArgumentException("HOTween: can't tween a property of type " + t.Name);
        }
    }

    // Tweens a rotation through its Euler angles; the shortest way unless Beyond360.
    public class PlugQuaternion : ABSTweenPlugin
    {
        readonly Vector3 value;
        readonly bool isRelative;
        bool beyond360;
        Vector3 start, end;

        internal PlugQuaternion(Quaternion endValue) { value = endValue.eulerAngles; }

        public PlugQuaternion(Vector3 endEuler, EaseType easeType, bool isRelative)
        {
            value = endEuler;
            ease = easeType;
            this.isRelative = isRelative;
        }

        public PlugQuaternion Beyond360() { beyond360 = true; return this; }

        internal override void Startup(object current, Type type, bool isFrom)
        {
            Vector3 cur = ((Quaternion)current).eulerAngles;
            Vector3 to = isRelative ? cur + value : value;
            Vector3 from = cur;
            if (isFrom) { from = to; to = cur; }
            if (!beyond360)
            {
                to.x = from.x + Shortest(to.x - from.x);
                to.y = from.y + Shortest(to.y - from.y);
                to.z = from.z + Shortest(to.z - from.z);
            }
            start = from; end = to;
        }

        static float Shortest(float d)
        {
            d %= 360;
            if (d > 180) d -= 360; else if (d < -180) d += 360;
            return d;
        }

        internal override object Get(float f) { return Quaternion.Euler(start + (end - start) * f); }
    }

    // Moves a Vector3 along a path that starts at the current value and runs through the given points,
    // straight or Catmull-Rom curved, at constant speed along its length.
    public class PlugVector3Path : ABSTweenPlugin
    {
        const int Steps = 16; // samples per segment for the length table
        readonly Vector3[] path;
        readonly PathType pathType;
        Vector3[] pts;
        float[] lengths; // cumulative length at each sample

        /// <summary>
        /// This stub has no path options: HOTween's PlugVector3Path also offers ClosePath and
        /// OrientToPath, while here the path only moves the value.
        /// </summary>
        public PlugVector3Path(Vector3[] path, PathType pathType)
        {
            this.path = path;
            this.pathType = pathType;
        }

        internal override void Startup(object current, Type type, bool isFrom)
        {
            var list = new List<Vector3> { (Vector3)current };
            foreach (Vector3 p in path)
                if (list.Count > 1 || (p - list[0]).sqrMagnitude > 1e-10f) list.Add(p);
            pts = list.ToArray();
            int n = (pts.Length - 1) * Steps;
            lengths = new float[n + 1];
            for (int i = 1; i <= n; i++)
                lengths[i] = lengths[i - 1] + (Point((float)i / Steps) - Point((float)(i - 1) / Steps)).magnitude;
        }

        // u: segment index plus the fraction along it.
        Vector3 Point(float u)
        {
            int i = Math.Clamp((int)u, 0, pts.Length - 2);
            float t = u - i;
            Vector3 p1 = pts[i], p2 = pts[i + 1];
            if (pathType == PathType.Linear) return p1 + (p2 - p1) * t;
            Vector3 p0 = pts[Math.Max(i - 1, 0)], p3 = pts[Math.Min(i + 2, pts.Length - 1)];
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                           + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }

        internal override object Get(float f)
        {
            if (pts.Length < 2) return pts[0];
            float total = lengths[lengths.Length - 1];
            float want = Math.Clamp(f, 0, 1) * total;
            int k = 1;
            while (k < lengths.Length - 1 && lengths[k] < want) k++;
            float seg = lengths[k] - lengths[k - 1];
            float u = (k - 1 + (seg > 0 ? (want - lengths[k - 1]) / seg : 1)) / Steps;
            return Point(u);
        }
    }
}
