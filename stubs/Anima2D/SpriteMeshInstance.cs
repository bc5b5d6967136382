// Stand-in for Anima2D (skinned 2D sprite meshes): SpriteMeshInstance keeps its sorting values; nothing is drawn.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
