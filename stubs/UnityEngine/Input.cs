// Stand-in for UnityEngine.Input (Unity engine): no device; the tests may set the pointer and keys.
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
        public int tapCount { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Plus = 43, Comma = 44, Minus = 45, Period = 46, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, Mouse0 = 323, Mouse1, Mouse2 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtonsHeld = new HashSet<int>();
        public static readonly HashSet<int> MouseButtonsReleased = new HashSet<int>();
        /// <summary>Device acceleration in g; a test may set it (no sensor).</summary>
        public static Vector3 acceleration { get; set; }
        public static readonly List<Touch> Touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => false;
        public static bool anyKey => KeysHeld.Count > 0 || MouseButtonsHeld.Count > 0;
        public static bool anyKeyDown => anyKey;
        public static string inputString { get; set; } = "";
        public static int touchCount => Touches.Count;
        public static Touch[] touches => Touches.ToArray();
        public static Touch GetTouch(int index) => Touches[index];
        public static bool GetMouseButton(int button) => MouseButtonsHeld.Contains(button);
        /// <summary>
        /// True while the button is held, where Unity gives true only in the frame the button goes
        /// down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => MouseButtonsHeld.Contains(button);
        public static bool GetMouseButtonUp(int button) => MouseButtonsReleased.Contains(button);
        public static bool GetKey(KeyCode key) => KeysHeld.Contains(key);
        /// <summary>
        /// True while the key is held, where Unity gives true only in the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => KeysHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyDown(string key) => false;
        public static bool GetKey(string key) => false;
        /// <summary>
        /// Always 0, where Unity reads the named axis from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButton(string buttonName) => false;
    }
}
