/*
 * Creates the locked starting shapes on a geoboard for a statement and measures shape areas in
 * grid units. GenerateStatementShape branches on the statement type. The two-polygon and multiple
 * types produce two shapes: either two random geoboard shapes whose rounded areas must differ, or
 * a top and a bottom rectangle taken from templates. The figure, parcel and flag-field types
 * produce one shape, from a convex or non-convex template, or a square for other variations; any
 * other statement type returns an empty list. Templates hold grid indices that the helper methods
 * turn into world points through gridPoints. The top and bottom helpers remember their last index
 * so that the same template is not drawn twice in a row.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;
using static Contents.Widgets.Geopla.Tools.GPColorsTool;

namespace Contents.AppletControllers.D3
{
    public class D3ShapeGenerator : MonoBehaviour
    {
        [SerializeField] private GPShapeGeneratorPro _shapeGenerator;

        /// <summary>
        /// Index of the last top template, -1 before any pick, so the first draw accepts any index;
        /// _previousBottomShape works the same way for the bottom templates.
        /// </summary>
        private int previousTopShape = -1;
        private int previousBottomShape = -1;

        [SerializeField] private PolygonTemplate[] _rectangleShapesTop;
        [SerializeField] private PolygonTemplate[] _rectangleShapesBottom;
        [SerializeField] private PolygonTemplate[] _convexeShapes;
        [SerializeField] private PolygonTemplate[] _nonConvexeShapes;
        [SerializeField] private Color _interiorColoringShapes;

        /// <summary>
        /// Template in grid indices: originPoint.y selects the outer gridPoints array and x the
        /// inner one, and each offset is added to the origin, not to the previous vertex.
        /// </summary>
        [System.Serializable]
        public struct PolygonTemplate
        {
            public Vector2 originPoint;
            public Vector2[] offsetsInOrder;
        }

        /// <summary>
        /// gridPoints holds one grid per area: index 0 is used in every branch and index 1 only by
        /// the random two-shape case. MaxSelectableShapes is set to 1 in every branch that creates
        /// shapes.
        /// </summary>
        public List<GPShape> GenerateStatementShape(D3Controller.Statement statement, GPGeoplaController geopla, List<Vector2[][]> gridPoints, MaterialAndColor color, bool isLocked = true)
        {
            var shapes = new List<GPShape>();

            switch (statement.statementType)
            {
                case D3Controller.StatementType.TwoPolygons:
                case D3Controller.StatementType.Multiple:
                    if (statement.variationType == D3Controller.VariationType.NoConvexe)
                    {
                        geopla.MaxSelectableShapes = 1;
                        GPShape shape1 = geopla.GenerateRandomGPShape(gridPoints[0], true, false, 2);
                        shape1.IsDestructable = false;
                        shapes.Add(shape1);
                        GPShape shape2 = geopla.GenerateRandomGPShape(gridPoints[1], true, false, 2);
                        // Redraws the second shape until its area, rounded to one decimal, differs
                        // from the first; each rejected shape is destroyed before the next one is
                        // generated.
                        while (CompareArea(shape2, shape1) == 0)
                        {
                            shape2.DestroyGPShape();
                            shape2 = geopla.GenerateRandomGPShape(gridPoints[1], true, false, 2);
                        }
                        shape2.IsDestructable = false;
                        shapes.Add(shape2);
                        // Colliders are refreshed only once both shapes are final.
                        shape1.UpdateCollider();
                        shape2.UpdateCollider();
                    }
                    else
                    {
                        Vector2[] points1 = GetConvexeShapeForTop(gridPoints[0]);
                        geopla.MaxSelectableShapes = 1;
                        GPShape shape1 = _shapeGenerator.Generate(points1, GPVector2.Type.rubber, color, GPShape.PolygonTypes.none, isLocked, false, false, true);
                        shape1.IsDestructable = false;
                        // Both rectangles are built from gridPoints[0]; only the top one uses the
                        // given color, while the bottom one takes a random color button.
                        Vector2[] points2 = GetConvexeShapeForBottom(gridPoints[0]);
                        GPShape shape2 = _shapeGenerator.Generate(points2, GPVector2.Type.rubber, geopla.GetRandomColorButton(), GPShape.PolygonTypes.none, isLocked, false, false, true);
                        shape2.IsDestructable = false;
                        shapes.Add(shape1);
                        shapes.Add(shape2);
                        shape1.UpdateCollider();
                        shape2.UpdateCollider();
                    }
                    break;
                case D3Controller.StatementType.Figure:
                case D3Controller.StatementType.Parcel:
                case D3Controller.StatementType.FlagField:
                    switch (statement.variationType)
                    {
                        case D3Controller.VariationType.Convexe:
                            Vector2[] points1 = GetConvexeShapeFromPattern(gridPoints[0]);
                            geopla.MaxSelectableShapes = 1;
                            GPShape shape1 = _shapeGenerator.Generate(points1, GPVector2.Type.rubber, color, GPShape.PolygonTypes.none, isLocked, false, false, false);
                            shape1.IsDestructable = false;
                            shapes.Add(shape1);
                            shape1.UpdateCollider();
                            break;
                        case D3Controller.VariationType.NoConvexe:
                            Vector2[] points2 = GetNonConvexeShapeFromPattern(gridPoints[0]);
                            geopla.MaxSelectableShapes = 1;
                            GPShape shape2 = _shapeGenerator.Generate(points2, GPVector2.Type.rubber, color, GPShape.PolygonTypes.none, isLocked, false, false, false);
                            shape2.IsDestructable = false;
                            shapes.Add(shape2);
                            shape2.UpdateCollider();
                            break;
                        default:
                            Vector2[] points = GetNonConvexeShapeFromPattern(gridPoints[0]);
                            geopla.MaxSelectableShapes = 1;
                            // Builds a square through the geoboard in a random color, locked
                            // regardless of the isLocked argument.
                            GPShape shape = geopla.CreateGPShape(GPVector2.Type.rubber, GPShape.PolygonTypes.square, geopla.GetRandomColorButton(), gridPoints[0], isLocked: true, false);
                            shape.IsDestructable = false;
                            shape.UpdateCollider();
                            shapes.Add(shape);
                            break;
                    }
                    break;
            }

            return shapes;
        }

        /// <summary>
        /// Shoelace formula over the vertices in grid units. Vertices come from walking
        /// RightAdjacentVector from the first edge and taking each edge's start point A, rounded to
        /// two decimals and then divided by MinGPVertexDistance. The array is sized by VertexsCount
        /// but filled once per edge, so those two counts must agree. For example, with spacing 0.5
        /// and world corners (0,0),(1,0),(1,1),(0,1), the grid points are (0,0),(2,0),(2,2),(0,2),
        /// the sums are 8 and 0, and the area is |8-0|/2 = 4.
        /// </summary>
        public float CalculateAreaOfShape(GPShape shape)
        {
            float area = 0;
            float product = 0;
            Vector2[] convexeVerticesDiv = new Vector2[shape.VertexsCount];
            GPVector2 edge = shape.VectorsList[0];
            for (int i = 0; i < shape.VectorsList.Count; i++)
            {
                convexeVerticesDiv[i].x = (float)System.Math.Round(edge.A.transform.position.x, 2);
                convexeVerticesDiv[i].y = (float)System.Math.Round(edge.A.transform.position.y, 2);
                edge = edge.RightAdjacentVector;
            }
            for (int i = 0; i < convexeVerticesDiv.Length; i++)
            {
                convexeVerticesDiv[i].x /= GPGridController.Instance.MinGPVertexDistance;
                convexeVerticesDiv[i].y /= GPGridController.Instance.MinGPVertexDistance;
            }
            for (int i = 0; i < convexeVerticesDiv.Length; i++)
            {
                area += convexeVerticesDiv[i].x * convexeVerticesDiv[(i + 1) % convexeVerticesDiv.Length].y;
                product += convexeVerticesDiv[(i + 1) % convexeVerticesDiv.Length].x * convexeVerticesDiv[i].y;
            }

            // The absolute value makes the result independent of whether the vertices wind
            // clockwise or counterclockwise.
            return Mathf.Abs((area - product) / 2);

        }
        /// <summary>
        /// Both areas pass through RoundToDecimalPoints with one decimal before comparing; 1 means
        /// the first shape is larger, 0 equal and -1 smaller. The initial -1 survives only when
        /// none of the three tests holds, as with a NaN area.
        /// </summary>
        public int CompareArea(GPShape shapeSelected, GPShape otherShape)
        {
            int comparison = -1;
            float selectedArea = Utils.UtilFunctions.RoundToDecimalPoints(CalculateAreaOfShape(shapeSelected), 1);
            float otherArea = Utils.UtilFunctions.RoundToDecimalPoints(CalculateAreaOfShape(otherShape), 1);

            if (selectedArea > otherArea)
            {
                comparison = 1;
            }
            else if (selectedArea == otherArea)
            {
                comparison = 0;
            }
            else if (selectedArea < otherArea)
            {
                comparison = -1;
            }
            return comparison;
        }

        private Vector2[] GetConvexeShapeFromPattern(Vector2[][] gridPoints)
        {
            Vector2[] points;

            // The integer Random.Range excludes its upper bound, so any template index can come
            // up; an empty template array yields 0 and the access below throws.
            int patternIndex = Random.Range(0, _convexeShapes.Length);

            // Returns the origin plus one point per offset. For example, origin (1,1) with offsets
            // (2,0),(2,2),(0,2) gives cells (1,1),(3,1),(3,3),(1,3), each mapped through
            // gridPoints[y][x].
            points = new Vector2[_convexeShapes[patternIndex].offsetsInOrder.Length + 1];
            points[0] = _convexeShapes[patternIndex].originPoint;

            points[0] = gridPoints[(int)points[0].y][(int)points[0].x];
            for (int i = 0; i < _convexeShapes[patternIndex].offsetsInOrder.Length; i++)
            {
                points[i + 1] = _convexeShapes[patternIndex].originPoint;
                points[i + 1] += _convexeShapes[patternIndex].offsetsInOrder[i];
                // The casts truncate, so every origin-plus-offset has to land on whole indices
                // inside gridPoints.
                points[i + 1] = gridPoints[(int)points[i + 1].y][(int)points[i + 1].x];
            }

            return points;
        }
        /// <summary>
        /// Builds points the same way as the convex helper, but from the non-convex templates.
        /// </summary>
        private Vector2[] GetNonConvexeShapeFromPattern(Vector2[][] gridPoints)
        {
            Vector2[] points;

            int patternIndex = Random.Range(0, _nonConvexeShapes.Length);

            points = new Vector2[_nonConvexeShapes[patternIndex].offsetsInOrder.Length + 1];
            points[0] = _nonConvexeShapes[patternIndex].originPoint;

            points[0] = gridPoints[(int)points[0].y][(int)points[0].x];

            for (int i = 0; i < _nonConvexeShapes[patternIndex].offsetsInOrder.Length; i++)
            {
                points[i + 1] = _nonConvexeShapes[patternIndex].originPoint;
                points[i + 1] += _nonConvexeShapes[patternIndex].offsetsInOrder[i];
                points[i + 1] = gridPoints[(int)points[i + 1].y][(int)points[i + 1].x];
            }

            return points;
        }

        private Vector2[] GetConvexeShapeForTop(Vector2[][] gridPoints)
        {
            Vector2[] points;

            int shapeIndex = Random.Range(0, _rectangleShapesTop.Length);

            // Needs at least two top templates: after the first call, a single template always
            // equals the previous pick.
            while (shapeIndex == previousTopShape)
            {
                shapeIndex = Random.Range(0, _rectangleShapesTop.Length);
            }
            previousTopShape = shapeIndex;

            points = new Vector2[_rectangleShapesTop[shapeIndex].offsetsInOrder.Length + 1];
            points[0] = _rectangleShapesTop[shapeIndex].originPoint;

            points[0] = gridPoints[(int)points[0].y][(int)points[0].x];
            for (int i = 0; i < _rectangleShapesTop[shapeIndex].offsetsInOrder.Length; i++)
            {
                points[i + 1] = _rectangleShapesTop[shapeIndex].originPoint;
                points[i + 1] += _rectangleShapesTop[shapeIndex].offsetsInOrder[i];
                points[i + 1] = gridPoints[(int)points[i + 1].y][(int)points[i + 1].x];
            }

            return points;
        }

        private Vector2[] GetConvexeShapeForBottom(Vector2[][] gridPoints)
        {
            Vector2[] points;

            int shapeIndex = Random.Range(0, _rectangleShapesBottom.Length);

            // Same rule as for the top templates: repeats the draw until the index differs from
            // the last bottom pick.
            while (shapeIndex == previousBottomShape)
            {
                shapeIndex = Random.Range(0, _rectangleShapesBottom.Length);
            }
            previousBottomShape = shapeIndex;

            points = new Vector2[_rectangleShapesBottom[shapeIndex].offsetsInOrder.Length + 1];
            points[0] = _rectangleShapesBottom[shapeIndex].originPoint;

            points[0] = gridPoints[(int)points[0].y][(int)points[0].x];
            for (int i = 0; i < _rectangleShapesBottom[shapeIndex].offsetsInOrder.Length; i++)
            {
                points[i + 1] = _rectangleShapesBottom[shapeIndex].originPoint;
                points[i + 1] += _rectangleShapesBottom[shapeIndex].offsetsInOrder[i];
                points[i + 1] = gridPoints[(int)points[i + 1].y][(int)points[i + 1].x];
            }

            return points;
        }
    }
}
