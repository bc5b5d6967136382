/*
 * Turns UI raycast hits into enter, stay and exit events for the topmost Graphic hit whose layer
 * is in _pointerEnterTargetMask. ScanPointerRaycaster adds Time.deltaTime on each call, so it must
 * be polled once per frame for the hover delay to be in seconds; each call raycasts, updates the
 * hover state and returns it. Hover time, the first-enter flag and the state persist between calls
 * and return to idle through ResetValues whenever nothing masked is under the pointer. Awake
 * throws if either serialized reference is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerRaycaster : MonoBehaviour
{
    [SerializeField] private EventSystem _eventSystem;
    [SerializeField] private GraphicRaycaster _gfxRaycaster;

    /// <summary>
    /// Seconds the pointer must rest on a masked object before OnPointerEnter fires, summed from
    /// Time.deltaTime on each scan.
    /// </summary>
    [SerializeField] private float _minimumTimeToHover = 0.1f;

    [SerializeField] private RaycastPointerState _raycastState;
    [SerializeField] private LayerMask _pointerEnterTargetMask;

    private PointerEventData _pointerEventData;
    private float _hoverTime;
    private bool _firstEnter = true;

    /// <summary>
    /// Top hit from the last scan that found one; ResetValues leaves it untouched, so an exit can
    /// still be detected after a reset.
    /// </summary>
    private GameObject _previousHoverTarget;

    public delegate void PointerEventDelegate(GameObject go);

    public PointerRaycaster.RaycastPointerState PointerState
    {
        get { return _raycastState; }
    }

    public event PointerEventDelegate OnPointerExit;
    public event PointerEventDelegate OnPointerStay;
    public event PointerEventDelegate OnPointerEnter;

    #region Unity API

    private void Awake()
    {
        if (_eventSystem == null)
        {
            throw new Exception("Event system reference is not set in the PointerRaycaster script.");
        }

        if (_gfxRaycaster == null)
        {
            throw new Exception("GFX Raycaster reference is not set in the PointerRaycaster script.");
        }
    }

    #endregion

    #region Public Methods
    public RaycastPointerState ScanPointerRaycaster()
    {
        if (IsPointerOverGameObject())
        {
            _pointerEventData = new PointerEventData(_eventSystem) { position = GetInputPosition() };
            List<RaycastResult> results = new List<RaycastResult>();
            _gfxRaycaster.Raycast(_pointerEventData, results);

            if (results.Count > 0)
            {
                GameObject hoveredObject = results[0].gameObject;

                // Bit test on the object's layer: layer 5 checks bit 1 << 5 = 32 in the mask.
                if ((_pointerEnterTargetMask.value & (1 << hoveredObject.layer)) > 0)
                {
                    if (!_firstEnter)
                    {
                        _raycastState = RaycastPointerState.PointerStay;
                        OnPointerStay?.Invoke(hoveredObject);
                    }
                    
                    // If the previous game object is passed to this function is not the same as the latest hovered game object
                    // call OnPointerExit event
                    if (hoveredObject != _previousHoverTarget && _previousHoverTarget != null)
                    {
                        // The exit event receives the new object, and because of this reset its
                        // hover time starts from the Time.deltaTime added just below.
                        _raycastState = RaycastPointerState.PointerExit;
                        ResetValues();
                        OnPointerExit?.Invoke(hoveredObject);
                    }

                    _hoverTime += Time.deltaTime;
                }
                else
                {
                    // Resting on an object outside the mask clears the hover, so the enter check
                    // below cannot pass for it, since hover time is zero.
                    ResetValues();
                }

                // Fires once per hover: with 0.1 s at 60 fps, about the seventh scan passes 0.1
                // and returns PointerEnter; later scans return PointerStay.
                if (_hoverTime > _minimumTimeToHover && _firstEnter)
                {
                    _raycastState = RaycastPointerState.PointerEnter;
                    _firstEnter = false;
                    OnPointerEnter?.Invoke(hoveredObject);
                }

                _previousHoverTarget = hoveredObject;
            }
            else
            {
                ResetValues();
            }
        }
        else
        {
            ResetValues();
        }

        return _raycastState;
    }
    #endregion

    #region Private Methods
    private void ResetValues()
    {
        _firstEnter = true;
        _hoverTime = 0;
        _raycastState = RaycastPointerState.None;
    }

    /// <summary>
    /// Uses EventSystem.current rather than the serialized _eventSystem, and for touch it checks
    /// only the first finger.
    /// </summary>
    private bool IsPointerOverGameObject()
    {
        // Check mouse inputs
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }

        // Check mobile touches
        if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
        {
            return true;
        }

        return false;
    }

    private Vector3 GetInputPosition()
    {
        return Vector3.zero;
    }
    #endregion

    #region enum and structs
    [Serializable]
    public enum RaycastPointerState
    {
        None,
        PointerEnter,
        PointerStay,
        PointerExit
    }
    #endregion
}
