/*
 * Drag tool that, when a drag ends, adds a division operation under the controller's divisions
 * origin if fewer than _maxOperations exist, makes its draggable removable by the trash, then runs
 * the base drag-end handling.
 */
using OperacionsVerticals;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace OperacionsVerticals.Tools
{
    public class DivisionTool : BaseTool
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
                _parent               = _controller.DivisionsOriginPosition;
            }
        }

        public override void OnEndDrag(GameObject draggedGameObject)
        {
            if (_parent.childCount < _maxOperations)
            {
                // With the default limit 1, a second drag adds nothing while the first division
                // remains.
                OperacionsVeticalsGlobal_Controller.Instance.NewDivisionOperation(_parent).DraggableGameObject.EnableDragTrash = true;
            }

            base.OnEndDrag(draggedGameObject);
        }
    }
}
