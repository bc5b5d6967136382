/*
 * Holds the final steps the shape generators share. TransformShape randomly turns and mirrors
 * index vertices inside the subgrid, and SubgridPointsToGridPoints swaps each index pair for the
 * stored grid position. Both transforms write into the array they are given, so the caller's array
 * changes too.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public static class PolygonTransformationController
    {
        public static Vector2[] TransformShape(Vector2[] vertexPositions, Vector2[][] gridPoints)
        {
            vertexPositions = TurnShape(vertexPositions, gridPoints);
            vertexPositions = SymmetryShape(vertexPositions, gridPoints);
            return vertexPositions;
        }
        public static Vector2[] SubgridPointsToGridPoints(Vector2[] vertexPositions, Vector2[][] gridPoints)
        {
            Vector2[] transformedPoints = new Vector2[vertexPositions.Length];
            for (int i = 0; i < vertexPositions.Length; i++)
            {
                // Indices are truncated to int and must lie within gridPoints and gridPoints[x];
                // otherwise indexing throws IndexOutOfRangeException.
                transformedPoints[i] = gridPoints[(int)vertexPositions[i].x][(int)vertexPositions[i].y];
            }
            return transformedPoints;
        }
        static Vector2[] TurnShape(Vector2[] vertexPositions, Vector2[][] gridPoints)
        {
            Vector2[] transformedPolygon = vertexPositions;
            // A half chance of a quarter turn, only for square subgrids, because the turn swaps
            // the roles of x and y.
            if (Random.value < 0.5f && gridPoints.Length == gridPoints[0].Length)
            {
                int dimension = gridPoints[0].Length;
                for (int i = 0; i < transformedPolygon.Length; i++)
                {
                    // (x, y) becomes (d - 1 - y, x); with d = 4, (0,1) becomes (2,0).
                    transformedPolygon[i] = new Vector2(dimension - 1 - transformedPolygon[i].y, transformedPolygon[i].x);
                }
            }
            return transformedPolygon;
        }
        static Vector2[] SymmetryShape(Vector2[] vertexPositions, Vector2[][] gridPoints)
        {
            Vector2[] transformedPolygon = vertexPositions;
            // Each mirror is applied independently with a half chance, because int Random.Range
            // excludes 2.
            int verticalSymmetry = Random.Range(0, 2);
            int horizontalSymmetry = Random.Range(0, 2);
            if (verticalSymmetry > 0)
            {
                int dimension = gridPoints[0].Length;
                for (int i = 0; i < transformedPolygon.Length; i++)
                {
                    transformedPolygon[i] = new Vector2(transformedPolygon[i].x, dimension - 1 - transformedPolygon[i].y);
                }
            }

            if (horizontalSymmetry > 0)
            {
                int dimension = gridPoints.Length;
                for (int i = 0; i < transformedPolygon.Length; i++)
                {
                    transformedPolygon[i] = new Vector2(dimension - 1 - transformedPolygon[i].x, transformedPolygon[i].y);
                }
            }

            return transformedPolygon;
        }
    }

}
