// Stand-in for UILineRenderer of the Unity UI Extensions: a UI graphic that keeps the points of
// a polyline (nothing is drawn).
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points = new Vector2[0];
        [SerializeField] private float lineThickness = 2f;

        public Vector2[] Points { get => m_points; set => m_points = value; }
        public float LineThickness { get => lineThickness; set => lineThickness = value; }
    }
}
