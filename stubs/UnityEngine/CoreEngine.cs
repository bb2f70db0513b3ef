// Stand-in for the Unity engine's player loop, Time and message dispatch (plain replacement; the engine is not available).
// Engine is not Unity API: it is the hook the host and tests drive frames with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Raised once per frame after Update, coroutines and invokes.</summary>
        public static event Action Tick;
        /// <summary>Raised by Reset(): every static cache clears itself.</summary>
        public static event Action Resetting;
        public static bool QuitRequested { get; internal set; }

        internal static GameObject s_ctorGo;
        internal static int s_assetDepth;
        internal static SceneData s_building;
        internal static double s_time;
        internal static int s_frame;
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<AsyncOperation> s_ops = new List<AsyncOperation>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static long s_yieldSeq;
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<Object> s_destroys = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        const double Eps = 1e-6;

        sealed class InvokeEntry { public MonoBehaviour mb; public MethodInfo m; public string name; public double at; public bool dead; }

        // ---------------- frame loop ----------------

        /// <summary>One frame of FrameTime: Start (once), Update, coroutines, Invoke, level loads,
        /// Tick, 2D contacts, pending Destroy; then the input's one-frame flags end.</summary>
        public static void Frame()
        {
            // FixedUpdate and LateUpdate are never called by this stub, whereas Unity runs
            // LateUpdate every frame and FixedUpdate on its own fixed step.
            s_frame++;
            // Time here is the frame count over 60, so it moves in exact 1/60 s steps whatever the
            // real time; for example, frame 3 gives 0.05.
            s_time = s_frame / 60.0;

            foreach (var mb in s_behaviours.ToArray())
                if (Runnable(mb) && !mb.m_started) { mb.m_started = true; CallMessage(mb, "Start"); }
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!Runnable(mb)) continue;
                if (!mb.m_started) { mb.m_started = true; CallMessage(mb, "Start"); if (!Runnable(mb)) continue; }
                CallMessage(mb, "Update");
            }

            var resumable = s_coroutines.ToArray();
            Array.Sort(resumable, (a, b) => a.seq.CompareTo(b.seq));
            foreach (var c in resumable)
            {
                if (c.done || c.frame == s_frame) continue;
                if (c.until >= 0 && s_time + Eps < c.until) continue;
                Step(c);
            }

            foreach (var e in s_invokes.ToArray())
            {
                if (e.dead) continue;
                if (e.mb.m_destroyed) { e.dead = true; continue; }
                if (s_time + Eps < e.at) continue;
                e.dead = true;
                Call(e.mb, e.m, null, false);
            }

            foreach (var op in s_ops.ToArray()) op.Advance();

            var tick = Tick;
            if (tick != null)
                foreach (Action a in tick.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }

            // 2D contacts advance once per frame, after Tick. Unity instead runs physics on its
            // own fixed time step, which can run zero or several times in one frame.
            Physics2D.StepContacts();

            while (s_destroys.Count > 0)
            {
                var due = s_destroys.ToArray();
                s_destroys.Clear();
                foreach (var o in due) DestroyNow(o);
            }

            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_coroutines.RemoveAll(c => c.done);
            s_invokes.RemoveAll(e => e.dead);
            Input.NextFrame();
        }

        /// <summary>Frame() for the given time (stops early once the app has quit).</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>OnApplicationPause(paused) to every active behaviour; pausing also saves PlayerPrefs (as on a device).</summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awake && mb.gameObject.activeInHierarchy)
                    CallMessage(mb, "OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awake && mb.gameObject.activeInHierarchy)
                    CallMessage(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>"Restarts the app": every object goes (no game code runs), scenes, Resources
        /// registrations, Time, pending work are cleared, PlayerPrefs re-read; Resetting is raised.
        /// Scene builders stay registered.</summary>
        public static void Reset()
        {
            foreach (var go in s_objects) Kill(go);
            SceneManager.ResetScenes();
            Resources.ResetAssets();
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_ops.Clear();
            s_time = 0;
            s_frame = 0;
            s_assetDepth = 0;
            s_building = null;
            s_ctorGo = null;
            QuitRequested = false;
            Application.targetFrameRate = -1;
            PlayerPrefs.Reload();
            var h = Resetting;
            if (h != null)
                foreach (Action a in h.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_awake && mb.m_enabled && mb.gameObject.activeInHierarchy;
        }

        // ---------------- life cycle ----------------

        /// <summary>Newly created objects: kept as assets, put in the scene being built, or made live.</summary>
        internal static void Adopt(List<GameObject> gos)
        {
            if (s_assetDepth > 0) return;
            var scene = s_building ?? SceneManager.s_active;
            foreach (var g in gos) if (g.transform.m_parent == null) g.m_scene = scene;
            if (s_building != null) s_building.pending.AddRange(gos);
            else MakeLive(gos);
        }

        internal static void MakeLive(List<GameObject> gos)
        {
            var roots = new List<GameObject>();
            foreach (var g in gos)
            {
                var p = g.transform.m_parent;
                if (!g.m_destroyed && (p == null || p.gameObject.m_live)) roots.Add(g);
            }
            foreach (var g in gos)
            {
                if (g.m_destroyed || g.m_live) continue;
                g.m_live = true;
                s_objects.Add(g);
                foreach (var c in g.m_components) if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            }
            foreach (var r in roots) if (r.activeInHierarchy) Activate(r);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awake) { mb.m_awake = true; CallMessage(mb, "Awake"); }
            if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_onEnabled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        /// <summary>go has just become active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_destroyed) Wake(mb);
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ReferenceEquals(ch.m_parent, go.transform) && ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }

        /// <summary>go has just become inactive in the hierarchy.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (mb.m_onEnabled) { mb.m_onEnabled = false; CallMessage(mb, "OnDisable"); }
                mb.StopAllCoroutines();
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.gameObject.m_active) Deactivate(ch.gameObject);
        }

        internal static void UpdateEnabled(MonoBehaviour mb)
        {
            if (!mb.m_awake || mb.m_destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_enabled && !mb.m_onEnabled) { mb.m_onEnabled = true; CallMessage(mb, "OnEnable"); }
            else if (!mb.m_enabled && mb.m_onEnabled) { mb.m_onEnabled = false; CallMessage(mb, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj)
        {
            s_destroys.Add(obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.m_destroyed) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroy: a Transform goes only with its GameObject (" + o.name + ")");
            else if (o is Component c)
            {
                // Destroying a behaviour sends only OnDisable here; Unity would also call
                // OnDestroy.
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_onEnabled) { mb.m_onEnabled = false; CallMessage(mb, "OnDisable"); }
                    mb.StopAllCoroutines();
                }
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else o.m_destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.transform.m_children) Gather(ch.gameObject, all);
        }

        /// <summary>
        /// Unity calls OnDestroy on the behaviours of a destroyed hierarchy; this stub only sends
        /// OnDisable to enabled ones and never calls OnDestroy.
        /// </summary>
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroying) return;
            var all = new List<GameObject>();
            Gather(go, all);
            foreach (var g in all) g.m_destroying = true;
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_onEnabled) { mb.m_onEnabled = false; CallMessage(mb, "OnDisable"); }
            foreach (var g in all) Kill(g);
            var p = go.transform.m_parent;
            if (p != null) p.m_children.Remove(go.transform);
        }

        /// <summary>Marks a hierarchy destroyed without running game code.</summary>
        internal static void Kill(GameObject go)
        {
            go.m_destroyed = true;
            foreach (var c in go.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb && mb.m_coroutines != null)
                    foreach (var co in mb.m_coroutines) co.done = true;
            }
            foreach (var ch in go.transform.m_children) if (!ch.m_destroyed) Kill(ch.gameObject);
        }

        /// <summary>A new component of type t for go; its constructor already sees its gameObject.</summary>
        internal static Component Construct(Type t, GameObject go)
        {
            GameObject prev = s_ctorGo;
            s_ctorGo = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { s_ctorGo = prev; }
            c.m_go = go;
            return c;
        }

        // ---------------- messages ----------------

        /// <summary>The method named name with argc parameters, declared on t or a base class, any access.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (var mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
            s_methods[key] = m;
            return m;
        }

        /// <summary>How SendMessage picks the method: one parameter taking value, else none.</summary>
        internal static MethodInfo FindReceiver(Type t, string name, object value, out bool withArg)
        {
            MethodInfo m0 = FindMethod(t, name, 0), m1 = FindMethod(t, name, 1);
            bool fits = m1 != null && (value == null || m1.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            withArg = fits && (value != null || m0 == null);
            return withArg ? m1 : m0;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args, bool startCoroutine)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (startCoroutine && r is IEnumerator e) StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
            return null;
        }

        internal static void CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null) Call(mb, m, args.Length == 0 ? null : args, true);
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            bool found = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                MethodInfo m = FindReceiver(mb.GetType(), name, value, out bool withArg);
                if (m == null) continue;
                found = true;
                Call(mb, m, withArg ? new[] { value } : null, true);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("no component of " + go.name + " has a method " + name);
        }

        // ---------------- coroutines ----------------

        internal static bool CanRunCoroutine(MonoBehaviour mb)
        {
            if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) return true;
            Debug.LogError("cannot run a coroutine on " + mb.name + ": the object is not active");
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: no enumerator given"); return null; }
            if (!CanRunCoroutine(mb)) return null;
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            (mb.m_coroutines ?? (mb.m_coroutines = new List<Coroutine>())).Add(c);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            c.owner.m_coroutines?.Remove(c);
        }

        /// <summary>Runs the coroutine to its next yield (null: the next frame, or WaitForSeconds).</summary>
        static void Step(Coroutine c)
        {
            c.frame = s_frame;
            c.until = -1;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                StopCoroutine(c);
                return;
            }
            if (c.done) return;
            if (!more) { StopCoroutine(c); return; }
            c.seq = ++s_yieldSeq;
            // Only WaitForSeconds delays a coroutine in this stub. Any other yielded value,
            // including a Coroutine or an AsyncOperation, resumes it on the next frame, whereas
            // Unity waits for that coroutine or operation to finish.
            if (c.routine.Current is WaitForSeconds w) c.until = s_time + w.duration;
        }

        // ---------------- Invoke ----------------

        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) { Debug.LogError("Invoke: " + mb.GetType().Name + " has no parameterless method " + name); return; }
            s_invokes.Add(new InvokeEntry { mb = mb, m = m, name = name, at = s_time + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in s_invokes)
                if (ReferenceEquals(e.mb, mb) && e.name == name) e.dead = true;
        }
    }

    /// <summary>
    /// Only time and deltaTime exist here; Unity's Time also has timeScale, unscaledTime,
    /// frameCount and more, so waits here cannot be slowed or paused by a time scale.
    /// </summary>
    public static class Time
    {
        public static float time { get { return (float)Engine.s_time; } }
        /// <summary>
        /// Always FrameTime in this stub, unlike Unity, where it is the measured length of the last
        /// frame scaled by Time.timeScale.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
    }
}
