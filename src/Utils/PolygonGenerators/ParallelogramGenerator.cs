/*
 * Builds a parallelogram whose side on y = 0 runs from (0,0) to (x2 - x1, 0) and whose opposite
 * side at height y1 runs from x1 to x2, so both have length x2 - x1. It then randomly turns or
 * mirrors the shape and maps the indices to grid positions.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class ParallelogramGenerator : IPolygonGenerator
    {
        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length <= 2 || gridPoints[0].Length <= 2)
            {
                if (gridPoints.Length <= 2 || gridPoints[0].Length <= 2)
                {
                    throw new System.Exception("Cannot Generate a Prallelogram in this grid.");
                }
            }
            int subgridMaxX = gridPoints.Length;
            int subgridMaxY = gridPoints[0].Length;
            Vector2 v0 = Vector2.zero;
            // Stopping below gridPoints.Length - 1 leaves room for x2 > x1. For example, a 3 by 3
            // subgrid forces x1 = 1 and x2 = 2.
            int x1 = Random.Range(1, subgridMaxX - 1);
            int y1 = Random.Range(1, subgridMaxY);
            Vector2 v1 = new Vector2(x1, y1);

            int x2 = Random.Range(x1 + 1, subgridMaxX);
            int y2 = y1;
            Vector2 v2 = new Vector2(x2, y2);

            Vector2 v3 = new Vector2(x2 - x1, y2 - y1);
            Vector2[] vertexPositions = { v0, v1, v2, v3 };
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions, gridPoints);
        }
    }
}
