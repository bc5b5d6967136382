/*
 * Lays the square's corners out in subgrid units, then passes them through
 * PolygonTransformationController.TransformShape and SubgridPointsToGridPoints and returns the
 * latter's result.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    /// <summary>
    /// Builds an axis-aligned square with one corner at the origin and a random side that fits
    /// the subgrid.
    /// </summary>
    public class SquareGenerator : IPolygonGenerator
    {
        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length <= 1 || gridPoints[0].Length <= 1)
            {
                throw new System.Exception("Can not generate a square inside this grid");
            }
            // Random.Range with ints excludes its upper bound, so a 4 by 6 grid gives a side of 1,
            // 2 or 3; the guard above keeps this range non-empty.
            int side = Random.Range(1, Mathf.Min(gridPoints.Length, gridPoints[0].Length));
            Vector2[] vertexPositions = new Vector2[4];
            vertexPositions[0] = Vector2.zero;
            vertexPositions[1] = new Vector2(0, side);
            vertexPositions[2] = new Vector2(side, side);
            vertexPositions[3] = new Vector2(side, 0);
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions, gridPoints);
        }
    }
}
