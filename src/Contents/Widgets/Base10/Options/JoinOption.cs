/*
 * Option button for the Base10 gadget: linking hands its button to the gadget as JoinButton, and a
 * click asks the gadget to join reglets; when the linked widget is no Base10Gadget, both steps do
 * nothing.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace Contents.Widgets.Base10.Options
{
    
    public class JoinOption : BaseOption
    {
        private Base10Gadget _widgetController;
        
        
        public override void LinkToWidget(IWidget widget)
        {
            _widgetController = Widget as Base10Gadget;
            if (_widgetController != null)
            {
                _widgetController.JoinButton = _button;
            }
            
            base.LinkToWidget(widget);
        }

        public override void OnClick()
        {
            if (_widgetController != null)
            {
                _widgetController.JoinReglets();
            }
        }
    }
}
