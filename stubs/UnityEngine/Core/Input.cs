// Stand-in for the Unity engine (headless): Input (virtual axes, buttons and keys that the host or a test sets).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>
    /// Host/test API: SetAxis, SetButton, SetKey. A change made between frames (or during one) shows from the next frame:
    /// GetButtonDown/GetKeyDown are true on that one frame; a press and release before it still counts as one down frame.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_PendingDown = new HashSet<string>(), s_PendingUp = new HashSet<string>();
        static HashSet<string> s_Down = new HashSet<string>(), s_Up = new HashSet<string>();

        public static void SetAxis(string name, float value) => s_Axes[name] = value;

        public static void SetButton(string name, bool down) => Set("b:" + name, down);

        public static void SetKey(KeyCode key, bool down) => Set("k:" + key, down);

        static void Set(string id, bool down)
        {
            if (down && s_Held.Add(id)) s_PendingDown.Add(id);
            else if (!down && s_Held.Remove(id)) s_PendingUp.Add(id);
        }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => s_Held.Contains("b:" + buttonName) || s_Down.Contains("b:" + buttonName);
        public static bool GetButtonDown(string buttonName) => s_Down.Contains("b:" + buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains("b:" + buttonName);
        public static bool GetKey(KeyCode key) => s_Held.Contains("k:" + key) || s_Down.Contains("k:" + key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains("k:" + key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains("k:" + key);

        internal static void BeginFrame()
        {
            s_Down = new HashSet<string>(s_PendingDown);
            s_Up = new HashSet<string>(s_PendingUp);
            s_PendingDown.Clear();
            s_PendingUp.Clear();
        }

        internal static void ResetAll()
        {
            s_Axes.Clear();
            s_Held.Clear();
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}
