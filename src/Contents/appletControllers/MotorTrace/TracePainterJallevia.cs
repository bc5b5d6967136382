using System.Collections.Generic;
using UnityEngine;

namespace Contents.Tools.TraceRenderer
{
    /// <summary>
    /// Paints the traced points of a figure. Nothing is drawn on screen here: the painted points
    /// are kept, in the figure's local space.
    /// </summary>
    public class TracePainterJallevia : MonoBehaviour
    {
        private readonly List<Vector2> _paintedPoints = new List<Vector2>();

        public bool DrawingEnabled { get; private set; }

        public IReadOnlyList<Vector2> PaintedPoints => _paintedPoints;

        public void Initialize()
        {
            DrawingEnabled = true;
        }

        public void ClearTexture()
        {
            _paintedPoints.Clear();
        }

        public void Paint(Vector2 point)
        {
            if (DrawingEnabled)
            {
                _paintedPoints.Add(point);
            }
        }

        public void PaintToCurrentSequence(Vector2[] points)
        {
            foreach (var point in points)
            {
                Paint(point);
            }
        }
    }
}
