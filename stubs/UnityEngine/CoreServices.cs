// Stand-in for the Unity engine's Resources, TextAsset, SceneManager, Application, AsyncOperation, PlayerPrefs, Debug and Handheld
// (plain replacement; the engine is not available).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();
        static readonly string[] s_exts = { ".bytes", ".txt", ".json", ".csv", ".xml" };

        /// <summary>Not Unity API: the asset under path is built by build on first load, as an asset
        /// (not live); Object.Instantiate makes live clones of it.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_prefabs[path] = build;
            s_assets.Remove(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            Object o = Find(path, type);
            if (o != null && type.IsInstanceOfType(o)) return (T)o;
            if (type == typeof(GameObject) || type == typeof(TextAsset))
                return null;
            // Missing sound: a blank placeholder with the asset's name.
            string key = type.FullName + ":" + path;
            // A missing asset of any other type returns a blank instance named after the last part
            // of the path, cached once per type and path. Unity's Resources.Load returns null for
            // a missing asset.
            if (!s_placeholders.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
                s_placeholders[key] = o;
            }
            return (T)o;
        }

        static Object Find(string path, Type type)
        {
            if (s_assets.TryGetValue(path, out Object o)) return o;
            if (s_prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                Engine.s_assetDepth++;
                try { o = build(); }
                catch (Exception ex) { Debug.LogException(ex); }
                finally { Engine.s_assetDepth--; }
                if (o != null) s_assets[path] = o;
                return o;
            }
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in s_exts)
            {
                string file = Path.Combine(dir, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        internal static void ResetAssets()
        {
            foreach (var o in s_assets.Values)
            {
                if (o is GameObject go) Engine.Kill(go);
                else if (!(o is null)) o.m_destroyed = true;
            }
            foreach (var o in s_placeholders.Values) o.m_destroyed = true;
            s_assets.Clear();
            s_prefabs.Clear();
            s_placeholders.Clear();
        }
    }

    public class TextAsset : Object
    {
        byte[] m_bytes = new byte[0];

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get
            {
                using (var r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }
    }

    public class AsyncOperation
    {
        internal string m_scene;
        int m_frames;

        internal AsyncOperation() { }

        public float progress { get; internal set; }

        /// <summary>A level load: progress rises over 30 frames; the frame after it reaches 1 the scene loads.</summary>
        internal void Advance()
        {
            if (progress >= 1f)
            {
                Engine.s_ops.Remove(this);
                SceneManager.LoadScene(m_scene, LoadSceneMode.Single);
                return;
            }
            // Progress follows a fixed schedule of 1/30 per call, and no loading happens in the
            // background as it does in Unity. After 30 calls progress is 1, and the 31st call
            // loads the scene.
            progress = Math.Min(1f, ++m_frames / 30f);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The folder the game runs from; its Resources folder holds the data files.</summary>
        public static string dataPath { get { return System.AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { m_scene = name };
            Engine.s_ops.Add(op);
            return op;
        }

        /// <summary>Sends OnApplicationQuit to every active behaviour, saves PlayerPrefs and sets Engine.QuitRequested.</summary>
        public static void Quit() { Engine.Quit(); }
    }

    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store s;

        static PlayerPrefs() { Reload(); }

        static string FilePath
        {
            get
            {
                string f = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (!string.IsNullOrEmpty(f)) return f;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubbleshooter_playerprefs.json");
            }
        }

        /// <summary>Not Unity API: forgets unsaved changes and reads the file again.</summary>
        public static void Reload()
        {
            s = null;
            string f = FilePath;
            if (File.Exists(f))
            {
                try { s = JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)); }
                catch (Exception ex) { Debug.LogWarning("PlayerPrefs: cannot read " + f + ": " + ex.Message); }
            }
            s = s ?? new Store();
        }

        public static void Save()
        {
            string f = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(f));
            Directory.CreateDirectory(dir);
            File.WriteAllText(f, JsonConvert.SerializeObject(s, Formatting.Indented));
        }

        static void Remove(string key) { s.ints.Remove(key); s.strings.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { return s.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); s.ints[key] = value; }
        public static void SetString(string key, string value) { Remove(key); s.strings[key] = value; }
        public static bool HasKey(string key) { return s.ints.ContainsKey(key) || s.strings.ContainsKey(key); }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error as plain lines, not to the Unity console or player log.
        /// </summary>
        static void Write(string prefix, object message) { Console.Error.WriteLine(prefix + (message ?? "null")); }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public static class Handheld
    {
        /// <summary>There is no activity indicator here; nothing to stop.</summary>
        public static void StopActivityIndicator() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
        public List<GameObject> pending = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData d;
        internal Scene(SceneData d) { this.d = d; }

        public string name { get { return d?.name; } }
        public bool isLoaded { get { return d != null && d.loaded; } }

        public GameObject[] GetRootGameObjects()
        {
            var res = new List<GameObject>();
            if (d != null)
                foreach (var g in Engine.s_objects)
                    if (!g.m_destroyed && g.transform.m_parent == null && g.m_scene == d) res.Add(g);
            return res.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        internal static SceneData s_active;
        internal static SceneData s_ddol;

        static SceneManager() { ResetScenes(); }

        /// <summary>Not Unity API (the build settings): LoadScene(sceneName) runs build; the GameObjects
        /// it creates belong to that scene and wake (Awake/OnEnable) when it returns.</summary>
        public static void RegisterBuilder(string sceneName, Action build) { s_builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene(s_active); }

        public static Scene GetSceneByName(string name)
        {
            for (int i = s_loaded.Count - 1; i >= 0; i--)
                if (s_loaded[i].name == name) return new Scene(s_loaded[i]);
            return default(Scene);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!s_builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("LoadScene: no builder is registered for '" + sceneName + "'");
                return;
            }
            // The old scene is torn down and the new one is built at once, inside this call.
            // Unity's LoadScene finishes the load only in the next frame.
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Engine.s_objects.ToArray())
                    if (!g.m_destroyed && g.transform.m_parent == null && g.m_scene != s_ddol) Engine.DestroyNow(g);
                foreach (var sd in s_loaded) sd.loaded = false;
                s_loaded.Clear();
            }
            var scene = new SceneData { name = sceneName, loaded = true };
            s_loaded.Add(scene);
            if (mode == LoadSceneMode.Single) s_active = scene;
            SceneData prev = Engine.s_building;
            Engine.s_building = scene;
            try { build(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { Engine.s_building = prev; }
            var pending = scene.pending;
            scene.pending = new List<GameObject>();
            Engine.MakeLive(pending);
        }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName).d); }

        static bool Unload(SceneData sd)
        {
            if (sd == null || !sd.loaded) return false;
            s_loaded.Remove(sd);
            sd.loaded = false;
            foreach (var g in Engine.s_objects.ToArray())
                if (!g.m_destroyed && g.transform.m_parent == null && g.m_scene == sd) Engine.DestroyNow(g);
            if (s_active == sd && s_loaded.Count > 0) s_active = s_loaded[0];
            return true;
        }

        internal static void ResetScenes()
        {
            foreach (var sd in s_loaded)
            {
                sd.loaded = false;
                foreach (var g in sd.pending) Engine.Kill(g);
            }
            s_loaded.Clear();
            s_active = new SceneData { name = "", loaded = true };
            s_loaded.Add(s_active);
            s_ddol = new SceneData();
        }
    }
}
