/*
 * Builds pairs of segments on a grid of points for each LineType, classifies a pair of segments by
 * the angle between them, and finds where two lines meet. Generate reads rows and columns from the
 * jagged gridPoints array and uses the middle point as the crossing pin for every type except
 * parallel. Diagonal and Direction give it the slanted and through-pin segments. The class keeps
 * no state, so its methods can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape
{
    /// <summary>
    /// Builds pairs of segments on a subgrid (parallel, perpendicular, oblique, or through a pin)
    /// and classifies pairs of segments.
    /// </summary>
    public class LinesGenerator
    {
        /// <summary>
        /// GetLineTypeOfPair only ever returns the first three values; the two pin values are used
        /// only by Generate.
        /// </summary>
        public enum LineType
        {
            parallel,
            perpendicular,
            oblique,
            goesThroughPin,
            doubleGoesThroughPin
        }

        /// <summary>
        /// Angles closer than this (in degrees) to 0/180 count as parallel, and to 90 as
        /// perpendicular.
        /// </summary>
        private const float ANGLE_TOLERANCE = 1f;

        /// <summary>
        /// gridPoints is indexed [row][column]. Returns one pair of end points per segment;
        /// crossingPin is where the segments meet (or the pin they go through), zero for parallel
        /// lines.
        /// </summary>
        public Vector2[][] Generate(LineType type, Vector2[][] gridPoints, out Vector2 crossingPin)
        {
            int rows = gridPoints.Length;
            // The column count is read from row 0 only, so every row must be at least that long
            // and gridPoints must hold at least one row.
            int cols = gridPoints[0].Length;
            // For 5 rows middleRow is 2; for 4 rows it is also 2, the lower of the two middle
            // indexes.
            int middleRow = rows / 2;
            int middleCol = cols / 2;
            crossingPin = Vector2.zero;

            switch (type)
            {
                case LineType.parallel:
                {
                    // Two rows (or two columns) apart from each other, across the whole subgrid.
                    int first = Random.Range(0, Mathf.Max(1, rows - 1));
                    // Adds 1..rows-first-1 to first, so second is always below it. For example,
                    // with rows 5 and first 1 the step is 1..3 and second is 2..4; Mathf.Min caps
                    // the result at the last row.
                    int second = Mathf.Min(rows - 1, first + Random.Range(1, Mathf.Max(2, rows - first)));
                    // A subgrid with one column can't hold two vertical lines, so it always gets
                    // horizontal ones.
                    if (Random.value < 0.5f || cols < 2)
                        return new[]
                        {
                            new[] { gridPoints[first][0], gridPoints[first][cols - 1] },
                            new[] { gridPoints[second][0], gridPoints[second][cols - 1] }
                        };
                    // Uses the same scheme as the rows, applied to columns, to get two distinct
                    // vertical lines.
                    int firstCol = Random.Range(0, Mathf.Max(1, cols - 1));
                    int secondCol = Mathf.Min(cols - 1, firstCol + Random.Range(1, Mathf.Max(2, cols - firstCol)));
                    return new[]
                    {
                        new[] { gridPoints[0][firstCol], gridPoints[rows - 1][firstCol] },
                        new[] { gridPoints[0][secondCol], gridPoints[rows - 1][secondCol] }
                    };
                }
                case LineType.perpendicular:
                    // The middle row and the middle column cross at the middle point, which
                    // becomes the pin.
                    crossingPin = gridPoints[middleRow][middleCol];
                    return new[]
                    {
                        new[] { gridPoints[middleRow][0], gridPoints[middleRow][cols - 1] },
                        new[] { gridPoints[0][middleCol], gridPoints[rows - 1][middleCol] }
                    };
                case LineType.oblique:
                    // The middle row is paired with the diagonal through the middle point, so both
                    // segments pass through the pin.
                    crossingPin = gridPoints[middleRow][middleCol];
                    return new[]
                    {
                        new[] { gridPoints[middleRow][0], gridPoints[middleRow][cols - 1] },
                        Diagonal(gridPoints, middleRow, middleCol, 1)
                    };
                case LineType.goesThroughPin:
                    crossingPin = gridPoints[middleRow][middleCol];
                    // Range(0, 4) gives 0..3, which picks one of the four directions of Direction.
                    return new[] { Direction(gridPoints, middleRow, middleCol, Random.Range(0, 4)) };
                case LineType.doubleGoesThroughPin:
                {
                    crossingPin = gridPoints[middleRow][middleCol];
                    int first = Random.Range(0, 4);
                    // Adding 1..3 modulo 4 always gives a direction different from first. For
                    // example, first 3 plus a step of 2 gives 5 % 4 = 1.
                    int second = (first + Random.Range(1, 4)) % 4;
                    return new[]
                    {
                        Direction(gridPoints, middleRow, middleCol, first),
                        Direction(gridPoints, middleRow, middleCol, second)
                    };
                }
            }
            // Reached only for values outside the enum; it returns no segments.
            return new Vector2[0][];
        }

        public LineType GetLineTypeOfPair(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            // Vector2.Angle is unsigned (0 to 180), so the direction each segment is drawn in
            // doesn't matter. Opposite directions give about 180 degrees, which counts as
            // parallel.
            float angle = Vector2.Angle(a2 - a1, b2 - b1);
            // With a tolerance of 1 degree, 179.5 gives parallel, 89.2 gives perpendicular and 88
            // gives oblique.
            if (angle < ANGLE_TOLERANCE || angle > 180 - ANGLE_TOLERANCE) return LineType.parallel;
            if (Mathf.Abs(angle - 90) < ANGLE_TOLERANCE) return LineType.perpendicular;
            return LineType.oblique;
        }

        /// <summary>
        /// Where the lines p1-p2 and p3-p4 meet. segmentsIntersect tells whether the meeting
        /// point lies on both segments; closeP1 and closeP2 are the points of each segment closest
        /// to the other line's meeting point.
        /// </summary>
        public void FindIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4,
            out bool linesIntersect, out bool segmentsIntersect, out Vector2 intersection,
            out Vector2 closeP1, out Vector2 closeP2)
        {
            float dx12 = p2.x - p1.x;
            float dy12 = p2.y - p1.y;
            float dx34 = p4.x - p3.x;
            float dy34 = p4.y - p3.y;

            // This is the cross product of the two directions. It is zero for parallel or
            // degenerate lines, and the float division below then gives infinity or NaN instead of
            // throwing.
            float denominator = dy12 * dx34 - dx12 * dy34;
            // t1 is the position along p1-p2: the meeting point is p1 + t1*(p2-p1). For p1 (0,0),
            // p2 (2,0), p3 (1,-1), p4 (1,1), the denominator is -4, t1 is 0.5 and the meeting
            // point is (1,0).
            float t1 = ((p1.x - p3.x) * dy34 + (p3.y - p1.y) * dx34) / denominator;
            if (float.IsInfinity(t1) || float.IsNaN(t1))
            {
                linesIntersect = false;
                segmentsIntersect = false;
                intersection = new Vector2(float.NaN, float.NaN);
                closeP1 = new Vector2(float.NaN, float.NaN);
                closeP2 = new Vector2(float.NaN, float.NaN);
                return;
            }
            linesIntersect = true;

            // t2 is the same kind of position along p3-p4. In the example above it is 2/4 = 0.5,
            // so both segments contain the point.
            float t2 = ((p3.x - p1.x) * dy12 + (p1.y - p3.y) * dx12) / -denominator;
            intersection = new Vector2(p1.x + dx12 * t1, p1.y + dy12 * t1);
            // The bounds are inclusive, so segments that only touch at an end point count as
            // intersecting.
            segmentsIntersect = t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1;

            // Clamping moves a meeting point that lies beyond a segment to that segment's nearest
            // end. For example, t1 = 1.5 gives p2.
            t1 = Mathf.Clamp01(t1);
            t2 = Mathf.Clamp01(t2);
            closeP1 = new Vector2(p1.x + dx12 * t1, p1.y + dy12 * t1);
            closeP2 = new Vector2(p3.x + dx34 * t2, p3.y + dy34 * t2);
        }

        private static Vector2[] Diagonal(Vector2[][] gridPoints, int row, int col, int sign)
        {
            // reach is the largest step that stays inside the grid in all four diagonal directions
            // from (row, col). For (2,2) on a 5x5 grid it is 2, giving (0,0)-(4,4) with sign 1 and
            // (0,4)-(4,0) with sign -1.
            int reach = Mathf.Min(Mathf.Min(row, gridPoints.Length - 1 - row), Mathf.Min(col, gridPoints[0].Length - 1 - col));
            // On an edge the reach would be 0. Raising it to 1 and clamping the indexes keeps the
            // segment inside the grid, but one end is then held at the edge.
            reach = Mathf.Max(1, reach);
            int r0 = Mathf.Clamp(row - reach, 0, gridPoints.Length - 1), r1 = Mathf.Clamp(row + reach, 0, gridPoints.Length - 1);
            int c0 = Mathf.Clamp(col - reach * sign, 0, gridPoints[0].Length - 1), c1 = Mathf.Clamp(col + reach * sign, 0, gridPoints[0].Length - 1);
            return new[] { gridPoints[r0][c0], gridPoints[r1][c1] };
        }

        /// <summary>
        /// A segment through (row, col): 0 horizontal, 1 vertical, 2 and 3 the two diagonals.
        /// </summary>
        private static Vector2[] Direction(Vector2[][] gridPoints, int row, int col, int direction)
        {
            int rows = gridPoints.Length, cols = gridPoints[0].Length;
            switch (direction)
            {
                // Direction 0 is the whole row and 1 the whole column. Any value other than 0, 1
                // or 2 takes the default branch, the diagonal with sign -1.
                case 0: return new[] { gridPoints[row][0], gridPoints[row][cols - 1] };
                case 1: return new[] { gridPoints[0][col], gridPoints[rows - 1][col] };
                case 2: return Diagonal(gridPoints, row, col, 1);
                default: return Diagonal(gridPoints, row, col, -1);
            }
        }
    }
}
