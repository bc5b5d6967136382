/*
 * Toggle option that shows or hides the views sidebar through OptionsBar. It mirrors every sidebar
 * switch, from any source, in its own toggle state.
 */
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine;

namespace Contents.Widgets.CityBuilder.Options
{
    public class SideViewOption : BaseSwappedToggleOption
    {
        private Installer _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);

            _widgetController = widget as Installer;

            _widgetController.OptionsBar.OnSwitchSidebarView += SwitchToggle;
        }

        private void OnDestroy()
        {
            _widgetController.OptionsBar.OnSwitchSidebarView -= SwitchToggle;
        }

        private void SwitchToggle()
        {
            // The toggle state changes only here, after OptionsBar raises OnSwitchSidebarView, so
            // a click takes effect through that round trip.
            SetToggle( !_isToggleOn );
        }

        public override void OnClick()
        {
            if (!_isToggleOn)
            {
                OnClickToggle( true );
            }
            else
            {
                // When the group requires one enabled toggle, clicking an active toggle leaves it
                // on.
                if (ToggleGroup.AlwaysOneEnabled)
                {
                    return;
                }

                OnClickToggle( false );
            }
        }

        public override void OnClickToggle( bool isOn ) 
        {
            // isOn is ignored: every call switches the sidebar.
            _widgetController.OptionsBar.SwitchViewsSidebar();
        }
    }
}
