/*
 * Drag tool that, when a drag ends, adds a multiplication operation under the controller's
 * multiplications origin if fewer than _maxOperations are there, then runs the base drag-end
 * handling.
 */
using OperacionsVerticals;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace OperacionsVerticals.Tools
{
    public class RectangularMultiplicationTool : BaseTool
    {
        [SerializeField]
        private int _maxOperations = 1;

        private OperacionsVeticalsGlobal_Controller _controller;
        private Transform _parent;

        public override void LinkToWidget(IWidget widget)
        {
            _controller = widget as OperacionsVeticalsGlobal_Controller;

            if (_controller != null)
            {
                _parent = _controller.MultiplicationsOriginPosition;
            }
        }

        public override void OnEndDrag(GameObject draggedGameObject)
        {
            // _parent is null unless LinkToWidget received the vertical operations controller, and
            // then this line throws.
            if (_parent.childCount < _maxOperations)
            {
                OperacionsVeticalsGlobal_Controller.Instance.NewMultiplicationOperation(_parent);
            }

            base.OnEndDrag(draggedGameObject);
        }
    }
}
