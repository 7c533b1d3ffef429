// Part of the stand-in for the Unity engine: keyboard, input buttons and touches.
// Nothing is read from a device: EngineHost presses keys and buttons for one frame through
// SetDown / SetButtonDown at the frame's start and ClearFrame at its end. There are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();

        /// <summary>The key counts as pressed during this frame.</summary>
        public static void SetDown(KeyCode key) { keysDown.Add(key); }

        /// <summary>The input button counts as pressed during this frame.</summary>
        public static void SetButtonDown(string buttonName) { buttonsDown.Add(buttonName); }

        /// <summary>Forgets this frame's presses.</summary>
        public static void ClearFrame() { keysDown.Clear(); buttonsDown.Clear(); }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition => Vector3.zero;
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0,
        Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278,
        Menu = 319
    }
}
