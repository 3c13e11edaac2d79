// Stand-in for Unity's Input. The host presses a key (Input.PressKey); GetKeyDown reads it as down
// during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        J = 106
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();

        static Input()
        {
            Engine.AddFrameHook(() =>
            {
                sDown.Clear();
                sDown.UnionWith(sPressed);
                sPressed.Clear();
            });
        }

        /// <summary>The host's key press, read by the next frame.</summary>
        public static void PressKey(KeyCode key) { sPressed.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
    }
}
