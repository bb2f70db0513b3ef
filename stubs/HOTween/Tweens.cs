// Stand-in for HOTween's tween components (Holoville.HOTween: IHOTweenComponent, ABSTweenComponent, Tweener,
// Sequence): plain replacement; values are read and written by reflection on the target.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
    public interface IHOTweenComponent { }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal string id;
        internal int intId = -1;
        internal int loops = 1; // -1: infinite
        internal LoopType loopType;
        internal TweenDelegate.TweenCallback onComplete;
        internal bool paused;
        internal float elapsed; // total time played, all loops

        public bool destroyed { get; private set; }
        public float duration { get; protected set; } // one loop

        // Time one run takes inside a sequence (an infinite tween counts one loop).
        internal float Span { get { return loops < 0 ? duration : duration * loops; } }

        public void Play() { paused = false; }

        public virtual void Kill() { destroyed = true; }

        // Jumps to the end and fires OnComplete; ignored for infinite loops, as HOTween does.
        public void Complete()
        {
            if (destroyed || loops < 0) return;
            elapsed = Span;
            Apply(elapsed);
            try { if (onComplete != null) onComplete(); }
            finally { Kill(); }
        }

        internal void Step(float dt)
        {
            if (paused) return;
            if (TargetGone()) { Kill(); return; }
            elapsed += dt;
            if (loops >= 0 && elapsed >= Span - 1e-4f) Complete();
            else Apply(elapsed);
        }

        internal int LoopOf(float total)
        {
            if (duration <= 0 || total <= 0) return 0;
            int k = (int)Math.Ceiling(total / duration) - 1;
            return loops > 0 ? Math.Min(k, loops - 1) : k;
        }

        // Time inside the current loop (a yoyo loop runs backwards); the end of a loop stays at its end.
        internal float Local(float total, out int loop)
        {
            loop = LoopOf(total);
            if (duration <= 0) return 0;
            float r = Math.Clamp(total - loop * duration, 0, duration);
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - r : r;
        }

        internal abstract void Apply(float total);
        internal abstract bool LinkedTo(object target);
        internal abstract bool TargetGone();
    }

    public class Tweener : ABSTweenComponent
    {
        readonly object target;
        readonly bool isFrom;
        readonly EaseType ease;
        readonly float amplitude, period;
        readonly List<KeyValuePair<MemberInfo, ABSTweenPlugin>> props = new List<KeyValuePair<MemberInfo, ABSTweenPlugin>>();
        bool started;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.duration = duration;
            this.isFrom = isFrom;
            parms.CopyTo(this);
            ease = parms.ease; amplitude = parms.amplitude; period = parms.period;
            foreach (var kv in parms.props)
            {
                MemberInfo m = FindMember(target.GetType(), kv.Key);
                if (m == null)
                    UnityEngine.Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property or field \"" + kv.Key + "\"");
                else
                    props.Add(new KeyValuePair<MemberInfo, ABSTweenPlugin>(m, kv.Value.Clone()));
            }
            // A From tween sends the target to the given values at once (the values it ends on are read now).
            if (isFrom) Apply(0);
        }

        static MemberInfo FindMember(Type t, string name)
        {
            const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, bf);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
                FieldInfo f = t.GetField(name, bf);
                if (f != null) return f;
            }
            return null;
        }

        object GetValue(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target); }

        void SetValue(MemberInfo m, object v)
        {
            if (m is PropertyInfo p) p.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
        }

        internal override void Apply(float total)
        {
            if (!started)
            {
                // The start value is read when the tween first plays.
                started = true;
                foreach (var kv in props)
                {
                    MemberInfo m = kv.Key;
                    kv.Value.Startup(GetValue(m), m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType, isFrom);
                }
            }
            float t = Local(total, out int loop);
            foreach (var kv in props)
            {
                ABSTweenPlugin plug = kv.Value;
                float f = duration > 0 ? Easing.Calc(plug.ease ?? ease, t, duration, amplitude, period)
                                       : (loopType == LoopType.Yoyo && loop % 2 == 1 ? 0 : 1);
                SetValue(kv.Key, plug.Get(f));
            }
        }

        internal override bool LinkedTo(object t) { return ReferenceEquals(target, t); }

        internal override bool TargetGone() { return target is UnityEngine.Object o && o == null; }
    }

    public class Sequence : ABSTweenComponent
    {
        class Item
        {
            public float time;
            public ABSTweenComponent tween;
            public TweenDelegate.TweenCallback callback;
            public float last = -1; // local time last applied; -1 = never
        }

        readonly List<Item> items = new List<Item>();
        float lastTotal = -1;

        public Sequence() : this(new SequenceParms()) { }

        // A sequence is created paused, and starts with Play.
        public Sequence(SequenceParms parms)
        {
            parms.CopyTo(this);
            paused = true;
            HOTween.Add(this);
        }

        public float Insert(float time, IHOTweenComponent twMember)
        {
            var c = (ABSTweenComponent)twMember;
            HOTween.tweens.Remove(c);
            c.paused = false;
            items.Add(new Item { time = time, tween = c });
            duration = Math.Max(duration, time + c.Span);
            return duration;
        }

        public float Append(IHOTweenComponent twMember) { return Insert(duration, twMember); }

        public float AppendInterval(float interval) { duration += interval; return duration; }

        public void InsertCallback(float time, TweenDelegate.TweenCallback callback)
        {
            items.Add(new Item { time = time, callback = callback });
            duration = Math.Max(duration, time);
        }

        public override void Kill()
        {
            base.Kill();
            foreach (var it in items) if (it.tween != null) it.tween.Kill();
        }

        internal override void Apply(float total)
        {
            float prev = lastTotal;
            lastTotal = total;
            float r = Local(total, out int loop);
            // Parts not reached yet go back to their start (earliest last, so it wins), then parts passed
            // go to their end, then the running ones play. A part is only written when its time changed,
            // so a finished part does not fight later changes of the same value.
            for (int pass = 0; pass < 3; pass++)
            {
                for (int n = 0; n < items.Count; n++)
                {
                    Item it = items[pass == 0 ? items.Count - 1 - n : n];
                    if (it.tween == null || it.tween.destroyed) continue;
                    float span = it.tween.Span;
                    int kind = r < it.time ? 0 : r >= it.time + span ? 1 : 2;
                    float c = Math.Clamp(r - it.time, 0, span);
                    if (kind != pass || (kind == 0 && it.last < 0) || c == it.last) continue;
                    it.last = c;
                    it.tween.Apply(c);
                }
            }
            FireCallbacks(prev, total);
        }

        // Calls the callbacks whose time was passed between two updates, loop by loop.
        void FireCallbacks(float from, float to)
        {
            if (to <= from) return;
            int k0 = LoopOf(Math.Max(from, 0)), k1 = LoopOf(to);
            for (int j = k0; j <= k1; j++)
            {
                bool rev = loopType == LoopType.Yoyo && j % 2 == 1;
                // A new loop includes its time 0, except a yoyo turn, whose start is the previous loop's end.
                float a = j == k0 && from >= 0 ? from - j * duration : (j > k0 && loopType == LoopType.Yoyo ? 0 : -1);
                float b = j == k1 ? to - j * duration : duration;
                foreach (Item it in items.ToArray())
                {
                    if (it.callback == null) continue;
                    float t = rev ? duration - it.time : it.time;
                    if (t > a && t <= b) it.callback();
                    if (destroyed) return;
                }
            }
        }

        internal override bool LinkedTo(object target) { return items.Exists(it => it.tween != null && it.tween.LinkedTo(target)); }

        internal override bool TargetGone() { return items.Exists(it => it.tween != null && !it.tween.destroyed && it.tween.TargetGone()); }
    }
}
