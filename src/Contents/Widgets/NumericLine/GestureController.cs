using UnityEngine;
using static Definitions.General;

/// <summary>
/// Records a pointer swipe in screen space: its last point, its left, right and top extremes,
/// and once it ends, whether it went left or right.
/// </summary>
public class GestureController : MonoBehaviour
{
    /// <summary>
    /// left and right match the indexes of the jump arrows.
    /// </summary>
    public enum Direction
    {
        left = 0,
        right = 1,
        none = 2
    }

    [SerializeField] private float _minSwipeDistance = 10f;

    private Vector2? _firstPoint;

    public bool IsCapturing { get; private set; }
    public bool IsListeningEnable { get; set; } = true;
    public Direction GestureDirection { get; private set; } = Direction.none;
    public Vector2? LastPoint { get; private set; }
    public Vector2? LeftExtremePoint { get; private set; }
    public Vector2? RightExtremePoint { get; private set; }
    public Vector2? UpExtremePoint { get; private set; }

    public event VoidDelegate OnLineComponentEnables;
    public event VoidDelegate OnLineComponentDisables;

    public void OnDragStart()
    {
        _firstPoint = LastPoint = LeftExtremePoint = RightExtremePoint = UpExtremePoint = null;
        GestureDirection = Direction.none;
        IsCapturing = true;
        Capture(Input.mousePosition);
    }

    /// <summary>
    /// The swipe goes the way its last point lies from its first, if it is long enough.
    /// </summary>
    public void OnDragEnd()
    {
        if (IsCapturing) Capture(Input.mousePosition);
        IsCapturing = false;
        GestureDirection = Direction.none;
        if (_firstPoint.HasValue && LastPoint.HasValue)
        {
            float distance = LastPoint.Value.x - _firstPoint.Value.x;
            if (distance >= _minSwipeDistance) GestureDirection = Direction.right;
            else if (distance <= -_minSwipeDistance) GestureDirection = Direction.left;
        }
    }

    private void Update()
    {
        if (IsCapturing) Capture(Input.mousePosition);
    }

    private void Capture(Vector2 point)
    {
        if (!_firstPoint.HasValue) _firstPoint = point;
        LastPoint = point;
        if (!LeftExtremePoint.HasValue || point.x < LeftExtremePoint.Value.x) LeftExtremePoint = point;
        if (!RightExtremePoint.HasValue || point.x > RightExtremePoint.Value.x) RightExtremePoint = point;
        if (!UpExtremePoint.HasValue || point.y > UpExtremePoint.Value.y) UpExtremePoint = point;
    }

    private void OnEnable()
    {
        OnLineComponentEnables?.Invoke();
    }

    private void OnDisable()
    {
        OnLineComponentDisables?.Invoke();
    }
}
