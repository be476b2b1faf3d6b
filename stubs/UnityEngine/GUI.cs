// Stand-in for the engine's immediate-mode GUI, quality settings and gizmos: nothing is drawn; a button reports the click
// the player typed (Engine.ClickGui) during the next OnGUI pass.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class GUILayout
    {
        internal static string Clicked;

        /// <summary>True for the button whose text the player clicked, once.</summary>
        public static bool Button(string text, GUIStyle style)
        {
            if (Clicked == null || !text.Contains(Clicked))
                return false;
            Clicked = null;
            return true;
        }

        /// <summary>The labels drawn in the last OnGUI pass, for the player's screen.</summary>
        internal static readonly System.Collections.Generic.List<string> Drawn = new System.Collections.Generic.List<string>();

        public static void Label(string text, GUIStyle style) => Drawn.Add(text);
    }

    public static class QualitySettings
    {
        static int _level;

        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = index;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
