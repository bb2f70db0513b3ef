using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Scenes;
using PriveLio.UI;
using PriveLio.Diagnostics;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using LoadSceneMode = UnityEngine.SceneManagement.LoadSceneMode;

/// <summary>
/// Scene and popup manager. Every scene, popup and overlay "X" is a scene of its own, loaded
/// additively, whose root object "X" carries the handler (IHandlerBase). One game scene is current
/// at a time; popups stack on top of it (the last opened is the top one) and stay open across a
/// scene change; overlays are shown and closed by the scenes.
/// </summary>
public static class Scene
{
    class Entry
    {
        public string name;
        public GameObject root;
        public IHandlerBase handler;
        public Action<object> onClose;
        public object param;
    }

    /// <summary>
    /// Hidden object that sends OnEscape on the back key and runs the manager's delays.
    /// </summary>
    class Runner : MonoBehaviour
    {
        void Update()
        {
            if (EnableAndroidEscapeEvent && !IsLocked && Input.GetKeyDown(KeyCode.Escape))
                SendEscape();
        }
    }

    /// <summary> When true, the back key sends OnEscape to the top popup, else to the scene. </summary>
    public static bool EnableAndroidEscapeEvent;

    /// <summary> Set by Lock, cleared by Unlock; the back key is ignored meanwhile. </summary>
    public static bool IsLocked { get; private set; }

    static Entry current;
    static List<Entry> popups = new List<Entry>();
    static List<Entry> closing = new List<Entry>();
    static List<Entry> queue = new List<Entry>();
    static List<Entry> overlays = new List<Entry>();
    static Runner runner;

    static Scene()
    {
        // An app restart destroys every scene and the runner, so the manager starts empty.
        Engine.Resetting += () =>
        {
            current = null;
            popups.Clear();
            closing.Clear();
            queue.Clear();
            overlays.Clear();
            runner = null;
            EnableAndroidEscapeEvent = false;
            IsLocked = false;
        };
    }

    /// <summary> Names of the open popups, bottom first. </summary>
    public static List<string> Popups
    {
        get { return popups.ConvertAll(e => e.name); }
    }

    /// <summary> Names of the shown overlays, in the order shown. </summary>
    public static List<string> Overlays
    {
        get { return overlays.ConvertAll(e => e.name); }
    }

