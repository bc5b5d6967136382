/*
 * Option button that shows or hides the grid's numbers through the layout controller. It registers
 * its button with the button manager, and clicks count only while no grid is loaded.
 */
using Core.ManipulativeZone;
using Contents.Widgets.NumericGrid;
using UnityEngine;
using UnityEngine.UI;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.NumericGrid.Options
{
    public class ToggleTextOption : BaseOption
    {
        NumericGridWidgetController _widgetController;
      
        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                // Registered before the base link so this button is included when the manager
                // locks or unlocks them all.
                NumericGridButtonManager.Instance._gridTextToggleButton = _button;
            }
            base.LinkToWidget(widget);
        }
        public override void OnClick()
        {
            if (NumericGridLayoutController.Instance != null && NumericGridLayoutController.Instance.CurrentGridLoaded == NumericGridLayoutController.NumericGridLoaded.None)
            {
                NumericGridLayoutController.Instance.ToggleTextHideShow();
            }
        }
      
    }
}
