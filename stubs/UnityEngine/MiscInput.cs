// Stand-in for the Unity engine's Screen, Input, KeyCode and SendMessageOptions (plain replacement; the engine is not available).
// The host sets the screen size, the pointer and the keys; the frame loop calls Input.NextFrame at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 1136;

        // Not Unity API: the host chooses the device's screen size in pixels.
        public static void SetSize(int width, int height) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode
    {
        Escape = 27, Mouse0 = 323, Mouse1 = 324,
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public static class Input
    {
        struct KeyState { public bool down; public int changedFrame; }

        static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();
        // Counts frames ended by NextFrame; a press or release set now shows in GetXDown/GetXUp until the frame ends.
        static int frame;

        static Input() { Engine.Resetting += () => { keys.Clear(); mousePosition = Vector3.zero; multiTouchEnabled = true; }; }

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.down;
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.down && s.changedFrame == frame;
        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out KeyState s) && !s.down && s.changedFrame == frame;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // Not Unity API: host hooks.
        public static void SetMousePosition(Vector3 screenPixels) { mousePosition = screenPixels; }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) == down) return;
            keys[key] = new KeyState { down = down, changedFrame = frame };
        }

        // Not Unity API: called by Engine.Frame at the end of every frame; ends the one-frame Down/Up flags.
        public static void NextFrame() { frame++; }
    }
}
