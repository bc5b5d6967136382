// Stands in for UnityEngine.Cursor: the mouse pointer's visibility, kept as state (nothing is drawn).
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
