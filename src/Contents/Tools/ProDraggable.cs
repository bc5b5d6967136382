/*
 * Turns EventSystem pointer callbacks into events and moves the object with the pointer in world
 * space, using Camera.main when there is one. The press stores the offset from the pointer to the
 * object, so a drag keeps the grab point instead of jumping. A drag can also start with no press:
 * ManualDrag sets the flags, and Update then follows the mouse until the left button is released.
 * Zoom during a drag saves the scale at the start and restores it when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static Definitions.General;

namespace Contents.Tools
{
    /// <summary>
    /// Drags its object with the pointer and reports presses, releases, clicks and double clicks.
    /// </summary>
    public class ProDraggable : MonoBehaviour, IDraggable, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        private const float DOUBLE_CLICK_TIME = 0.3f;

        [SerializeField] private bool _isDraggable = true;
        [SerializeField] private bool _isUsingOffset = true;

        private Vector3 _offset;
        /// <summary>
        /// -1 means no first click is waiting for a second one.
        /// </summary>
        private float _lastClickTime = -1f;
        private bool _isDragging;
        private bool _isManualDrag;

        public bool IsDraggable { get => _isDraggable; set => _isDraggable = value; }
        public bool IsUsingOffset { get => _isUsingOffset; set => _isUsingOffset = value; }
        public bool IsDragging => _isDragging;
        /// <summary>
        /// When set, the object grows while it is dragged and gets its size back when dropped.
        /// </summary>
        public bool HasZoomAnimation { get; set; }
        private const float DRAG_ZOOM = 1.2f;
        private Vector3 _scaleBeforeZoom;
        private bool _isZoomed;

        public event GameObjectDelegate OnDragStartEvent;
        public event GameObjectDelegate OnDragEvent;
        public event GameObjectDelegate OnDragEndEvent;
        public event GameObjectDelegate OnPointerDownEvent;
        public event GameObjectDelegate OnPointerUpEvent;
        public event GameObjectDelegate OnPointerDoubleClickEvent;
        public event VoidDelegate OnPointerClickEvent;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!enabled) return;
            // Taken at the press, before any drag begins, so OnDrag can keep the same distance
            // between pointer and object.
            _offset = transform.position - PointerWorldPosition(eventData);
            OnPointerDownEvent?.Invoke(gameObject);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!enabled) return;
            OnPointerUpEvent?.Invoke(gameObject);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that arrive while a drag is in progress are ignored.
            if (!enabled || _isDragging) return;
            OnPointerClickEvent?.Invoke();
            // Two clicks within DOUBLE_CLICK_TIME make a double click.
            if (_lastClickTime >= 0 && Time.unscaledTime - _lastClickTime <= DOUBLE_CLICK_TIME)
            {
                // Reset so that three quick clicks give one double click, not two.
                _lastClickTime = -1f;
                OnPointerDoubleClickEvent?.Invoke(gameObject);
            }
            else
            {
                _lastClickTime = Time.unscaledTime;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // When dragging is off, _isDragging stays false, so OnDrag and OnEndDrag do nothing
            // for this gesture.
            if (!enabled || !_isDraggable) return;
            _isDragging = true;
            if (HasZoomAnimation)
            {
                _scaleBeforeZoom = transform.localScale;
                transform.localScale = _scaleBeforeZoom * DRAG_ZOOM;
                _isZoomed = true;
            }
            OnDragStartEvent?.Invoke(gameObject);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!enabled || !_isDragging) return;
            Vector3 position = PointerWorldPosition(eventData) + (_isUsingOffset ? _offset : Vector3.zero);
            // Only x and y follow the pointer; the object keeps its own depth.
            position.z = transform.position.z;
            transform.position = position;
            OnDragEvent?.Invoke(gameObject);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // There is no enabled check, so a drag still ends and the scale is restored if the
            // component was disabled mid-drag.
            if (!_isDragging) return;
            _isDragging = false;
            _isManualDrag = false;
            if (_isZoomed)
            {
                transform.localScale = _scaleBeforeZoom;
                _isZoomed = false;
            }
            OnDragEndEvent?.Invoke(gameObject);
        }

        /// <summary>
        /// Starts a drag with no press on this object (for objects created under the pointer); it
        /// follows the mouse until the button is released.
        /// </summary>
        public void ManualDrag()
        {
            // A zero offset puts the object's centre on the pointer. No zoom is applied on this
            // path.
            _offset = Vector3.zero;
            _isDragging = true;
            _isManualDrag = true;
            OnDragStartEvent?.Invoke(gameObject);
        }

        private void Update()
        {
            if (!_isManualDrag) return;
            // Polled every frame because a drag with no press gets no EventSystem end-drag
            // callback. OnEndDrag does not read its argument, so null is passed.
            if (!Input.GetMouseButton(0))
            {
                OnEndDrag(null);
                return;
            }
            // Without a main camera, the screen pixel position is used as is.
            Vector3 position = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
            position.z = transform.position.z;
            transform.position = position;
            OnDragEvent?.Invoke(gameObject);
        }

        private Vector3 PointerWorldPosition(PointerEventData eventData)
        {
            Vector3 screenPosition = eventData.position;
            return Camera.main != null ? Camera.main.ScreenToWorldPoint(screenPosition) : screenPosition;
        }
    }
}
