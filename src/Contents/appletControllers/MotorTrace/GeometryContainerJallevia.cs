using System.Collections.Generic;
using UnityEngine;

namespace Contents.Tools.TraceRenderer
{
    /// <summary>
    /// The figure's geometry: an ordered list of segments, each a parent whose children are the
    /// points to trace, in the figure's local space. Segment indices start at 1.
    /// </summary>
    public class GeometryContainerJallevia : MonoBehaviour
    {
        [SerializeField] private Transform[] _segments = new Transform[0];

        private readonly List<Vector2[]> _segmentsData = new List<Vector2[]>();

        public int SegmentsCount => _segmentsData.Count;

        public void UpdateSegmentsData()
        {
            _segmentsData.Clear();
            foreach (var segment in _segments)
            {
                var points = new Vector2[segment.childCount];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = transform.InverseTransformPoint(segment.GetChild(i).position);
                }

                _segmentsData.Add(points);
            }
        }

        public Vector2[] GetSegmentsDataPoints(int index)
        {
            return _segmentsData[index - 1];
        }
    }
}
