/*
 * Option button that, when it is linked to the vertical operations controller, calls its
 * ZoomAction on click; linked to any other widget, its clicks do nothing.
 */
using OperacionsVerticals;
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace OperacionsVerticals.Options
{
    public class ZoomOption : BaseOption
    {
        private OperacionsVeticalsGlobal_Controller _controller;

        public override void LinkToWidget(IWidget widget)
        {
            _controller = widget as OperacionsVeticalsGlobal_Controller;
        }

        public override void OnClick()
        {
            if (_controller != null)
            {
                _controller.ZoomAction();
            }
        }
    }
}
