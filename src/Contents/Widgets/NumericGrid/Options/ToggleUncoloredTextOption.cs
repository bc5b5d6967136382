/*
 * Option button that shows or hides the uncoloured numbers of the grid. It registers its button
 * with the manager, and clicks act only while no grid is loaded.
 */
using Core.ManipulativeZone;
using Contents.Widgets.NumericGrid;
using UnityEngine;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.NumericGrid.Options
{
    public class ToggleUncoloredTextOption : BaseOption
    {
        NumericGridWidgetController _widgetController;
        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                // Registered before the base link so the manager can lock this button with the
                // others.
                NumericGridButtonManager.Instance._gridUncoloredTextToggleButton = _button;
            }
            base.LinkToWidget(widget);
        }
        public override void OnClick()
        {
            if (NumericGridLayoutController.Instance != null && NumericGridLayoutController.Instance.CurrentGridLoaded == NumericGridLayoutController.NumericGridLoaded.None)
            {
                NumericGridLayoutController.Instance.ToggleUncoloredTextHideShow();
            }
        }
    }
}