    static Runner GetRunner()
    {
        if (runner == null)
        {
            var go = new GameObject("SceneRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        return runner;
    }

    static Entry Load(string name)
    {
        GetRunner();
        SceneManager.LoadScene(name, LoadSceneMode.Additive);

        // The last root named after the scene: a copy of the same scene unloaded this frame may
        // still be listed before it.
        GameObject root = null;
        foreach (var go in SceneManager.GetSceneByName(name).GetRootGameObjects())
        {
            if (go != null && go.name == name)
                root = go;
        }
        Debugger.Assert(root != null, "Scene.Load : no root object " + name);

        return new Entry { name = name, root = root, handler = GetHandler(root) };
    }

    static void Unload(Entry entry)
    {
        SceneManager.UnloadScene(entry.name);
    }

    /// <summary>
    /// The IHandlerBase on the object or the nearest of its parents; null when there is none.
    /// </summary>
    public static IHandlerBase GetHandler(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handler = t.GetComponent<IHandlerBase>();
            if (handler != null)
                return handler;
        }
        return null;
    }

    static GameObject GameObjectOf(Entry entry)
    {
        return ((Component)entry.handler).gameObject;
    }

    #region Scene
    /// <summary>
    /// Leaves the current scene (OnLeaveScene, then unload), loads the named one, makes it
    /// current and calls DoDataExchange and OnEnterScene(param). Open popups stay open.
    /// </summary>
    public static void ChangeTo(string name, object param = null)
    {
        if (current != null)
        {
            ((IGameScene)current.handler).OnLeaveScene();
            Unload(current);
            current = null;
        }

        current = Load(name);
        current.handler.DoDataExchange();
        ((IGameScene)current.handler).OnEnterScene(param);
    }

    /// <summary>
    /// The current game scene (not a popup or overlay); an empty scene before the first ChangeTo.
    /// </summary>
    public static UnityEngine.SceneManagement.Scene CurrentScene()
    {
        if (current == null)
            return default(UnityEngine.SceneManagement.Scene);
        return SceneManager.GetSceneByName(current.name);
    }
    #endregion

    #region Popup
    /// <summary>
    /// Loads the popup on top of the others, calls DoDataExchange and OnEnterPopup(param), and
    /// sends OnDidEnterPopup on the next frame. onClose gets the result given to ClosePopup, after
    /// the popup is unloaded. A popup that is already open is not opened twice.
    /// </summary>
    public static void ShowPopup(string name, object param = null, Action<object> onClose = null)
    {
        if (IsPopupOpen(name))
        {
            Debug.Log("Scene.ShowPopup : " + name + " is already open.");
            return;
        }

        var entry = Load(name);
        entry.onClose = onClose;
        popups.Add(entry);

        entry.handler.DoDataExchange();
        ((IPopupWnd)entry.handler).OnEnterPopup(param);

        GetRunner().StartCoroutine(CoDidEnterPopup(entry));
    }

    static IEnumerator CoDidEnterPopup(Entry entry)
    {
        yield return null;

        if (popups.Contains(entry))
            GameObjectOf(entry).SendMessage("OnDidEnterPopup", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Shows the popup now when no popup is open or closing (and none is waiting), else after
    /// the ones before it have closed, in the order queued.
    /// </summary>
    public static void QueuePopup(string name, object param = null, Action<object> onClose = null)
    {
        queue.Add(new Entry { name = name, param = param, onClose = onClose });
        ShowQueuedPopup();
    }

    static void ShowQueuedPopup()
    {
        if (popups.Count > 0 || closing.Count > 0 || queue.Count == 0)
            return;

        var next = queue[0];
        queue.RemoveAt(0);
        ShowPopup(next.name, next.param, next.onClose);
    }

    /// <summary>
    /// Closes the open popup: it stops counting as open, OnLeavePopup runs, then (after the slide
    /// of its PopupAnimation, if it has one) it is unloaded, onClose(result) runs, and the next
    /// queued popup shows if none is open. Returns false when the popup was not open.
    /// </summary>
    public static bool ClosePopup(string name, object result = null)
    {
        var entry = popups.FindLast(e => e.name == name);
        if (entry == null)
            return false;

        popups.Remove(entry);
        closing.Add(entry);

        ((IPopupWnd)entry.handler).OnLeavePopup();

        float duration = 0f;
        var animations = entry.root.GetComponentsInChildren<PopupAnimation>();
        if (animations.Length > 0)
            duration = animations[0].PlayClose();

        if (duration > 0f)
            GetRunner().StartCoroutine(CoFinishClose(entry, result, duration));
        else
            FinishClose(entry, result);

        return true;
    }

    static IEnumerator CoFinishClose(Entry entry, object result, float delay)
    {
        yield return new WaitForSeconds(delay);

        FinishClose(entry, result);
    }

    static void FinishClose(Entry entry, object result)
    {
        Unload(entry);
        closing.Remove(entry);

        if (entry.onClose != null)
            entry.onClose(result);

        ShowQueuedPopup();
    }

    /// <summary>
    /// Whether the named popup is open; without a name, whether any popup is open. A popup that
    /// is sliding out no longer counts.
    /// </summary>
    public static bool IsPopupOpen(string name = null)
    {
        if (name == null)
            return popups.Count > 0;
        return popups.Exists(e => e.name == name);
    }
    #endregion

    #region Overlay
    /// <summary>
    /// Loads the overlay and calls DoDataExchange and OnEnterUIOveray(args); an overlay already
    /// shown is closed and shown again.
    /// </summary>
    public static void ShowOverlay(string name, params object[] args)
    {
        CloseOverlay(name);

        var entry = Load(name);
        overlays.Add(entry);

        entry.handler.DoDataExchange();
        ((IUIOverlay)entry.handler).OnEnterUIOveray(args);
    }

    /// <summary>
    /// Calls OnLeaveUIOveray and unloads the overlay; nothing when it is not shown.
    /// </summary>
    public static void CloseOverlay(string name)
    {
        var entry = overlays.Find(e => e.name == name);
        if (entry == null)
            return;

        overlays.Remove(entry);
        ((IUIOverlay)entry.handler).OnLeaveUIOveray();
        Unload(entry);
    }
    #endregion

    #region Message
    /// <summary>
    /// Sends the message to the live handler of type T: the topmost open popup of that type, else
    /// an overlay, else the current scene. Nothing when none is live.
    /// </summary>
    public static void SendMessage<T>(string method, object param = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        Entry target = popups.FindLast(e => e.handler is T);
        if (target == null)
            target = overlays.Find(e => e.handler is T);
        if (target == null && current != null && current.handler is T)
            target = current;

        if (target != null)
            GameObjectOf(target).SendMessage(method, param, options);
    }

    /// <summary>
    /// The back key: OnEscape to the top popup's handler, else to the current scene's.
    /// </summary>
    static void SendEscape()
    {
        Entry target = popups.Count > 0 ? popups[popups.Count - 1] : current;
        if (target != null)
            GameObjectOf(target).SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Locks the screen while something is pending (a purchase); with showIndicator the message is
    /// logged where an indicator would show it.
    /// </summary>
    public static void Lock(bool showIndicator, string message)
    {
        IsLocked = true;
        if (showIndicator)
            Debug.Log("Scene.Lock : " + message);
    }

    public static void Unlock()
    {
        IsLocked = false;
    }
    #endregion
}
