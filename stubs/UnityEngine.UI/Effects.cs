// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and Outline (Unity UI): the effect settings
// are kept; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's BaseMeshEffect declares an abstract ModifyMesh(VertexHelper); this one declares
    /// none, so subclasses override nothing.
    /// </summary>
    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            set
            {
                const float max = 600f;
                m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -max, max), Mathf.Clamp(value.y, -max, max));
            }
        }
    }

    public class Outline : Shadow { }
}
