/*
 * Init subscribes to segment-completed events, and OnDestroy unsubscribes. For its own figure
 * only, the handler places the brush on the first point of the next segment, converting that point
 * from the figure's local space to world space.
 */
using Contents.AppletControllers.MotorTrace;
using Core.EventManager;
using UnityEngine;

namespace Contents.Tools.TraceRenderer
{
    /// <summary>
    /// When one segment of its figure is traced, moves the brush to the start of the next one.
    /// </summary>
    public class TraceBrushMoverJallevia : MonoBehaviour
    {
        [SerializeField] private GeometryContainerJallevia _geometryContainer;
        [SerializeField] private TraceInputJallevia _traceInput;
        [SerializeField] private Transform _brush;

        private int _figureIndex;

        public void Init(int figureIndex)
        {
            _figureIndex = figureIndex;
            EventManager.AddListener<OnTraceSequenceCompleted>(OnSequenceCompleted);
        }

        private void OnSequenceCompleted(OnTraceSequenceCompleted eventData)
        {
            // TraceInputJallevia raises CurrentGeometryIndex before it raises the event. After
            // segment 1 is done, the index is 1 and next is 2. Past the last segment, the brush is
            // not moved.
            var next = _traceInput.CurrentGeometryIndex + 1;
            if (eventData.FigureIndex != _figureIndex || next > _geometryContainer.SegmentsCount)
            {
                return;
            }

            _brush.position = _geometryContainer.transform.TransformPoint(_geometryContainer.GetSegmentsDataPoints(next)[0]);
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener<OnTraceSequenceCompleted>(OnSequenceCompleted);
        }
    }
}
