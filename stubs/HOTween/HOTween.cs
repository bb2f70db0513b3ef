// Stand-in for HOTween (Holoville.HOTween), the tween engine: the static entry points, parameter builders,
// enums and ease formulas. Plain replacement driven by the engine stand-in's frame loop (Engine.Tick).
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInElastic, EaseOutElastic, EaseInOutElastic,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { Linear, Curved }

    public static class HOTween
    {
        internal const EaseType defEaseType = EaseType.EaseOutQuad;

        // Top-level tweeners and sequences (tweeners inserted into a sequence leave this list).
        internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

        static HOTween()
        {
            Engine.Tick += Update;
            Engine.Resetting += () =>
            {
                foreach (var t in tweens) t.Kill();
                tweens.Clear();
            };
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
                if (!t.destroyed) t.Step(dt);
            tweens.RemoveAll(t => t.destroyed);
        }

        internal static void Add(ABSTweenComponent t) { tweens.Add(t); }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms, false);
            Add(t);
            return t;
        }

        public static Tweener From(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms, true);
            Add(t);
            return t;
        }

        public static int Kill(string id) { return Each(t => t.id == id, true); }
        public static int Kill(int intId) { return Each(t => t.intId == intId, true); }
        // A tweener or sequence itself, or a target: every tweener on it and every sequence holding one.
        public static int Kill(object target) { return Each(Filter(target), true); }

        public static int Complete(string id) { return Each(t => t.id == id, false); }
        public static int Complete(int intId) { return Each(t => t.intId == intId, false); }
        public static int Complete(object target) { return Each(Filter(target), false); }

        static Predicate<ABSTweenComponent> Filter(object target)
        {
            if (target is ABSTweenComponent c) return t => t == c;
            return t => t.LinkedTo(target);
        }

        static int Each(Predicate<ABSTweenComponent> match, bool kill)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.destroyed || !match(t)) continue;
                if (kill) t.Kill(); else t.Complete();
                n++;
            }
            return n;
        }
    }

    // Settings shared by tweeners and sequences.
    public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
    {
        internal string id;
        internal int intId = -1;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenDelegate.TweenCallback onComplete;

        public T Id(string id) { this.id = id; return (T)this; }
        public T IntId(int intId) { this.intId = intId; return (T)this; }
        public T Loops(int loops) { this.loops = loops; return (T)this; }
        public T Loops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return (T)this; }
        public T OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return (T)this; }

        internal void CopyTo(ABSTweenComponent c)
        {
            c.id = id; c.intId = intId; c.loops = loops == 0 ? 1 : loops; c.loopType = loopType; c.onComplete = onComplete;
        }
    }

    public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

    public class TweenParms : ABSTweenComponentParms<TweenParms>
    {
        internal readonly List<KeyValuePair<string, ABSTweenPlugin>> props = new List<KeyValuePair<string, ABSTweenPlugin>>();
        internal EaseType ease = HOTween.defEaseType;
        internal float overshootOrAmplitude = float.NaN, period;

        public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            ABSTweenPlugin p = endValue as ABSTweenPlugin
                ?? (endValue is Quaternion q ? new PlugQuaternion(q) : (ABSTweenPlugin)new PlugValue(endValue));
            if (isRelative) p.isRelative = true;
            props.Add(new KeyValuePair<string, ABSTweenPlugin>(propName, p));
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Ease(EaseType easeType, float overshootOrAmplitude) { ease = easeType; this.overshootOrAmplitude = overshootOrAmplitude; return this; }
        public TweenParms Ease(EaseType easeType, float amplitude, float period) { ease = easeType; overshootOrAmplitude = amplitude; this.period = period; return this; }
    }

    // Robert Penner's easing equations. t: elapsed seconds in [0, d]; returns the eased fraction.
    internal static class Easing
    {
        public static float Calc(EaseType e, float t, float d, float p1, float p2)
        {
            if (d <= 0) return 1;
            float x = Math.Clamp(t / d, 0f, 1f);
            if (e == EaseType.Linear) return x;
            int fam = ((int)e - 1) / 3, mode = ((int)e - 1) % 3; // mode 0 In, 1 Out, 2 InOut
            if (fam == 7) return Elastic(mode, x, d, p1, p2);
            float s = float.IsNaN(p1) ? 1.70158f : p1;
            if (fam == 8 && mode == 2) s *= 1.525f;
            Func<float, float> fin = u => In(fam, u, s);
            if (mode == 0) return fin(x);
            if (mode == 1) return 1 - fin(1 - x);
            return x < 0.5f ? fin(2 * x) / 2 : 1 - fin(2 - 2 * x) / 2;
        }

        static float In(int fam, float x, float s)
        {
            switch (fam)
            {
                case 0: return 1 - MathF.Cos(x * MathF.PI / 2);
                case 5: return x == 0 ? 0 : MathF.Pow(2, 10 * (x - 1));
                case 6: return 1 - MathF.Sqrt(1 - x * x);
                case 8: return x * x * ((s + 1) * x - s);
                case 9: return 1 - BounceOut(1 - x);
                default: return MathF.Pow(x, fam + 1); // Quad, Cubic, Quart, Quint
            }
        }

        static float BounceOut(float x)
        {
            if (x < 1 / 2.75f) return 7.5625f * x * x;
            if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
        }

        static float Elastic(int mode, float x, float d, float a, float p)
        {
            if (x == 0) return 0;
            if (x == 1) return 1;
            if (p == 0) p = d * (mode == 2 ? 0.3f * 1.5f : 0.3f);
            float s;
            if (float.IsNaN(a) || a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
            Func<float, float> w = u => MathF.Sin((u * d - s) * (2 * MathF.PI) / p);
            if (mode == 0) { x -= 1; return -(a * MathF.Pow(2, 10 * x) * w(x)); }
            if (mode == 1) return a * MathF.Pow(2, -10 * x) * w(x) + 1;
            x = x * 2 - 1;
            if (x < 0) return -0.5f * (a * MathF.Pow(2, 10 * x) * w(x));
            return a * MathF.Pow(2, -10 * x) * w(x) * 0.5f + 1;
        }
    }
}
