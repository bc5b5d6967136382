/*
 * Menu option of the area multiplication widget that, on click, asks the widget's menu controller
 * to modify the operation.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;


namespace Contents.Widgets.AreaMultiplication
{
    public class NewOperationOption : BaseOption
    {
        private AMController _amController;
        
        /// <summary>
        /// The cast yields null for any widget that is not an AMController, and OnClick then does
        /// nothing.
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
                _amController.WidgetMenuController.OnClickModifyOperation();
            }
        }
    }
}
