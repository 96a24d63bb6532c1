// Stand-in for the Unity engine: Input, Touch, TouchPhase and KeyCode. Plain: nothing is pressed or
// touched unless the host or a test sets it with SetKey/SetMouseButton/SetTouches/SetAxis/mousePosition.
// A key set down counts as "down this frame" in the first frame that asks.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        class Edge { public bool down; public int downFrame = -1, upFrame = int.MinValue; }

        static readonly Dictionary<KeyCode, Edge> s_Keys = new Dictionary<KeyCode, Edge>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return s_Touches.Length; } }

        public static void SetKey(KeyCode key, bool down)
        {
            Edge e;
            if (!s_Keys.TryGetValue(key, out e)) s_Keys[key] = e = new Edge();
            if (e.down == down) return;
            e.down = down;
            if (down) e.downFrame = -1; else e.upFrame = -1;
        }
        public static void ResetInputAxes() { s_Axes.Clear(); s_Keys.Clear(); s_Touches = new Touch[0]; }

        static bool FirstFrame(ref int frame)
        {
            if (frame == -1) frame = Time.frameCount;
            return frame == Time.frameCount;
        }

        public static bool GetKey(KeyCode key) { Edge e; return s_Keys.TryGetValue(key, out e) && e.down; }
        public static bool GetKeyDown(KeyCode key) { Edge e; return s_Keys.TryGetValue(key, out e) && e.down && FirstFrame(ref e.downFrame); }
        public static bool GetKeyUp(KeyCode key) { Edge e; return s_Keys.TryGetValue(key, out e) && !e.down && FirstFrame(ref e.upFrame); }
        /// <summary>
        /// No smoothing is applied, unlike Unity, which eases keyboard and joystick axes towards
        /// their raw value.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis not set
        /// up in the input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) { float v; return axisName != null && s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        /// <summary>
        /// Always empty, unlike Unity, which lists the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames() { return new string[0]; }
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }
}
