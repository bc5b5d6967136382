/*
 * Toggle option that, once linked to an abacus widget, flips the number panel on every click.
 * Because isOn is ignored, the panel follows the number of clicks rather than the toggle's value,
 * and nothing happens if the linked widget is of another type.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone;
using UnityEngine;

namespace Contents.Widgets.Abacus.Options
{
    public class ActivateNumbersOption: BaseToggleOption
    {
        private AbacusWidgetController _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);
            _widgetController = Widget as AbacusWidgetController;
        }
        public override void OnClickToggle(bool isOn)
        {
            if(_widgetController != null)
            {
                _widgetController.ActivateNumber();
            }
        }
    }
}
