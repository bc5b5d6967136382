/*
 * Option that toggles the Base10 color mode: one click flips the colors of the unit tools, the
 * gadget's reglets and this button's sprite together.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using Contents.Widgets.Base10.Tools;
using UnityEngine;

namespace Contents.Widgets.Base10.Options
{
    
    public class SwitchColorModeOption : BaseOption
    {
        [SerializeField] private ButtonColorToggleSwitch _buttonColorToggleSwitch;
        
        private Base10Gadget _widgetController;
        
        
        public override void LinkToWidget(IWidget widget)
        {
            _widgetController = Widget as Base10Gadget;
            
            base.LinkToWidget(widget);
        }

        public override void OnClick()
        {
            if (_widgetController != null)
            {
                // Only UnitTool instances are switched; each click toggles, so two clicks restore
                // the original colors everywhere.
                foreach (var toolInstance in _toolController.ToolInstances)
                {
                    if (toolInstance is UnitTool unitTool && unitTool != null)
                    {
                        unitTool.SwitchColor();
                    }
                }

                _widgetController.SwitchColorModeReglets();
                _buttonColorToggleSwitch.SwitchSprite();
            }
        }
    }
}
