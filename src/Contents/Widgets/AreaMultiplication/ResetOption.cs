/*
 * Menu option that passes a click to the reset handler of the widget's menu controller.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.AreaMultiplication
{
    public class ResetOption : BaseOption
    {
        private AMController _amController;
        
        /// <summary>
        /// For any widget that is not an AMController the reference stays null, and clicks are
        /// ignored.
        /// </summary>
        public override void LinkToWidget(Core.ManipulativeZone.IWidget widget)
        {
            base.LinkToWidget(widget);
            _amController = widget as AMController;
        }
        
        public override void OnClick()
        {
            if (_amController != null)
            {
                _amController.WidgetMenuController.OnClickResetButton();
            }
        }
    }
}
