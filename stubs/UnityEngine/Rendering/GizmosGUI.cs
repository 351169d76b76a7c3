// Stand-in for the Unity engine (UnityEngine): Gizmos, GUI, GUIStyle, GUIStyleState, GUIContent, FontStyle — state only, nothing is drawn.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    // Draw calls show nothing; each is only counted, with the colour/matrix state kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int drawCallCount { get; private set; }
        static void Draw() => drawCallCount++;
        public static void DrawLine(Vector3 from, Vector3 to) => Draw();
        public static void DrawRay(Vector3 from, Vector3 direction) => Draw();
        public static void DrawSphere(Vector3 center, float radius) => Draw();
        public static void DrawWireSphere(Vector3 center, float radius) => Draw();
        public static void DrawCube(Vector3 center, Vector3 size) => Draw();
        public static void DrawWireCube(Vector3 center, Vector3 size) => Draw();
    }

    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used = 12 }
    public class Event
    {
        public EventType type;
        public void Use() => type = EventType.Used;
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

    // OnGUI is never called by the loop; the immediate-mode calls keep the last content they were given.
    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static string lastText { get; private set; }
        public static void Label(Rect position, string text) => lastText = text;
        public static void Label(Rect position, string text, GUIStyle style) => lastText = text;
        public static void Box(Rect position, string text, GUIStyle style) => lastText = text;
    }
}
