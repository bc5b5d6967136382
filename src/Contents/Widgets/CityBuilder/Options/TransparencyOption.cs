/*
 * Toggle option that asks the widget's OptionsBar to switch the cubes' appearance on every toggle,
 * on or off; isOn is not passed on.
 */
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine.UI;

namespace Contents.Widgets.CityBuilder.Options
{
    public class TransparencyOption : BaseToggleOption
    {
        private Installer _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);

            _widgetController = widget as Installer;
        }

        public override void OnClickToggle( bool isOn)
        {
            _widgetController.OptionsBar.SwitchCubesAppearence();
        }
    }
}
