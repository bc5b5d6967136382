/*
 * Decides, for each shape on the geoplane, whether it meets the statement's condition, and
 * collects the indexes of those shapes and of the selected ones. The answer is then judged by
 * comparing the two index lists. Most conditions read the shape's own properties. The angle and
 * isosceles or scalene conditions instead measure the shape from its vertex positions, using the
 * two tolerances below.
 */
using System.Collections.Generic;
using System.Linq;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C4
{
    /// <summary>
    /// Checks a C4 statement: the shapes on the geoplane that meet the statement's condition are
    /// the expected answer, and the answer is right when exactly those shapes are selected.
    /// </summary>
    public class GeoplaC4StatementSG : MonoBehaviour
    {
        /// <summary>
        /// In degrees: an angle within 0.5 of 90 counts as right, so a shape with an 89.7 angle
        /// fails NoneRightAngle and Acutangle.
        /// </summary>
        private const float ANGLE_TOLERANCE = 0.5f;
        /// <summary>
        /// Two side lengths that differ by less than this, in vertex position units, count as
        /// equal.
        /// </summary>
        private const float LENGTH_TOLERANCE = 0.001f;

        /// <summary>
        /// validShapes is filled even when the answer is wrong, so callers can still see which
        /// shapes qualified.
        /// </summary>
        public bool IsInputOk(GPGeoplaController geoplane, C4Controller.Statement statement, out List<int> validShapes)
        {
            validShapes = new List<int>();
            for (int i = 0; i < geoplane.Shapes.Count; i++)
            {
                if (MeetsStatement(geoplane.Shapes[i], statement))
                {
                    validShapes.Add(i);
                }
            }

            var selected = new List<int>();
            for (int i = 0; i < geoplane.Shapes.Count; i++)
            {
                if (geoplane.Shapes[i].IsSelected)
                {
                    selected.Add(i);
                }
            }

            // Both lists are built in ascending index order, so SequenceEqual holds only when the
            // same set of shapes is selected. An empty selection fails even when no shape
            // qualifies.
            return selected.Count > 0 && selected.SequenceEqual(validShapes);
        }

        private static bool MeetsStatement(GPShape shape, C4Controller.Statement statement)
        {
            var targets = statement.statementTypeShape;
            // Only the first target type sets the side count; with no targets it is 0.
            var sides = targets != null && targets.Length > 0 ? GPShape.PolygonTypeSides(targets[0]) : 0;
            switch (statement.statementType)
            {
                case C4Controller.StatementType.PolygonOfTargetType:
                    return GPShape.IsPolygonType(targets, shape.PolygonType);
                case C4Controller.StatementType.PolygonsDifferentThanTargetsType:
                    return !GPShape.IsPolygonType(targets, shape.PolygonType);
                case C4Controller.StatementType.PolygonsWithSameSidesLength:
                    return shape.HasEqualSidesLength;
                case C4Controller.StatementType.PolygonsWithMinerSidesThanTarget:
                    return shape.SidesCount < sides;
                case C4Controller.StatementType.PolygonsWithTargetSides:
                    return shape.SidesCount == sides;
                case C4Controller.StatementType.PolygonsWithHigherSidesThanTarget:
                // The numeric and by-name variants compare side counts in the same way.
                case C4Controller.StatementType.PolygonsWithHigherSidesThanTargetByName:
                    return shape.SidesCount > sides;
                // The vertex conditions compare against the side count of the target type.
                case C4Controller.StatementType.PolygonWithVertexCountTarget:
                    return shape.VertexsCount == sides;
                case C4Controller.StatementType.PolygonWithVertexCountGreaterThanTarget:
                    return shape.VertexsCount > sides;
                case C4Controller.StatementType.RegularPolygonOfTargetType:
                    return GPShape.IsPolygonType(targets, shape.PolygonType) && shape.ShapeIsRegular;
                case C4Controller.StatementType.MinimumTwoParallelSides:
                    return shape.HasTwoParallelSides;
                case C4Controller.StatementType.NoneRightAngle:
                    // Every angle must be more than 0.5 away from 90; for example, 90.3 counts as
                    // right and fails the shape.
                    return Angles(shape).All(a => Mathf.Abs(a - 90f) > ANGLE_TOLERANCE);
                case C4Controller.StatementType.Obtusangle:
                    return Angles(shape).Any(a => a > 90f + ANGLE_TOLERANCE);
                case C4Controller.StatementType.Acutangle:
                    return Angles(shape).All(a => a < 90f - ANGLE_TOLERANCE);
                case C4Controller.StatementType.Isoceles:
                    // A triangle with sides 3, 3, 3 has three equal pairs, so an equilateral shape
                    // passes too.
                    return EqualSidePairs(shape) > 0;
                case C4Controller.StatementType.Escalens:
                    return EqualSidePairs(shape) == 0;
                case C4Controller.StatementType.Regular:
                    return shape.ShapeIsRegular;
                case C4Controller.StatementType.Irregular:
                    return !shape.ShapeIsRegular;
                case C4Controller.StatementType.Paralelogram:
                    return shape.IsParallelogram;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The inner angles, in degrees, at each vertex of the closed shape.
        /// </summary>
        private static List<float> Angles(GPShape shape)
        {
            var vertices = shape.VertexPositions;
            var angles = new List<float>();
            for (int i = 0; i < vertices.Length; i++)
            {
                // The modulo wraps around, so vertex 0 takes the last vertex as its previous one.
                // Vector2.Angle is unsigned and lies between 0 and 180, so a concave 270 vertex
                // reads as 90.
                var previous = vertices[(i + vertices.Length - 1) % vertices.Length] - vertices[i];
                var next = vertices[(i + 1) % vertices.Length] - vertices[i];
                angles.Add(Vector2.Angle(previous, next));
            }

            return angles;
        }

        private static int EqualSidePairs(GPShape shape)
        {
            var vertices = shape.VertexPositions;
            var lengths = new List<float>();
            for (int i = 0; i < vertices.Length; i++)
            {
                // Side i runs from vertex i to the next one, and the last side closes back to
                // vertex 0.
                lengths.Add(Vector2.Distance(vertices[i], vertices[(i + 1) % vertices.Length]));
            }

            var pairs = 0;
            for (int i = 0; i < lengths.Count; i++)
            {
                for (int j = i + 1; j < lengths.Count; j++)
                {
                    // Each unordered pair of sides is checked once, so n sides give at most
                    // n(n-1)/2 pairs.
                    if (Mathf.Abs(lengths[i] - lengths[j]) < LENGTH_TOLERANCE)
                    {
                        pairs++;
                    }
                }
            }

            return pairs;
        }
    }
}
