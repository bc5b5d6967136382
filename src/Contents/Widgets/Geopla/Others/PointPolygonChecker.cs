using UnityEngine;

namespace Contents.Widgets.Geopla.Others
{
    /// <summary>
    /// Ray-casting test: a point is inside when a horizontal ray from it crosses the polygon's
    /// edges an odd number of times.
    /// </summary>
    public class PointPolygonChecker
    {
        public enum PointStatus
        {
            Inside,
            Outside,
            Frontier
        }

        /// <summary>
        /// Only the first n entries of polygon are read, and polygon must hold at least n points.
        /// Fewer than three points never enclose anything, so they count as Outside.
        /// </summary>
        public static PointStatus IsInside(Vector2[] polygon, int n, Vector2 p)
        {
            if (n < 3)
                return PointStatus.Outside;

            // The ray ends at x = 10000, so points of the polygon further right than that are not
            // reached by it.
            Vector2 extreme = new Vector2(10000, p.y);
            int count = 0, i = 0;
            do
            {
                int next = (i + 1) % n;

                if (DoIntersect(polygon[i], polygon[next], p, extreme))
                {
                    // An edge collinear with p and the ray returns Frontier at once if p lies
                    // within the edge's bounding box; otherwise the count goes on.
                    if (Orientation(polygon[i], p, polygon[next]) == 0)
                    {
                        if (OnSegment(polygon[i], p, polygon[next]))
                        {
                            return PointStatus.Frontier;
                        }
                    }
                    // Count the edge only when its ends lie on opposite sides of p.y, so a shared
                    // vertex is counted once and horizontal edges not at all.
                    if ((polygon[i].y > p.y) != (polygon[next].y > p.y))
                        ++count;
                }
                // Walking with the wrapped index visits each edge once, including the closing edge
                // from the last point back to polygon[0].
                i = next;
            }
            while (i != 0);

            if (count % 2 == 1)
                return PointStatus.Inside;
            else
                return PointStatus.Outside;
        }

        /// <summary>
        /// Only checks that q lies within the bounding box of p and r. It means "on the segment"
        /// only when the three points are already known to be collinear.
        /// </summary>
        private static bool OnSegment(Vector2 p, Vector2 q, Vector2 r)
        {
            if (q.x <= Mathf.Max(p.x, r.x) && q.x >= Mathf.Min(p.x, r.x) && q.y <= Mathf.Max(p.y, r.y) && q.y >= Mathf.Min(p.y, r.y))
            {
                return true;
            }
            return false;
        }

        // To find orientation of ordered triplet (p, q, r).  
        // The function returns following values  
        // 0 --> p, q and r are colinear  
        // 1 --> Clockwise  
        // 2 --> Counterclockwise  
        private static int Orientation(Vector2 p, Vector2 q, Vector2 r)
        {
            // Sign of the cross product of (q - p) and (r - q). Floats are compared exactly to
            // zero, so collinearity holds only for exact values such as grid coordinates.
            float val = (q.y - p.y) * (r.x - q.x) - (q.x - p.x) * (r.y - q.y);
            if (val == 0) return 0;  // collinear  
            return (val > 0) ? 1 : 2; // clock or counterclock wise  
        }

        // Returns true if line segment 'p1q1' and 'p2q2' intersect. 
        private static bool DoIntersect(Vector2 p1, Vector2 q1, Vector2 p2, Vector2 q2)
        {
            int o1 = Orientation(p1, q1, p2);
            int o2 = Orientation(p1, q1, q2);
            int o3 = Orientation(p2, q2, p1);
            int o4 = Orientation(p2, q2, q1);

            // General case: each segment's ends lie on opposite sides of the other segment.
            if (o1 != o2 && o3 != o4)
                return true;

            // Collinear special cases: the segments touch when an endpoint of one lies within the
            // bounding box of the other.
            if (o1 == 0 && OnSegment(p1, p2, q1)) return true;

            if (o2 == 0 && OnSegment(p1, q2, q1)) return true;

            if (o3 == 0 && OnSegment(p2, p1, q2)) return true;

            if (o4 == 0 && OnSegment(p2, q1, q2)) return true;

            return false;
        }
    }
}
