/*
 * Forwards UI drag callbacks to a receiver only while draggable mode is on. Enabling turns on
 * raycast blocking on the canvas group and raycast targeting on the image so the event system can
 * hit the rake; disabling turns both off so pointers pass through. Events are dropped when no
 * receiver is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMRakeViewDragListener : MonoBehaviour, 
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Image _raycastImage;

        private bool _isDraggableModeEnabled;

        private Contents.Widgets.AreaMultiplication.IAMDragReceiver _dragReceiver;

        public void SetDragReceiver(Contents.Widgets.AreaMultiplication.IAMDragReceiver dragReceiver)
        {
            _dragReceiver = dragReceiver;
        }

        public void EnableDraggableMode()
        {
            _isDraggableModeEnabled = true;

            if (_canvasGroup.blocksRaycasts == false)
            {
                _canvasGroup.blocksRaycasts = true;
            }

            if (_raycastImage.raycastTarget == false)
            {
                _raycastImage.raycastTarget = true;
            }
        }

        /// <summary>
        /// Clearing the flag also drops the remaining callbacks of a drag that was already in
        /// progress.
        /// </summary>
        public void DisableDraggableMode()
        {
            _isDraggableModeEnabled = false;

            if (_raycastImage.raycastTarget == true)
            {
                _raycastImage.raycastTarget = false;
            }

            if (_canvasGroup.blocksRaycasts == true)
            {
                _canvasGroup.blocksRaycasts = false;
            }
        }

        /// <summary>
        /// The flag check means a drag started while the mode is off is never forwarded, even if
        /// raycasts still reach this object.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_isDraggableModeEnabled == true)
            {
                _dragReceiver?.OnBeginDrag(eventData);
            }
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            if (_isDraggableModeEnabled == true)
            {
                _dragReceiver?.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_isDraggableModeEnabled == true)
            {
                _dragReceiver?.OnEndDrag(eventData);
            }
        }
    }
}
