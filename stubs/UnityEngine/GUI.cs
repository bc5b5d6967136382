// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI): nothing is drawn; OnGUI is not sent by the frame loop.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color contentColor { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
    }
}
