/*
 * One face of the minimap cube: its view, plus the neighbouring faces reachable from it, each tied
 * to the arrow direction that leads there.
 */
using UnityEngine;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class MinimapCubeSide : MonoBehaviour
    {
        [System.Serializable]
        public struct RelatedView
        {
            public MinimapCubeSide Side;
            public Directions Direction;
        }

        [SerializeField] private ModelViews _view;
        [SerializeField] private RelatedView[] _relatedViews;

        public ModelViews View => _view;
        public RelatedView[] RelatedViews => _relatedViews;
    }
}
