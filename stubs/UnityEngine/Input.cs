// Stand-in for the Unity engine (UnityEngine): keyboard/mouse/axis input read from the state the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton2 = 332,
        JoystickButton3 = 333,
        JoystickButton4 = 334,
        JoystickButton5 = 335,
        JoystickButton6 = 336,
        JoystickButton7 = 337,
        JoystickButton8 = 338,
        JoystickButton9 = 339,
        JoystickButton10 = 340,
        JoystickButton11 = 341,
        JoystickButton12 = 342,
        JoystickButton13 = 343,
        JoystickButton14 = 344,
        JoystickButton15 = 345,
        JoystickButton16 = 346,
        JoystickButton17 = 347,
        JoystickButton18 = 348,
        JoystickButton19 = 349
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Prev = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_PendingAxes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void SetPending(KeyCode key, bool down)
        {
            if (down) s_Pending.Add(key);
            else s_Pending.Remove(key);
        }

        internal static void SetPendingAxis(string axisName, float value) { s_PendingAxes[axisName] = value; }

        // Called at the start of each frame: the keys set since become the current state, edges last this frame.
        internal static void NextFrame()
        {
            s_Prev.Clear();
            s_Prev.UnionWith(s_Down);
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Axes.Clear();
            foreach (KeyValuePair<string, float> p in s_PendingAxes) s_Axes[p.Key] = p.Value;
        }

        internal static void ResetState()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_Prev.Clear();
            s_PendingAxes.Clear();
            s_Axes.Clear();
        }

        public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key) && !s_Prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Down.Contains(key) && s_Prev.Contains(key); }


        public static float GetAxis(string axisName)
        {
            float v;
            // An axis name that was never set gives 0 in this stub. Unity throws an
            // ArgumentException for an axis that is not set up in the input settings.
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// Gives the same value as GetAxis here. In Unity, GetAxis applies smoothing and GetAxisRaw
        /// returns the unsmoothed value.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Always zero in this stub. Unity reports the mouse's current position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
    }
}
