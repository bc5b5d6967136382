/*
 * Splits a polygon into triangles by ear clipping. Triangulate works out the winding from
 * SignedArea, then keeps a list of the vertexes still in play and cuts off the first one whose
 * corner is convex and holds no other remaining vertex, using IsEar and InTriangle. When three
 * vertexes are left they form the last triangle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape
{
    /// <summary>
    /// Splits a simple polygon (its points in order, either winding) into triangles by cutting
    /// off ears, for the fill mesh of a shape. Fewer than three points give no triangle.
    /// </summary>
    public class Triangulator
    {
        /// <summary>
        /// The array is held by reference, so changes the caller makes to it show up in later
        /// Triangulate calls.
        /// </summary>
        private readonly Vector2[] _points;

        public Triangulator(Vector2[] points)
        {
            _points = points;
        }

        /// <summary>
        /// Indexes into the points, three per triangle, all wound like the polygon.
        /// </summary>
        public int[] Triangulate()
        {
            var triangles = new List<int>();
            int count = _points.Length;
            if (count < 3) return triangles.ToArray();

            var remaining = new List<int>();
            for (int i = 0; i < count; i++) remaining.Add(i);
            // A positive shoelace area means counter-clockwise order with y pointing up; this
            // choice decides which sign of the corner cross product counts as convex.
            bool counterClockwise = SignedArea() > 0;

            // Caps the outer loop at count² passes, so input with no ear, such as a self-crossing
            // outline, stops instead of looping forever. In that case some triangles are left out.
            int guard = count * count;
            while (remaining.Count > 3 && guard-- > 0)
            {
                for (int i = 0; i < remaining.Count; i++)
                {
                    // Indexes wrap around, so the first remaining vertex takes the last one as its
                    // neighbour.
                    int previous = remaining[(i + remaining.Count - 1) % remaining.Count];
                    int current = remaining[i];
                    int next = remaining[(i + 1) % remaining.Count];
                    if (!IsEar(previous, current, next, remaining, counterClockwise)) continue;
                    triangles.Add(previous);
                    triangles.Add(current);
                    triangles.Add(next);
                    remaining.RemoveAt(i);
                    // Restarts the scan after each cut, because RemoveAt shifts the later indexes.
                    break;
                }
            }
            // Adds the last triangle only when the loop got down to three vertexes, so a run that
            // hit the guard adds none.
            if (remaining.Count == 3) triangles.AddRange(remaining);
            return triangles.ToArray();
        }

        private float SignedArea()
        {
            float area = 0;
            for (int i = 0, j = _points.Length - 1; i < _points.Length; j = i++)
                area += _points[j].x * _points[i].y - _points[i].x * _points[j].y;
            return area / 2;
        }

        private bool IsEar(int previous, int current, int next, List<int> remaining, bool counterClockwise)
        {
            Vector2 a = _points[previous], b = _points[current], c = _points[next];
            float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
            // A cross product of zero means the three points are collinear; like a reflex corner,
            // such a corner is never cut.
            if (counterClockwise ? cross <= 0 : cross >= 0) return false;
            foreach (int index in remaining)
            {
                if (index == previous || index == current || index == next) continue;
                // InTriangle counts points on an edge as inside, so a vertex touching the
                // candidate triangle also blocks the cut.
                if (InTriangle(_points[index], a, b, c)) return false;
            }
            return true;
        }

        private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            float d1 = (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
            float d2 = (p.x - c.x) * (b.y - c.y) - (b.x - c.x) * (p.y - c.y);
            float d3 = (p.x - a.x) * (c.y - a.y) - (c.x - a.x) * (p.y - a.y);
            // Each d tells which side of one edge p lies on. p is inside or on the border unless
            // the signs disagree.
            bool negative = d1 < 0 || d2 < 0 || d3 < 0;
            bool positive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(negative && positive);
        }
    }
}
