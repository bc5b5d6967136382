/*
 * Builds a rhombus from index corners chosen by the subgrid's shape, then randomly turns or
 * mirrors it and maps the indices to grid positions.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class RhombusGenerator : IPolygonGenerator
    {

        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            Vector2[] vertexPositions = new Vector2[4];
            // For a square subgrid of side d the corners are (0,0), (1,d-2), (d-1,d-1), (d-2,1),
            // symmetric about the main diagonal; d = 4 gives (0,0), (1,2), (3,3), (2,1).
            if (gridPoints.Length == gridPoints[0].Length)
            {
                int dim = gridPoints.Length;
                vertexPositions[0] = Vector2.zero;
                vertexPositions[1] = new Vector2(1, dim - 2);
                vertexPositions[2] = new Vector2(dim - 1, dim - 1);
                vertexPositions[3] = new Vector2(dim - 2, 1);
            }
            else
            {
                // Odd lengths put the midpoints on whole indices, so the corners are the edge
                // midpoints. For example, 3 by 5 gives (0,2), (1,4), (2,2), (1,0).
                if (gridPoints.Length % 2 != 0 && gridPoints[0].Length % 2 != 0
                    && gridPoints.Length >= 3 && gridPoints[0].Length >= 5)
                {
                    int dimX = gridPoints.Length;
                    int dimY = gridPoints[0].Length;
                    vertexPositions[0] = new Vector2(0, (dimY - 1) / 2);
                    vertexPositions[1] = new Vector2((dimX - 1) / 2, dimY - 1);
                    vertexPositions[2] = new Vector2(dimX - 1, (dimY - 1) / 2);
                    vertexPositions[3] = new Vector2((dimX - 1) / 2, 0);
                }
                else
                {
                    // Other shapes use the square pattern on the shorter length; for example, 4 by
                    // 5 uses d = 4 at the low corner.
                    int dim = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                    vertexPositions[0] = Vector2.zero;
                    vertexPositions[1] = new Vector2(1, dim - 2);
                    vertexPositions[2] = new Vector2(dim - 1, dim - 1);
                    vertexPositions[3] = new Vector2(dim - 2, 1);
                }
            }
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions, gridPoints);
        }
    }
}
