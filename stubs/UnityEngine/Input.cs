// Stand-in for UnityEngine.Input (with KeyCode, Touch, TouchPhase, Gyroscope): every value is set by the host
// (SetKey, SetAxis, SetButton, SetMouseButton, mousePosition, SetTouches); key, button and mouse edges are taken
// against the previous frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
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
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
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
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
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
        F13 = 294,
        F14 = 295,
        F15 = 296,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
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
        Mouse6 = 329
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }

        public Quaternion attitude
        {
            // This is always the identity rotation in this stub, while Unity reports the device's
            // measured orientation; enabled and updateInterval have no effect on it.
            get { return Quaternion.identity; }
        }
    }

    public static class Input
    {
        private static HashSet<KeyCode> keysSet = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        private static HashSet<string> buttonsSet = new HashSet<string>();
        private static HashSet<string> buttons = new HashSet<string>();
        private static HashSet<string> buttonsBefore = new HashSet<string>();
        private static HashSet<int> mouseSet = new HashSet<int>();
        private static HashSet<int> mouse = new HashSet<int>();
        private static HashSet<int> mouseBefore = new HashSet<int>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Touch[] touchList = new Touch[0];
        private static Gyroscope gyroscope = new Gyroscope();

        // ---- host setters ----

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                keysSet.Add(key);
            else
                keysSet.Remove(key);
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButton(string name, bool down)
        {
            if (down)
                buttonsSet.Add(name);
            else
                buttonsSet.Remove(name);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down)
                mouseSet.Add(button);
            else
                mouseSet.Remove(button);
        }

        public static Vector3 mousePosition { get; set; }

        public static void SetTouches(Touch[] touches)
        {
            touchList = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        // the state the host set becomes this frame's; the old one is kept for the edges
        internal static void NextFrame()
        {
            keysBefore = keys;
            keys = new HashSet<KeyCode>(keysSet);
            buttonsBefore = buttons;
            buttons = new HashSet<string>(buttonsSet);
            mouseBefore = mouse;
            mouse = new HashSet<int>(mouseSet);
        }

        internal static void Clear()
        {
            keysSet.Clear();
            keys.Clear();
            keysBefore.Clear();
            buttonsSet.Clear();
            buttons.Clear();
            buttonsBefore.Clear();
            mouseSet.Clear();
            mouse.Clear();
            mouseBefore.Clear();
            axes.Clear();
            touchList = new Touch[0];
            mousePosition = new Vector3(0f, 0f, 0f);
        }

        // ---- what the scripts read ----

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !keys.Contains(key) && keysBefore.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis the host never set reads 0 here, while Unity throws an ArgumentException for
            // an axis that is not set up in the Input Manager.
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            // A button name the host never set reads false here, while Unity throws for a button
            // that is not defined in the Input Manager.
            return buttons.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !buttons.Contains(buttonName) && buttonsBefore.Contains(buttonName);
        }

        public static bool GetMouseButton(int button)
        {
            return mouse.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouse.Contains(button) && !mouseBefore.Contains(button);
        }

        public static int touchCount
        {
            get { return touchList.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])touchList.Clone(); }
        }

        public static Gyroscope gyro
        {
            get { return gyroscope; }
        }
    }
}
