/*
 * Drag tool that, when a drag ends, adds a new operation under the controller's origin transform
 * if fewer than _maxOperations are there, then runs the base drag-end handling.
 */
using OperacionsVerticals;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace OperacionsVerticals.Tools
{
    public class AdditionTool : BaseTool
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
                _parent = _controller.OriginPosition;
            }
        }

        public override void OnEndDrag(GameObject draggedGameObject)
        {
            // _parent is set only when LinkToWidget got the vertical operations controller;
            // otherwise it is null and this line throws.
            if (_parent.childCount < _maxOperations)
            {
                OperacionsVeticalsGlobal_Controller.Instance.NewOperation(_parent, null);
            }

            base.OnEndDrag(draggedGameObject);
        }
    }
}
