// Part of the stand-in for the Unity engine: keyboard, input buttons and touches.
// Nothing is read from a device: EngineHost presses keys and buttons, and puts one finger on the screen, for one frame
// through SetDown / SetButtonDown / SetTouch at the frame's start and ClearFrame at its end.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static Touch[] fingers = new Touch[0];

        /// <summary>The key counts as pressed during this frame.</summary>
        public static void SetDown(KeyCode key) { keysDown.Add(key); }

        /// <summary>The input button counts as pressed during this frame.</summary>
        public static void SetButtonDown(string buttonName) { buttonsDown.Add(buttonName); }

        /// <summary>One finger moves by delta at that screen point during this frame.</summary>
        public static void SetTouch(Vector2 position, Vector2 delta)
        {
            fingers = new[] { new Touch { phase = TouchPhase.Moved, position = position, deltaPosition = delta } };
        }

        /// <summary>Forgets this frame's presses and touch.</summary>
        public static void ClearFrame() { keysDown.Clear(); buttonsDown.Clear(); fingers = new Touch[0]; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        public static int touchCount => fingers.Length;
        public static Touch[] touches => (Touch[])fingers.Clone();
        public static Touch GetTouch(int index) => fingers[index];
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
