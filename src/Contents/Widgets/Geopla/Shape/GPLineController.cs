/*
 * Detects whether a closed polygon's edges cross each other. SegmentsIntersect walks the shape's
 * vertex ring, rounds each vertex to two decimals and passes the array to CreateLines. CreateLines
 * turns every edge into a line Ax + By + C = 0 with its endpoints and the indices of its
 * neighbouring edges. Each pair of non-adjacent, non-parallel edges is intersected as two infinite
 * lines, and the pair counts as crossing only when CheckPointInSegment places that point inside
 * both segments. The result stays in IntersectingLines until the next check.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPLineController : MonoBehaviour
    {
        [SerializeField] GPShape _shape = null;

        /// <summary>
        /// Result of the last SegmentsIntersect run; it is left unchanged when the shape is not
        /// checkable.
        /// </summary>
        bool _intersectingLines = false;
        public bool IntersectingLines => _intersectingLines;
        
        /// <summary>
        /// CreateLines clears, refills and returns this same instance, so a list a caller holds
        /// changes on the next call.
        /// </summary>
        List<Line> _linesList = new List<Line>();

        /// <summary>
        /// One polygon edge: A, B and C are the coefficients of its line Ax + By + C = 0, start and
        /// end bound the segment, and adjacentLineIds holds the next and previous edge indices.
        /// </summary>
        public struct Line
		{
            public float A;
            public float B;
            public float C;

            public Vector2 start;
            public Vector2 end;

            public int[] adjacentLineIds;
        }


        public List<Line> CreateLines(Vector2[] shapeVertex)
        {
            _linesList.Clear();

            // A single struct is reused safely because Add stores a copy of the value, and the
            // adjacent id array is new on each pass, so no two copies share it.
            Line line = new Line();

            for (int i = 0; i < shapeVertex.Length; i++)
            {
                float A = -(shapeVertex[(i + 1) % shapeVertex.Length].y - shapeVertex[i].y);
                float B = shapeVertex[(i + 1) % shapeVertex.Length].x - shapeVertex[i].x;
                float C = -(A * shapeVertex[i].x + B * shapeVertex[i].y);

                line.A = A;
                line.B = B;
                line.C = C;

                line.start = shapeVertex[i];
                line.end = shapeVertex[(i + 1) % shapeVertex.Length];

                // Next and previous edge indices, passed through UtilFunctions.Mod;
                // SegmentsIntersect skips these two edges when pairing.
                line.adjacentLineIds = new int[] { UtilFunctions.Mod(i + 1, shapeVertex.Length), UtilFunctions.Mod(i - 1, shapeVertex.Length) };


                _linesList.Add(line);
            }

            return _linesList;
        }

        public void SegmentsIntersect()
        {
            if (_shape.IsNotCheckable)
                return;

            // Vertices are gathered by following RightAdjacentVector from the first vector and
            // taking each vector's A point, so the order follows the shape's ring, not the list.
            // VectorsList needs at least one entry.
            Vector2[] shapeVertexes = new Vector2[_shape.VectorsList.Count];

            GPVector2 startVector = _shape.VectorsList[0];

            for (var i = 0; i < _shape.VectorsList.Count; i++)
            {
                shapeVertexes[i].x = (float)System.Math.Round(startVector.A.transform.position.x, 2);
                shapeVertexes[i].y = (float)System.Math.Round(startVector.A.transform.position.y, 2);

                startVector = startVector.RightAdjacentVector;
            }

            CreateLines(shapeVertexes);

            _intersectingLines = false;
            // Every ordered pair is tested, and the loops stop at the first crossing. With three
            // edges every other edge is adjacent, so a triangle never reports an intersection.
            for (int i = 0; i < _linesList.Count; i++)
            {
                for (int j = 0; j < _linesList.Count && !_intersectingLines; j++)
                {
                    if (IsSameLineOrAdjacent(i, j))
                    {
                        continue;
                    }

                    float determinant = _linesList[i].A * _linesList[j].B - _linesList[j].A * _linesList[i].B; // zero when the lines are parallel

                    if (determinant == 0)
                        continue;

                    _intersectingLines = CheckIntersection(i, j, determinant);
                }
                
                if(_intersectingLines)
                    break;
            }
        }

        bool IsSameLineOrAdjacent(int i, int j)
        {
            return (i == j || _linesList[i].adjacentLineIds[0] == j || _linesList[i].adjacentLineIds[1] == j);
        }

        /// <summary>
        /// Solves the two line equations by Cramer's rule. Example: edge i (0,0) to (2,0) has A=0,
        /// B=2, C=0; edge j (1,-1) to (1,1) has A=-2, B=0, C=2; the determinant 4 gives x = 1, y =
        /// 0, which lies inside both segments.
        /// </summary>
        bool CheckIntersection(int i, int j, float determinant) 
        {
            float x = -(_linesList[j].B * _linesList[i].C - _linesList[i].B * _linesList[j].C) / determinant;
            float y = -(_linesList[i].A * _linesList[j].C - _linesList[j].A * _linesList[i].C) / determinant;

            Vector2 intersectionPoint = new Vector2(x, y);

            return CheckPointInSegment(intersectionPoint, _linesList[i]) && CheckPointInSegment(intersectionPoint, _linesList[j]);
        }

        /// <summary>
        /// Accepts a point that satisfies Ax + By + C within 0.001 and lies inside the segment's
        /// bounding box, with the box edges included through Mathf.Approximately. Because endpoints
        /// are included, edges that meet at a shared point count as intersecting. A and B are not
        /// normalised, so the fixed 0.001 is tighter for longer edges.
        /// </summary>
        public bool CheckPointInSegment(Vector2 point, Line line)
        {
            Vector2 line_min;
            line_min.x = Mathf.Min(line.start.x, line.end.x);
            line_min.y = Mathf.Min(line.start.y, line.end.y);

            Vector2 line_max;
            line_max.x = Mathf.Max(line.start.x, line.end.x);
            line_max.y = Mathf.Max(line.start.y, line.end.y);

            float h = line.A * point.x;
            float k = line.B * point.y;

            if (Mathf.Abs(h + k + line.C) < 0.001f)
                if (Mathf.Approximately(point.x, line_min.x) || point.x > line_min.x)
                    if (Mathf.Approximately(point.x, line_max.x) || point.x < line_max.x)
                        if (Mathf.Approximately(point.y, line_min.y) || point.y > line_min.y)
                            if (Mathf.Approximately(point.y, line_max.y) || point.y < line_max.y)
                                return true;

            return false;
        }
    }
}
