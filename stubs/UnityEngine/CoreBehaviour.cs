// Stand-in for the Unity engine's Behaviour, MonoBehaviour, coroutines and yield instructions (plain replacement; the engine is not available).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) Engine.UpdateEnabled(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awake, m_started, m_onEnabled;
        internal List<Coroutine> m_coroutines;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            bool withArg;
            MethodInfo m = Engine.FindReceiver(GetType(), methodName, null, out withArg);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("StartCoroutine: " + GetType().Name + " has no coroutine method " + methodName);
                return null;
            }
            if (!Engine.CanRunCoroutine(this)) return null;
            var routine = (IEnumerator)Engine.Call(this, m, withArg ? new object[1] : null, false);
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            if (m_coroutines == null) return;
            foreach (var c in m_coroutines.ToArray()) if (c.method == methodName) Engine.StopCoroutine(c);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (m_coroutines == null || routine == null) return;
            foreach (var c in m_coroutines.ToArray()) if (c.routine == routine) Engine.StopCoroutine(c);
        }

        public void StopAllCoroutines()
        {
            if (m_coroutines == null) return;
            foreach (var c in m_coroutines.ToArray()) Engine.StopCoroutine(c);
        }

        /// <summary>
        /// Only a one-shot Invoke and a by-name CancelInvoke exist here; Unity's MonoBehaviour also
        /// has InvokeRepeating, IsInvoking and CancelInvoke with no argument.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    /// <summary>
    /// Unity's WaitForSeconds derives from YieldInstruction; here it is a plain class that only
    /// this stub's coroutine stepping reads.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float duration;
        public WaitForSeconds(float seconds) { duration = seconds; }
    }

    /// <summary>A running coroutine: its enumerator and when it may go on.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal int frame;
        internal double until = -1;
        internal bool done;
        internal long seq; // when it last yielded: waits that end in the same frame resume in this order

        internal Coroutine() { }
    }
}
