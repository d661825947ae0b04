// Stand-in for the Unity engine: Input (mouse, keys and touches are set by tests through the stand-in setters; edges last one frame;
// the "Mouse X" axis is the mouse's sideways move in the last frame times 0.1, as the engine's default axis; other axes read 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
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
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];
        private static float s_LastMouseX;

        public static Vector3 mousePosition { get; private set; }

        // Mouse buttons are KeyCode.Mouse0.. as in Unity, so GetKey(KeyCode.Mouse0) follows button 0.
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];

        public static float GetAxis(string axisName) => axisName == "Mouse X" ? (mousePosition.x - s_LastMouseX) * 0.1f : 0f;

        // ---- stand-in only: input for the next frame ----
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>The fingers on the screen from the next frame on, until set again.</summary>
        public static void SetTouches(params Touch[] touches) => s_Touches = touches;

        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

        /// <summary>Press or release; the down/up edge is seen until the end of the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            else if (!down && s_Held.Remove(key)) s_Up.Add(key);
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_LastMouseX = mousePosition.x;
        }

        internal static void Reset()
        {
            s_Held.Clear();
            mousePosition = default;
            EndFrame();
            s_Touches = new Touch[0];
        }
    }
}
