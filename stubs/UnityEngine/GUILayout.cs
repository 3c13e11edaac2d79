// Stand-in for Unity's immediate-mode GUI (GUILayout), which a behaviour draws in OnGUI. Nothing is
// drawn, so no button is ever pressed. Only the members the game calls are here.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginVertical() { }
        public static void EndVertical() { }

        /// <summary>True when the button was clicked this frame: never, as nothing is drawn.</summary>
        public static bool Button(string text) { return false; }
    }
}
