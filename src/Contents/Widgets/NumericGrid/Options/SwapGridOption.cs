/*
 * Option button that swaps grids on the layout controller and steps its icon through a set of
 * sprites in a loop. The counter only advances on clicks that reach the layout controller.
 */
using Core.ManipulativeZone;
using Contents.Widgets.NumericGrid;
using UnityEngine;
using UnityEngine.UI;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.NumericGrid.Options
{
    public class SwapGridOption : BaseOption
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Sprite[] _gridSprites;
        NumericGridWidgetController _widgetController;
        /// <summary>
        /// Index of the sprite shown now; it starts at 0, so the first click shows sprite 1.
        /// </summary>
        private int _count = 0;

        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                NumericGridButtonManager.Instance._swapGridButton = _button;
            }
            base.LinkToWidget(widget);
        }
        public override void OnClick()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                // The icon changes before the swap, and only when the controller exists.
                UpdateIcon();
                NumericGridLayoutController.Instance.SwapGrids();
            }
        }
        void UpdateIcon()
        {
            // Wraps with the remainder, so with three sprites the index runs 1, 2, 0, 1 and so on.
            _count = (_count + 1) % _gridSprites.Length;
            _icon.sprite = _gridSprites[_count];
        }
    }
}
