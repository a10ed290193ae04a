// Stand-in for UnityEngine.Input: keyboard and mouse state set by the host (its typed commands) or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter } },
            { "Cancel", new[] { KeyCode.Escape } },
            { "Fire1", new[] { KeyCode.Mouse0, KeyCode.LeftControl } },
            { "Fire2", new[] { KeyCode.Mouse1, KeyCode.LeftAlt } },
            { "Jump", new[] { KeyCode.Space } },
        };
        static Vector3 lastMouse;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        internal static bool pointerOverUI;

        /// <summary>Adds one of the game's own input settings (a virtual button and its keys).</summary>
        public static void SetButton(string name, params KeyCode[] keys) { buttons[name] = keys; }

        /// <summary>The key goes down this frame and stays held until Release.</summary>
        public static void Hold(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
            releaseNextFrame.Remove(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>The key goes down this frame and up the next.</summary>
        public static void Press(KeyCode key)
        {
            Hold(key);
            releaseNextFrame.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in releaseNextFrame) Release(k);
            releaseNextFrame.Clear();
            lastMouse = mousePosition;
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseNextFrame.Clear();
            pointerOverUI = false;
            mousePosition = lastMouse = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
            mouseScrollDelta = Vector2.zero;
        }

        static KeyCode Parse(string name)
        {
            name = name.Replace(" ", "");
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            // Key names are parsed as KeyCode member names with spaces removed. So a Unity key
            // name such as "up" throws here, while "left shift" or "mouse 0" work.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static KeyCode[] Button(string name)
        {
            if (!buttons.TryGetValue(name, out KeyCode[] keys)) throw new ArgumentException("Input Button " + name + " is not setup.");
            return keys;
        }

        public static bool GetButton(string name) { return Array.Exists(Button(name), GetKey); }
        public static bool GetButtonDown(string name) { return Array.Exists(Button(name), GetKeyDown); }
        public static bool GetButtonUp(string name) { return Array.Exists(Button(name), GetKeyUp); }

        public static float GetAxis(string name)
        {
            switch (name)
            {
                // Axes jump straight to -1, 0 or 1, with none of the sensitivity or gravity
                // smoothing of Unity's GetAxis, so GetAxisRaw gives the same values.
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                case "Mouse X": return (mousePosition.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mousePosition.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                // Any other name is read as a button, so an unknown name throws the button error
                // rather than Unity's axis error.
                default: return GetButton(name) ? 1f : 0f;
            }
        }

        public static float GetAxisRaw(string name) { return GetAxis(name); }
    }

    /// <summary>
    /// Holds only a subset of Unity's KeyCode members.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
