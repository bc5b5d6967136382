/*
 * Toolbar toggle that shows or hides the painter. A click flips the colour picker and sets the
 * painter root active to match the requested state. The option subscribes to SwitchedActiveness,
 * so every picker flip, including one from the close button, inverts the toggle's own state.
 */
using Contents.Widgets.RandomNumberGenerator;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone;
using Definitions;
using UnityEngine;

namespace Contents.Widgets.Painter.Options
{

    public class ShowPainterOption : BaseToggleOption
    {

        private PainterWidget _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);
            // widget must be a PainterWidget; otherwise the cast yields null and the subscription
            // on the next line throws.
            _widgetController = widget as PainterWidget;

            _widgetController.SwitchedActiveness += OnSwitchedActiveness;
        }

        private void OnDestroy()
        {
            _widgetController.SwitchedActiveness -= OnSwitchedActiveness;
        }

        private void OnSwitchedActiveness()
        {
            // SwitchColorPickerActive raises this event on every flip, so the toggle state tracks
            // the picker rather than being set directly by OnClickToggle.
            SetToggle(! _isToggleOn);
        }
        
        public override void OnClick()
        {
            if (!_isToggleOn)
            {
                OnClickToggle(true);
            }
            else
            {
                // If is alwaysOneEnabled don't allow to disable it
                if(ToggleGroup.AlwaysOneEnabled) return;    
                OnClickToggle(false);
            }
        }
        
        public override void OnClickToggle(bool isOn)
        {
            // isOn only drives the root object; the picker is flipped whatever the value.
            _widgetController.SwitchColorPickerActive();
            _widgetController.RootGameObject.SetActive(isOn);
        }
    }
}
