/*
 * Option button that clears the grid. On linking it hands its button to the button manager's
 * colour-toggle slot, and a click asks the layout controller for a soft reset.
 */
using UnityEngine;
using UnityEngine.UI;
using Contents.Widgets.NumericGrid;
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.NumericGrid.Options
{
    public class ClearGridOption : BaseOption
    {
        NumericGridWidgetController _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                // Registered before the base link runs, so the manager can lock or unlock this
                // button along with the others.
                NumericGridButtonManager.Instance._colorToggleButton = _button;
            }
            base.LinkToWidget(widget);
        }
        public override void OnClick()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.SoftReset();
            }
        }
    }
}
