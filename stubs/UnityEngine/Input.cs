// Stand-in for UnityEngine.Input: keys, mouse buttons and pointer as the player sets them (axes at rest, no touches).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static HashSet<KeyCode> _now = new HashSet<KeyCode>();
        static HashSet<KeyCode> _before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => 0;

        public static bool GetKey(KeyCode key) => _now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _now.Contains(key) && !_before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_now.Contains(key) && _before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Every axis reads 0, even a name the input settings lack, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static Touch GetTouch(int index) => throw new System.ArgumentException("No touch " + index);

        internal static void Set(KeyCode key, bool held)
        {
            if (held)
                _held.Add(key);
            else
                _held.Remove(key);
        }

        internal static void BeginFrame()
        {
            _before = _now;
            _now = new HashSet<KeyCode>(_held);
        }

        internal static void Reset()
        {
            _held.Clear();
            _now.Clear();
            _before.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
