/*
 * Checks the pointer every frame against the segments of GeometryContainerJallevia.
 * CurrentGeometryIndex counts finished segments, and _nextPoint is the point awaited in the
 * current segment. One Initialize overload sets up a figure that fails on its first touch; the
 * other sets up a figure with finish and release callbacks. Both reset progress and place the
 * brush on the first point.
 */
using System;
using Contents.AppletControllers.MotorTrace;
using Core.EventManager;
using UnityEngine;

namespace Contents.Tools.TraceRenderer
{
    /// <summary>
    /// Follows the player's pointer along the figure's segments, in order. Drawing starts at the
    /// brush, on the next point to trace; each point reached is painted and the brush moves on.
    /// Releasing the pointer inside a segment calls the release callback; finishing a segment
    /// raises OnTraceSequenceCompleted, and finishing the last one the all-geometry callback. A
    /// figure that must not be traced calls its failure callback as soon as drawing starts.
    /// </summary>
    public class TraceInputJallevia : MonoBehaviour
    {
        [SerializeField] private GeometryContainerJallevia _geometryContainer;
        [SerializeField] private TracePainterJallevia _tracePainter;
        [SerializeField] private float _pointRadius = 0.5f;

        private int _figureIndex;
        private Action _onAllGeometryFinished;
        private Action _onRelease;
        private Action _onFail;
        private Transform _brush;
        private bool _isDrawing;
        private int _nextPoint;

        /// <summary>
        /// The number of segments traced so far; segments 1 to this one are complete.
        /// </summary>
        public int CurrentGeometryIndex { get; private set; }

        /// <summary>
        /// This is also true for a container with no segments, which keeps Update and
        /// SetBrushDirection idle.
        /// </summary>
        private bool IsFinished => CurrentGeometryIndex >= _geometryContainer.SegmentsCount;

        /// <summary>
        /// GetSegmentsDataPoints is 1-based, so with two segments done this reads the third.
        /// </summary>
        private Vector2[] CurrentSegment => _geometryContainer.GetSegmentsDataPoints(CurrentGeometryIndex + 1);

        public void Initialize(Action onFail)
        {
            _onFail = onFail;
            _onAllGeometryFinished = null;
            _onRelease = null;
            ResetAllTrace();
        }

        public void Initialize(int figureIndex, Action onAllGeometryFinished, Action onRelease)
        {
            _figureIndex = figureIndex;
            // Clearing _onFail matters here: Update treats any non-null _onFail as a figure that
            // must not be traced.
            _onFail = null;
            _onAllGeometryFinished = onAllGeometryFinished;
            _onRelease = onRelease;
            ResetAllTrace();
        }

        public void SetBrush(Transform brush)
        {
            _brush = brush;
        }

        public void ResetAllTrace()
        {
            CurrentGeometryIndex = 0;
            SetTraceProgressToSequence();
        }

        /// <summary>
        /// Drops progress inside the current segment but keeps the completed ones.
        /// OnPlayerIsDrawing(false) is raised only if drawing was on.
        /// </summary>
        public void SetTraceProgressToSequence()
        {
            _nextPoint = 0;
            SetDrawing(false);
            if (!IsFinished && CurrentSegment.Length > 0)
            {
                MoveBrush(CurrentSegment[0]);
            }
        }

        public void SetBrushDirection()
        {
            if (_brush == null || IsFinished || _nextPoint >= CurrentSegment.Length)
            {
                return;
            }

            // Atan2 gives 0 degrees for a point straight to the right and 90 for one straight
            // above. A zero-length direction has no angle, so it is skipped.
            var direction = (Vector2) _geometryContainer.transform.TransformPoint(CurrentSegment[_nextPoint]) - (Vector2) _brush.position;
            if (direction.sqrMagnitude > 0)
            {
                _brush.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            }
        }

        private void Update()
        {
            if (IsFinished)
            {
                return;
            }

            // Releasing mid-segment keeps _nextPoint. The next press must start near the awaited
            // point, not at the segment's start.
            if (!Input.GetMouseButton(0))
            {
                if (_isDrawing)
                {
                    SetDrawing(false);
                    _onRelease?.Invoke();
                }

                return;
            }

            var pointer = PointerLocalPosition();
            // A segment that starts where the last one ended goes on in the same stroke.
            while (!IsFinished)
            {
                var segment = CurrentSegment;
                if (!_isDrawing)
                {
                    // Pressing farther than _pointRadius from the awaited point does nothing this
                    // frame.
                    if (Vector2.Distance(pointer, segment[_nextPoint]) > _pointRadius)
                    {
                        return;
                    }

                    if (_onFail != null)
                    {
                        // Disabling the component stops Update, so the failure callback fires only
                        // once.
                        enabled = false;
                        _onFail();
                        return;
                    }

                    SetDrawing(true);
                }

                // Paints every point in reach in order. With radius 0.5 and points 0.3 apart on a
                // line, a pointer on point 1 reaches points 0, 1 and 2, but not point 3, which is
                // 0.6 away.
                while (_nextPoint < segment.Length && Vector2.Distance(pointer, segment[_nextPoint]) <= _pointRadius)
                {
                    _tracePainter.Paint(segment[_nextPoint]);
                    MoveBrush(segment[_nextPoint]);
                    _nextPoint++;
                }

                if (_nextPoint < segment.Length)
                {
                    return;
                }

                CompleteSegment();
            }
        }

        private void CompleteSegment()
        {
            _nextPoint = 0;
            SetDrawing(false);
            // The index rises before the event, because listeners such as the brush mover read it
            // to find the next segment.
            CurrentGeometryIndex++;
            EventManager.TriggerEvent(new OnTraceSequenceCompleted(_figureIndex));
            if (IsFinished)
            {
                _onAllGeometryFinished?.Invoke();
            }
        }

        private void SetDrawing(bool isDrawing)
        {
            if (_isDrawing == isDrawing)
            {
                return;
            }

            _isDrawing = isDrawing;
            EventManager.TriggerEvent(new OnPlayerIsDrawing(isDrawing));
        }

        private void MoveBrush(Vector2 localPoint)
        {
            if (_brush != null)
            {
                _brush.position = _geometryContainer.transform.TransformPoint(localPoint);
            }
        }

        private Vector2 PointerLocalPosition()
        {
            // Without a main camera, the raw screen position is used as the world point.
            var camera = Camera.main;
            var world = camera != null ? camera.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
            return _geometryContainer.transform.InverseTransformPoint(world);
        }
    }
}
