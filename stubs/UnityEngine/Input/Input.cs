// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase (Unity engine is not available here).
//
// Host-facing API (input is fed by the host between frames, read by the game during the frame):
//   Input.SetKey(KeyCode key, bool held)      hold/release a key; GetKeyDown is true for the first frame
//                                              it is held.
//   Input.PressKey(KeyCode key)               GetKeyDown and GetKey true for the next frame only
//                                              (the key is released again after that frame).
//   Input.SetMouse(int button, bool held)     same edges for mouse buttons 0 (left), 1 (right), 2 (middle).
//   Input.SetMousePosition(Vector3 pixels)    mousePosition in screen pixels, (0,0) bottom-left.
//   Input.SetTouches(params Touch[] touches)  the touches of the coming frame. After each frame Began and
//                                              Moved touches turn Stationary (deltaPosition zero) and
//                                              Ended/Canceled touches are dropped.
// GetAxisRaw("Horizontal") is Right/D minus Left/A; GetAxisRaw("Vertical") is Up/W minus Down/S.
// The engine calls Input.EndFrame() at the end of each frame and Input.Reset() from EngineHost.Reset().
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), releaseAfterFrame = new HashSet<KeyCode>();
        private static Touch[] touchArray = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])touchArray.Clone();
        public static int touchCount => touchArray.Length;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => down.Contains(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => up.Contains(MouseKey(button));

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        private static float Axis(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2) =>
            (GetKey(pos1) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg1) || GetKey(neg2) ? 1f : 0f);

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 2) throw new ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }

        // ---- host side ----
        public static void SetKey(KeyCode key, bool isHeld)
        {
            releaseAfterFrame.Remove(key);
            if (isHeld && held.Add(key)) down.Add(key);
            else if (!isHeld && held.Remove(key)) up.Add(key);
        }

        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            releaseAfterFrame.Add(key);
        }

        public static void SetMouse(int button, bool isHeld) => SetKey(MouseKey(button), isHeld);
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetTouches(params Touch[] touches) { touchArray = (Touch[])(touches ?? new Touch[0]).Clone(); }

        // ---- engine side ----
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var key in releaseAfterFrame) if (held.Remove(key)) up.Add(key);
            releaseAfterFrame.Clear();
            var next = new List<Touch>();
            foreach (var t in touchArray)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                next.Add(s);
            }
            touchArray = next.ToArray();
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear();
            touchArray = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
