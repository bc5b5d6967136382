/*
 * Option button that toggles the grid rules menu. It registers its button with the button manager,
 * and it acts only while no grid is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Contents.Widgets.NumericGrid;
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.NumericGrid.Options
{
    public class RulesGridOption : BaseOption
    {
        NumericGridWidgetController _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                // Registered before the base link so the manager's lock and unlock reach this
                // button.
                NumericGridButtonManager.Instance._gridRuleButton = _button;
            }
            base.LinkToWidget(widget);
        }
        public override void OnClick()
        {
            if (NumericGridLayoutController.Instance != null && NumericGridLayoutController.Instance.CurrentGridLoaded == NumericGridLayoutController.NumericGridLoaded.None)
            {
                NumericGridLayoutController.Instance.ToggleGridRulesMenu();
            }
        }
    }
}
