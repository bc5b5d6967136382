/*
 * Builds a rectangle tilted off the grid axes, with one corner on each edge of the square index
 * block of side min(gridPoints.Length, gridPoints[0].Length), then randomly turns or mirrors it
 * and maps the indices to grid positions.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class NonOrthogonalRectangleGenerator : IPolygonGenerator
    {
        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            Vector2[] vertexPositions = new Vector2[4];
            if (gridPoints.Length <= 3 || gridPoints[0].Length <= 3)
            {
                throw new System.Exception("Can not generate a non orthogonal rectangle inside this grid");
            }
            int minDimension = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
            // The exclusive upper bound is already floored by int division. Side 4 or 5 forces x =
            // 1, which gives corners (0,1), (2,3), (3,2), (1,0) for side 4, while side 6 allows x
            // to be 1 or 2.
            int x = Random.Range(1, (int)System.Math.Truncate((decimal)(minDimension / 2)));
            vertexPositions[0] = new Vector2(0, x);
            vertexPositions[1] = new Vector2(minDimension - 1 - x, minDimension - 1);
            vertexPositions[2] = new Vector2(minDimension - 1, minDimension - 1 - x);
            vertexPositions[3] = new Vector2(x, 0);
            return PolygonTransformationController.SubgridPointsToGridPoints(PolygonTransformationController.TransformShape(vertexPositions, gridPoints)
            , gridPoints);
        }
    }
}
