/*
 * Toggle option that passes each change to the menu controller's handler for the hidden result
 * panel.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.AreaMultiplication
{
    public class ResultPanelHiddenOption : BaseToggleOption
    {
        private AMController _amController;
        
        /// <summary>
        /// For any widget that is not an AMController the reference stays null, and toggles are
        /// ignored.
        /// </summary>
        public override void LinkToWidget(Core.ManipulativeZone.IWidget widget)
        {
            base.LinkToWidget(widget);
            _amController = widget as AMController;
        }
        
        public override void OnClickToggle(bool isOn)
        {
            if (_amController != null)
            {
                _amController.WidgetMenuController.OnClickResultPanelHiddenOption();
            }
        }
    }
}
