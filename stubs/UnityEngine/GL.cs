// Stand-in for Unity's low-level graphics calls (UnityEngine.GL): nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
