/*
 * Indexes the inspector-assigned arrows by direction. It then shows only the arrows that lead from
 * a given cube side to its neighbours, each tinted with that neighbour's view colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class ArrowsController : MonoBehaviour
    {
        [SerializeField] private Arrow[] _arrowsContainer;

        public Dictionary<Directions, Arrow> Arrows { get; private set; }

        private void InitDictionary()
        {
            Arrows = new Dictionary<Directions, Arrow>();

            foreach (Arrow arrow in _arrowsContainer)
            {
                // Two arrows with the same Direction make Add throw. Init must run before
                // DisableArrows or SetArrows, because Arrows is null until then.
                Arrows.Add(arrow.Direction, arrow);
            }
        }

        public void Init()
        {
            InitDictionary();
        }

        public void DisableArrows()
        {
            foreach (var p in Arrows)
            {
                p.Value.gameObject.SetActive( false );
            }
        }

        internal void SetArrows(MinimapCubeSide side)
        {
            DisableArrows();

            Color32 color;

            foreach (MinimapCubeSide.RelatedView view in side.RelatedViews)
            {
                color = W8Utils.ColoursByView[ view.Side.View ];

                // A related view whose Direction has no arrow throws KeyNotFoundException here.
                Arrows[view.Direction].SetArrow(color, view.Side);

                Arrows[view.Direction].gameObject.SetActive( true );
            }
        }
    }
}
