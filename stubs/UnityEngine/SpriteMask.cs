// Stand-in for Unity's SpriteMask component (Unity engine): keeps its sprite and sorting values; nothing is masked.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
