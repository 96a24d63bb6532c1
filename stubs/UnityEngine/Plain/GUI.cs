// Stand-in for the Unity engine: the immediate-mode GUI. Plain: nothing is drawn or clicked.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class GUIUtility
    {
        internal static string systemCopyBuffer { get; set; } = "";
    }
}
