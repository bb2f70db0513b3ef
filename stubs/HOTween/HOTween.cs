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
    /// <summary>
    /// HOTween's own EaseType has in, out and in-out forms of each curve family, such as EaseInSine
    /// or EaseOutCubic; this stub keeps only these nine, so other eases cannot be asked for.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInQuart,
        EaseOutElastic,
        EaseOutBack,
        EaseOutBounce
    }

    /// <summary>
    /// HOTween's LoopType also has YoyoInverse and Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, Curved }

    /// <summary>
    /// This stub offers only To, From, Kill and Complete. HOTween's own static class also has calls
    /// such as Pause, Play, Rewind and Restart.
    /// </summary>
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
        internal float amplitude = float.NaN, period;

        public TweenParms Prop(string propName, object endValue)
        {
            ABSTweenPlugin p = endValue as ABSTweenPlugin
                ?? (endValue is Quaternion q ? new PlugQuaternion(q) : (ABSTweenPlugin)new PlugValue(endValue));
            props.Add(new KeyValuePair<string, ABSTweenPlugin>(propName, p));
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Ease(EaseType easeType, float amplitude, float period) { ease = easeType; this.amplitude = amplitude; this.period = period; return this; }
    }

    // Robert Penner's easing equations. t: elapsed seconds in [0, d]; returns the eased fraction.
    internal static class Easing
    {
        const float BackOvershoot = 1.70158f;

        public static float Calc(EaseType e, float t, float d, float amplitude, float period)
        {
            if (d <= 0) return 1;
            float x = Math.Clamp(t / d, 0f, 1f), u = 1 - x;
            switch (e)
            {
                case EaseType.EaseInOutSine: return (1 - MathF.Cos(x * MathF.PI)) / 2;
                case EaseType.EaseInQuad: return x * x;
                case EaseType.EaseOutQuad: return 1 - u * u;
                case EaseType.EaseInOutQuad: return x < 0.5f ? 2 * x * x : 1 - 2 * u * u;
                case EaseType.EaseInQuart: return x * x * x * x;
                case EaseType.EaseOutElastic: return ElasticOut(x, d, amplitude, period);
                case EaseType.EaseOutBack: return 1 - u * u * ((BackOvershoot + 1) * u - BackOvershoot);
                case EaseType.EaseOutBounce: return BounceOut(x);
                default: return x; // Linear
            }
        }

        static float BounceOut(float x)
        {
            if (x < 1 / 2.75f) return 7.5625f * x * x;
            if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
        }

        static float ElasticOut(float x, float d, float a, float p)
        {
            if (x == 0) return 0;
            if (x == 1) return 1;
            if (p == 0) p = d * 0.3f;
            float s;
            if (float.IsNaN(a) || a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
            return a * MathF.Pow(2, -10 * x) * MathF.Sin((x * d - s) * (2 * MathF.PI) / p) + 1;
        }
    }
}
