/*
 * Makes a scene object draggable by pointer. A press scales it up by _selectedScale, a drag moves
 * it while keeping the grab offset and its own z, and a release scales it back over EFFECT_TIME in
 * a coroutine. Trigger enter and exit with the old bin component track whether it is over the bin.
 * Ending a drag there raises OnObjectToDelete and, when _isAutomaticDelete is set, destroys the
 * object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using static Definitions.General;

/// <summary>
/// Older drag component: follows the pointer, grows while held, shrinks back on release
/// (OnDraggAnimationEffectEndEvent when done) and can be dropped on a bin to be deleted.
/// </summary>
public class DraggableGameObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Shrink time in seconds; at 60 frames per second the release effect takes about 9 frames.
    /// </summary>
    private const float EFFECT_TIME = 0.15f;

    [SerializeField] private float _selectedScale = 1.1f;
    [SerializeField] private bool _isDragEnabled = true;
    [SerializeField] private bool _enableDragTrash;
    [SerializeField] private bool _isAutomaticDelete = true;

    private Vector3 _offset;
    /// <summary>
    /// Replaced in Awake by the scene scale. Every scale change is computed from this value, so a
    /// scale set from outside after Awake is undone on release.
    /// </summary>
    private Vector3 _originalScale = Vector3.one;
    private bool _isSelected;
    private bool _isDragging;
    private bool _isOverTrash;
    private Coroutine _effectCoroutine;

    public bool IsDragEnabled { get => _isDragEnabled; set => _isDragEnabled = value; }
    /// <summary>
    /// Both IsDragEnabled and IsDraggable read and write the same flag.
    /// </summary>
    public bool IsDraggable { get => _isDragEnabled; set => _isDragEnabled = value; }
    public bool IsDragging => _isDragging;
    public bool EnableDragTrash { get => _enableDragTrash; set => _enableDragTrash = value; }
    public bool IsAutomaticDelete { get => _isAutomaticDelete; set => _isAutomaticDelete = value; }

    public event GameObjectDelegate OnPointerDownEvent;
    public event GameObjectDelegate OnPointerUpEvent;
    public event GameObjectDelegate OnDragStartEvent;
    public event GameObjectDelegate OnDragEndEvent;
    public event GameObjectDelegate OnDraggAnimationEffectEndEvent;
    public event VoidDelegate OnEnterTrashZone;
    public event VoidDelegate OnObjectToDelete;

    private void Awake()
    {
        _originalScale = transform.localScale;
    }

    /// <summary>
    /// Selects the object as a press would, for objects created under a pointer already down.
    /// </summary>
    public void PrePointerDown()
    {
        if (!enabled || !_isDragEnabled) return;
        SelectDraggEffect();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled) return;
        // The offset keeps the grab point under the pointer. For example, with the object at (2,1)
        // and the pointer at (2.5,1), the offset is (-0.5,0); when the pointer moves to (3,1),
        // OnDrag places the object at (2.5,1).
        _offset = transform.position - PointerWorldPosition(eventData);
        if (_isDragEnabled) SelectDraggEffect();
        OnPointerDownEvent?.Invoke(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!enabled) return;
        // DeselectDraggEffect returns at once when nothing is selected, so a release with drag
        // disabled starts no effect and raises no end event.
        DeselectDraggEffect();
        OnPointerUpEvent?.Invoke(gameObject);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !_isDragEnabled) return;
        _isDragging = true;
        OnDragStartEvent?.Invoke(gameObject);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !_isDragging) return;
        Vector3 position = PointerWorldPosition(eventData) + _offset;
        // The pointer comes from a 2D screen position, so its z is discarded and the object stays
        // at its own depth.
        position.z = transform.position.z;
        transform.position = position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Here enabled is not checked, so a drag begun while enabled still ends and resets
        // _isDragging.
        if (!_isDragging) return;
        _isDragging = false;
        OnDragEndEvent?.Invoke(gameObject);
        if (_enableDragTrash && _isOverTrash)
        {
            OnObjectToDelete?.Invoke();
            // Destroy runs after the events, so listeners still receive a live object.
            if (_isAutomaticDelete) Destroy(gameObject);
        }
    }

    public void SelectDraggEffect()
    {
        _isSelected = true;
        StopEffect();
        // The scale is set from _originalScale rather than multiplied, so repeated selects stay at
        // the same size: 1 × 1.1 gives 1.1 each time.
        transform.localScale = _originalScale * _selectedScale;
    }

    /// <summary>
    /// Shrinks back to the original scale over EFFECT_TIME, then raises
    /// OnDraggAnimationEffectEndEvent.
    /// </summary>
    public void DeselectDraggEffect()
    {
        if (!_isSelected) return;
        _isSelected = false;
        StopEffect();
        // A coroutine can only start on an active object; an inactive one snaps back and raises no
        // end event.
        if (gameObject.activeInHierarchy)
            _effectCoroutine = StartCoroutine(DeselectEffectCoroutine());
        else
            transform.localScale = _originalScale;
    }

    private IEnumerator DeselectEffectCoroutine()
    {
        Vector3 startScale = transform.localScale;
        // The lerp factor is time / EFFECT_TIME, and the loop stops before it reaches 1, so the
        // exact scale is set after the loop.
        for (float time = 0; time < EFFECT_TIME; time += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(startScale, _originalScale, time / EFFECT_TIME);
            yield return null;
        }
        transform.localScale = _originalScale;
        _effectCoroutine = null;
        OnDraggAnimationEffectEndEvent?.Invoke(gameObject);
    }

    /// <summary>
    /// The bin for these older draggables (OldDraggableGameObjectTrash) marks a drop over it as a delete.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers without the bin component are ignored.
        if (other.GetComponent<Core.ManipulativeZone.Trash.OldDraggableGameObjectTrash>() == null) return;
        _isOverTrash = true;
        OnEnterTrashZone?.Invoke();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<Core.ManipulativeZone.Trash.OldDraggableGameObjectTrash>() != null) _isOverTrash = false;
    }

    private void StopEffect()
    {
        if (_effectCoroutine != null) StopCoroutine(_effectCoroutine);
        _effectCoroutine = null;
    }

    private Vector3 PointerWorldPosition(PointerEventData eventData)
    {
        Vector3 screenPosition = eventData.position;
        // Without a main camera, the screen position is used directly as the world position.
        return Camera.main != null ? Camera.main.ScreenToWorldPoint(screenPosition) : screenPosition;
    }
}
