// Stand-in for Unity's Input. The host presses a key (Input.PressKey); GetKeyDown reads it as down
// during the next frame only. The host's touch (Input.Touch: a finger at a place, in a phase) is the
// one touch of the next frame only, and so is its mouse click (Input.PressMouse).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        J = 106
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> sNextTouches = new List<Touch>();
        static Touch[] sTouches = new Touch[0];
        static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();

        static Input()
        {
            Engine.AddFrameHook(() =>
            {
                sDown.Clear();
                sDown.UnionWith(sPressed);
                sPressed.Clear();
                sTouches = sNextTouches.ToArray();
                sMouseDown = sHasNextMouse;
                if (sHasNextMouse) mousePosition = sNextMouse;
                sHasNextMouse = false;
                sNextTouches.Clear();
            });
        }

        /// <summary>The host's key press, read by the next frame.</summary>
        public static void PressKey(KeyCode key) { sPressed.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }

        /// <summary>The host's left mouse click at the position, read by the next frame.</summary>
        public static void PressMouse(Vector3 position) { sNextMouse = position; sHasNextMouse = true; }

        static Vector3 sNextMouse;
        static bool sHasNextMouse, sMouseDown;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && sMouseDown; }

        /// <summary>The host's finger at the position in the phase, read by the next frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase) { sNextTouches.Add(new Touch { position = position, phase = phase }); }

        public static int touchCount { get { return sTouches.Length; } }
        public static Touch[] touches { get { return sTouches; } }
    }
}
