// Stand-in for the Unity engine's Object, GameObject, Component and their attributes (plain replacement; the engine is not available).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id;
        internal bool m_destroyed;
        string m_name;

        public Object() { m_id = ++s_nextId; }

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID() { return m_id; }

        static bool Same(Object a, Object b)
        {
            bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
            if (a is null || b is null) return an && bn;
            return a.m_id == b.m_id;
        }

        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.m_destroyed; }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return Same(this, (Object)other);
        }
        public override int GetHashCode() { return m_id; }

        // --- Instantiate: deep clone of a hierarchy, references inside it pointed at the clones ---
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (original is null) throw new ArgumentNullException(nameof(original), "Instantiate needs an object to copy");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<KeyValuePair<Component, Component>>();
            var all = new List<GameObject>();
            GameObject root = CloneTree(src, map, pairs, all);
            root.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Transform t = root.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            if (setPose) { t.position = pos; t.rotation = rot; }
            Engine.Adopt(all);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> all)
        {
            var go = new GameObject(src.name, true);
            all.Add(go);
            go.m_active = src.m_active;
            go.tag = src.tag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.m_lp = st.m_lp; t.m_lr = st.m_lr; t.m_ls = st.m_ls;
            map[st] = t;
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var d = Engine.Construct(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)d).m_enabled = b.m_enabled;
                go.m_components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in st.m_children)
            {
                GameObject cc = CloneTree(ch.gameObject, map, pairs, all);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Events and running coroutines are run-time state that is not serialized, so not cloned.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(IEnumerator) || f.FieldType == typeof(Coroutine)) continue;
                    // All instance fields of the script types are copied, including private fields
                    // without SerializeField. Unity's Instantiate copies only serialized fields
                    // and leaves the rest at their defaults.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object n) ? n : v;
            if (v is Array a)
            {
                var et = a.GetType().GetElementType();
                if (a.Rank != 1 || et.IsPrimitive || et.IsEnum) return a.Clone();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.Namespace == "System.Collections.Generic")
            {
                if (v is IList l)
                {
                    var nl = (IList)Activator.CreateInstance(vt);
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                }
                if (v is IDictionary d)
                {
                    var nd = (IDictionary)Activator.CreateInstance(vt);
                    foreach (DictionaryEntry e in d) nd[Remap(e.Key, map)] = Remap(e.Value, map);
                    return nd;
                }
            }
            // Any other reference, such as an instance of a plain serializable class, is shared
            // here by the original and the clone. Unity serializes such values, so each clone gets
            // its own copy.
            return v;
        }

        // --- Destroy ---
        public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_scene = SceneManager.s_ddol;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { var all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var res = new List<Object>();
            foreach (var go in Engine.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (var c in go.m_components) if (type.IsInstanceOfType(c)) res.Add(c);
            }
            return res.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, m_live, m_destroying;
        internal SceneData m_scene;
        string m_tag;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            if (!detached) Engine.Adopt(new List<GameObject> { this });
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The tag starts as null and accepts any string here. In Unity a new GameObject is tagged
        /// Untagged, and setting a tag that is not defined throws.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        internal SceneData SceneOf() { return transform.root.gameObject.m_scene; }
        public Scene scene { get { return new Scene(SceneOf()); } }

        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_live && ActiveTree(); } }

        internal bool ActiveTree()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (!t.m_go.m_active) return false;
            return true;
        }

        public void SetActive(bool value)
        {
            if (m_active == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Engine.Construct(type, this);
            m_components.Add(c);
            if (m_live && c is MonoBehaviour mb)
            {
                Engine.s_behaviours.Add(mb);
                if (activeInHierarchy) Engine.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var res = new List<T>();
            foreach (var c in m_components) if (c is T t) res.Add(t);
            return res.ToArray();
        }

        void Collect(Type type, bool includeInactive, List<Component> res)
        {
            if (!includeInactive && !ActiveTree()) return;
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c)) res.Add(c);
            foreach (var ch in m_transform.m_children)
                ch.m_go.Collect(type, includeInactive, res);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var res = new List<Component>();
            Collect(typeof(T), includeInactive, res);
            return res.ConvertAll(c => (T)(object)c).ToArray();
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }
    }

    public class Component : Object
    {
        internal GameObject m_go;

        public Component() { m_go = Engine.s_ctorGo; }

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.m_transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
