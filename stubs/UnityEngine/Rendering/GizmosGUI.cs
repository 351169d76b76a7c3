// Stand-in for the Unity engine (UnityEngine): Gizmos, GUI, GUIStyle, GUIStyleState, GUIContent, FontStyle — nothing is drawn.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    // Gizmos are drawn in the Unity editor's views only; a player, as this is, draws none.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Event
    {
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIContent
    {
        public GUIContent() { }
        public string text { get; set; } = "";
    }

    // OnGUI is never called by the loop and there is no screen: the immediate-mode calls show nothing.
    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
    }
}
