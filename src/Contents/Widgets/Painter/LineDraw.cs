using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Contents.Widgets.Painter
{
    /// <summary>
    /// One stroke of the painter: each captured pointer position is appended to its line renderer.
    /// </summary>
    public class LineDraw : MonoBehaviour
    {
        public UILineRenderer _lineRender;

        private void Awake()
        {
            if (_lineRender == null) _lineRender = GetComponent<UILineRenderer>();
            _lineRender.Points = new Vector2[0];
        }

        public void UpdateLine(Vector2 point)
        {
            Vector2[] points = new Vector2[_lineRender.Points.Length + 1];
            _lineRender.Points.CopyTo(points, 0);
            points[points.Length - 1] = point;
            _lineRender.Points = points;
        }
    }
}
