using UnityEngine;

namespace Utils.PolygonGenerators
{
    /// <summary>
    /// Builds a tilted square: its corners lie on the sides of a square of side a + b of the
    /// subgrid, each a from one corner, so its sides run a across and b up.
    /// </summary>
    public class NonOrthogonalSquareGenerator : IPolygonGenerator
    {
        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length <= 2 || gridPoints[0].Length <= 2)
            {
                throw new System.Exception("Can not generate a non orthogonal square inside this grid");
            }
            int size = Mathf.Min(gridPoints.Length, gridPoints[0].Length) - 1;
            int side = Random.Range(2, size + 1);
            int a = Random.Range(1, side);
            Vector2[] vertexPositions = new Vector2[4];
            vertexPositions[0] = new Vector2(0, a);
            vertexPositions[1] = new Vector2(side - a, side);
            vertexPositions[2] = new Vector2(side, side - a);
            vertexPositions[3] = new Vector2(a, 0);
            return PolygonTransformationController.SubgridPointsToGridPoints(PolygonTransformationController.TransformShape(vertexPositions, gridPoints)
            , gridPoints);
        }
    }
}
