/*
 * Builds an axis-aligned rectangle from (0,0) with width d2 along x and height d1 along y, drawn
 * until the two differ. It then randomly turns or mirrors the rectangle and maps the indices to
 * grid positions.
 */
using UnityEngine;


namespace Utils.PolygonGenerators
{
    public class RectangleGenerator : IPolygonGenerator
    {
        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            Vector2[] vertexPositions = new Vector2[4];
            // Throws only when both tests hold, so one length of at least 3 and the other of at
            // least 2 passes. For example, in a 3 by 2 subgrid d1 must be 1, so the loop retries
            // until d2 is 2.
            if (gridPoints.Length <= 1 || gridPoints[0].Length <= 2)
            {
                if (gridPoints.Length <= 2 || gridPoints[0].Length <= 1)
                {
                    throw new System.Exception("Can not generate a orthogonal rectangle inside this grid");
                }
            }
            vertexPositions[0] = Vector2.zero;
            int d1, d2;
            do
            {
                d1 = Random.Range(1, gridPoints[0].Length);
                d2 = Random.Range(1, gridPoints.Length);

            }
            while (d1 == d2);
            vertexPositions[1] = new Vector2(0, d1);
            vertexPositions[2] = new Vector2(d2, d1);
            vertexPositions[3] = new Vector2(d2, 0);
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions, gridPoints);
        }
    }
}
