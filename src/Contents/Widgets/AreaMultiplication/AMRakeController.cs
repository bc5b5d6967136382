/*
 * Lets the user drag a rake view across the grid, moving it with the pointer and passing hover
 * changes to the grid elements under the rake's anchor. The view calls the drag methods through
 * the receiver set in the constructor. The drag starts on the element under the anchor, moves only
 * onto selectable or selected elements, and ends on the last element that ended up selected. At
 * the end of a drag the rake returns to its reset position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMRakeController : IAMDragReceiver
    {
        private AMRakeView _rakeView;
        private AMGridElement _currentlyHoveringElement;
        private AMGridGenerator _generator;
        private Camera _myCamera;

        private bool _isDragging = false;
        private Vector3 _currentOffsetVector;

        public AMGridElement CurrentlyHoveringElement
        {
            get { return _currentlyHoveringElement; }
            set
            {
                // Null assignments are ignored, so the last non-null element stays hovered even
                // when the rake moves off the grid.
                if (value != null)
                {
                    _currentlyHoveringElement = value;
                }
            }
        }

        public AMRakeController(AMRakeView rakeView, AMGridElement element,
            AMGridGenerator generator)
        {
            _rakeView = rakeView;
            CurrentlyHoveringElement = element;
            _generator = generator;
            _myCamera = Camera.main;

            _rakeView.SetDragReceiver(this);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;

            // The camera's distance from z = 0 is used as depth when converting the pointer to
            // world space.
            Vector3 clickPositionInWorld = _myCamera.ScreenToWorldPoint(new Vector3(eventData.position.x,
                eventData.position.y, Mathf.Abs(_myCamera.transform.position.z)));
            // Keeps the gap between the grab point and the rake anchor so the rake does not jump
            // to the pointer.
            _currentOffsetVector = _rakeView.RakeAnchor.position - clickPositionInWorld;

            CurrentlyHoveringElement = _generator.GetElementAtWorldPosition(_rakeView.RakeAnchor.position);

            CurrentlyHoveringElement?.OnBeginDrag();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 clickPositionInWorld = _myCamera.ScreenToWorldPoint(new Vector3(eventData.position.x,
                eventData.position.y, Mathf.Abs(_myCamera.transform.position.z)));
            _rakeView.RakeAnchor.position = clickPositionInWorld + _currentOffsetVector;

            var hoveredElement = _generator.GetElementAtWorldPosition(_rakeView.RakeAnchor.position);
            if (CurrentlyHoveringElement != null && hoveredElement != null &&
                CurrentlyHoveringElement != hoveredElement)
            {
                // Elements in other states are passed over without exit or enter calls.
                if (hoveredElement.CurrentState == AMGridElement.StateType.Selectable ||
                    hoveredElement.CurrentState == AMGridElement.StateType.Selected)
                {
                    CurrentlyHoveringElement.OnPointerExit();
                    hoveredElement.OnPointerEnter();

                    // The hovered reference only moves on if the entered element ends up Selected
                    // after OnPointerEnter.
                    if (hoveredElement.CurrentState == AMGridElement.StateType.Selected)
                    {
                        CurrentlyHoveringElement = hoveredElement;
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_isDragging)
            {
                _rakeView.ResetPosition();
                _isDragging = false;
            }

            // Sent to the last non-null hovered element, even when no drag was started.
            CurrentlyHoveringElement?.OnEndDrag();
        }

        public void Show()
        {
            _rakeView.Show();
            _rakeView.EnableDraggableMode();
        }

        public void Hide()
        {
            // Does nothing during a drag, so the rake is not hidden from under the pointer.
            if (!_isDragging && _rakeView != null)
            {
                _rakeView.Hide();
                _rakeView.DisableDraggableMode();
            }
        }

        public void ResetPosition()
        {
            _rakeView.ResetPosition();
        }
    }
}
