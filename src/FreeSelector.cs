/*
 * Implements freehand lasso selection. Between StartReading and EndReading, Update records the
 * pointer's world position whenever it has moved far enough from the last stored point. EndReading
 * turns that path into the PolygonCollider2D's shape and enables it, so colliders entering the
 * trigger are reported through OnGameObjectIsSelected. After _maxSelectorT seconds DelayedDisabled
 * turns the collider off and clears the points. A new reading started before then cancels that
 * timer and discards the old path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;

public class FreeSelector : MonoBehaviour
{
    [SerializeField] private float _minMagnitudeBetweenPoints;
    [SerializeField] private bool _showTrace;
    [SerializeField] private ParticleSystem _selectorPointer;
    [SerializeField] private float _maxSelectorT;

    private bool _isReading;
    private bool _isAble = true;

    private List<Vector2> _selectionPoints = new List<Vector2>();
    private PolygonCollider2D _collider;
    private IEnumerator _selectorCoroutine;
    

    public delegate void GameObjectDelegate(GameObject g);
    public event GameObjectDelegate OnGameObjectIsSelected;

    public bool IsAble { get { return _isAble; } set { _isAble = value; } }
    public bool IsReading { get { return _isReading; } }

    void Start()
    {
        _collider = GetComponent<PolygonCollider2D>();
        transform.position = Vector3.zero;
        transform.localScale = new Vector3(108, 108, 1);
    }

    public void StartReading()
    {
        // IsAble only gates starting; a reading already in progress continues even if IsAble is
        // later cleared.
        if (IsAble)
        {
            _isReading = true;
            if (_showTrace)
                _selectorPointer.Play();
            if(_selectorCoroutine != null)
            {
                _selectionPoints.Clear();
                _collider.enabled = false;
                StopCoroutine(_selectorCoroutine);
                _selectorCoroutine = null;              
            }
        }
    }

    public void EndReading()
    {
        _isReading = false;
        MakeSelection();
        // The pointer particles are stopped and cleared whether or not the trace was shown.
        _selectorPointer.Stop();
        _selectorPointer.Clear();
    }

    public void MakeSelection()
    {
        _collider.enabled = true;
        // Path 0 is replaced with the recorded points, so the polygon follows the lasso in the
        // order it was drawn.
        _collider.SetPath(0, _selectionPoints.ToArray());
        _selectorCoroutine = DelayedDisabled();
        StartCoroutine(_selectorCoroutine);
    }

    private void Update()
    {
        if (_isReading)
        {
            bool add = true;

            if (_selectionPoints.Count > 0)
                add = ((Vector2)Input.mousePosition - _selectionPoints[_selectionPoints.Count - 1]).sqrMagnitude > _minMagnitudeBetweenPoints;
            
            
            // With the trace shown, the pointer follows every frame even when no point is added.
            if (add || _showTrace)
            {
                Vector3 _localMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _localMousePos.z = 0;
                
                if (add)
                    _selectionPoints.Add(_localMousePos);
                if(_showTrace)
                    _selectorPointer.transform.position = _localMousePos;
            } 
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Fires for every collider entering while the lasso collider is enabled, so one selection
        // can report several objects.
        if (OnGameObjectIsSelected != null)
            OnGameObjectIsSelected(collision.gameObject);
    }

    private IEnumerator DelayedDisabled()
    {
        yield return new WaitForSeconds(_maxSelectorT);
        _collider.enabled = false;
        // Clearing the handle tells StartReading there is no pending timer to cancel.
        _selectorCoroutine = null;
        _selectionPoints.Clear();
    }

}
