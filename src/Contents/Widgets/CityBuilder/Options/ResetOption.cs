/*
 * Option button that asks the widget's OptionsBar to delete the cubes.
 */
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine.UI;

namespace Contents.Widgets.CityBuilder.Options
{
    public class ResetOption : BaseOption
    {
        private Installer _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);

            // as yields null when the widget is not an Installer, and OnClick then throws
            // NullReferenceException.
            _widgetController = widget as Installer;
        }


        public override void OnClick()
        {
            _widgetController.OptionsBar.DeleteCubes();
        }
    }
}
