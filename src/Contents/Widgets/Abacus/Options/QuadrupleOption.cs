/*
 * Toggle option that switches a linked abacus widget to the four-rod layout on each click,
 * ignoring isOn. Like the dual option, it resets every rod, and it does nothing when the linked
 * widget is not an AbacusWidgetController.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone;
using UnityEngine;

namespace Contents.Widgets.Abacus.Options
{
    public class QuadrupleOption : BaseToggleOption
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
                _widgetController.ChangeAbacusComposition((int)AbacusWidgetController.AbacusComposition.quadruple);
            }
        }
    }
}
