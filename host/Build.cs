// Scene content builders: the part of the engine that lays out what a scene file would hold.
//
// Pattern: every builder file adds to `public static partial class Builders` one or more
// `static void RegisterXxx()` methods (any name starting with "Register", no parameters). The
// static constructor of Builders calls all of them by reflection; inside, a method calls
//     Scene("PackageScene", () => { var root = Build.Root("PackageScene"); ... });
//     Mold("Bubble", () => { var go = Build.Root("Bubble"); ...; return go; });
// HostApp.Boot registers Builders.Scenes with SceneManager.RegisterBuilder and Builders.Molds
// with Resources.RegisterPrefab. Helpers: Build.Root/Child/Child<T>/Button/Fill/Add/MainCamera,
// Builders.NewCamera (camera object) and Builders.ClickButtons (a button per OnClick* method).
// The engine wakes (Awake/OnEnable) what a scene builder made only
// when the builder returns, so a builder may wire fields after AddComponent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Build
{
    public static GameObject Root(string name)
    {
        return new GameObject(name);
    }

    public static GameObject Child(GameObject parent, string name, Vector3? localPos = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPos ?? Vector3.zero;
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return (T)Add(Child(parent, name), typeof(T));
    }

    public static tk2dUIItem Button(GameObject parent, string name, GameObject target, string method)
    {
        var go = Child(parent, name);
        go.AddComponent<BoxCollider>();
        var item = go.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = method;
        return item;
    }

    // Adds a component the way the editor would: a camera gets its Camera.
    public static Component Add(GameObject go, Type type)
    {
        if (type == typeof(tk2dCamera) && go.GetComponent<Camera>() == null)
            go.AddComponent<Camera>();
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    // The live main camera (or a new one under parent) for `cam` fields.
    public static Camera MainCamera(GameObject parent)
    {
        var cam = Camera.main;
        if (cam != null)
            return cam;
        return Builders.NewCamera(Child(parent, "Camera"));
    }

    // Creates a blank child for every unassigned serialized GameObject/Component field of c.
    public static void Fill(Component c, params (string field, int length)[] lengths)
    {
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))
                    continue;
                var ft = f.FieldType;
                if (ft.IsArray)
                {
                    var et = ft.GetElementType();
                    int n = lengths.Where(l => l.field == f.Name).Select(l => l.length).FirstOrDefault();
                    if (n == 0 || !IsPlaceable(et))
                        continue;
                    var arr = f.GetValue(c) as Array;
                    if (arr == null || arr.Length != n)
                    {
                        var grown = Array.CreateInstance(et, n);
                        if (arr != null)
                            Array.Copy(arr, grown, Math.Min(n, arr.Length));
                        arr = grown;
                    }
                    for (int i = 0; i < n; i++)
                        if (arr.GetValue(i) as UnityEngine.Object == null)
                            arr.SetValue(Placeholder(c.gameObject, f.Name + i, et), i);
                    f.SetValue(c, arr);
                }
                else if (IsPlaceable(ft) && f.GetValue(c) as UnityEngine.Object == null)
                {
                    f.SetValue(c, Placeholder(c.gameObject, f.Name, ft));
                }
            }
        }
    }

    static bool IsPlaceable(Type t)
    {
        return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
    }

    static object Placeholder(GameObject parent, string name, Type t)
    {
        if (t == typeof(Camera))
            return MainCamera(parent);
        if (t == typeof(tk2dCamera))
            return MainCamera(parent).GetComponent<tk2dCamera>();
        var go = Child(parent, name);
        if (t == typeof(GameObject))
            return go;
        if (t == typeof(Transform))
            return go.transform;
        return Add(go, t);
    }
}

public static partial class Builders
{
    public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
    public static readonly List<(string name, Func<GameObject> build)> Molds = new List<(string, Func<GameObject>)>();

    static Builders()
    {
        foreach (var m in typeof(Builders).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            if (m.Name.StartsWith("Register") && m.GetParameters().Length == 0)
                m.Invoke(null, null);
    }

    // Registers a scene/popup/overlay builder (run by SceneManager.LoadScene).
    public static void Scene(string name, Action build)
    {
        Scenes.Add((name, build));
    }

    public static void Mold(string name, Func<GameObject> build)
    {
        Molds.Add((name, build));
    }

    // Adds a button under parent for every click method (OnClick*, no parameter or a tk2dUIItem) the
    // handler's type declares, named without "OnClick", except those named in skip.
    public static void ClickButtons(Component handler, GameObject parent, params string[] skip)
    {
        var methods = handler.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(m => m.Name.StartsWith("OnClick") && m.GetParameters().All(p => p.ParameterType == typeof(tk2dUIItem)));
        foreach (var name in methods.Select(m => m.Name).Distinct())
            if (!skip.Contains(name))
                Build.Button(parent, name.Substring("OnClick".Length), handler.gameObject, name);
    }
}
