// Plain stand-in for Unity's GUILayout (immediate-mode GUI called from OnGUI).
// Nothing is drawn; each call is written to Drawn so a host can show or check what OnGUI drew.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        // Stand-in only: what the current OnGUI pass drew, e.g. "Label: text", "Button: text".
        public static readonly List<string> Drawn = new List<string>();

        private static readonly List<string> pendingClicks = new List<string>();

        // Stand-in only: the host calls this before each OnGUI pass; it clears Drawn.
        public static void BeginFrame()
        {
            Drawn.Clear();
        }

        // Stand-in only: the next Button(label) call returns true, once.
        public static void Click(string label)
        {
            pendingClicks.Add(label);
        }

        public static void Label(string text)
        {
            Drawn.Add("Label: " + text);
        }

        public static bool Button(string text)
        {
            Drawn.Add("Button: " + text);
            return pendingClicks.Remove(text);
        }

        public static void BeginHorizontal()
        {
            Drawn.Add("BeginHorizontal");
        }

        public static void EndHorizontal()
        {
            Drawn.Add("EndHorizontal");
        }
    }
}
