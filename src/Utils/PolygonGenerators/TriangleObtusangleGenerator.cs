/*
 * Builds an obtuse triangle as grid indices from two base vertices on one edge and a third vertex
 * on the opposite edge, placed beyond the far base vertex. It then passes them through
 * TransformShape and SubgridPointsToGridPoints. Which edge holds the base depends on whether the
 * grid is square, wider or taller.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleObtusangleGenerator : IPolygonGenerator
    {
        private const int TRIANGLE_VERTEXES = 3;

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Throws only when both checks fail. A grid needs three columns and two rows, or two
            // columns and three rows.
            if (gridPoints.Length <= 2 || gridPoints[0].Length <= 1)
            {
                if (gridPoints.Length <= 1 || gridPoints[0].Length <= 2)
                {
                    throw new System.Exception("Can not generate an acutangle triangle inside this grid");
                }
            }
            Vector2[] vertexPositions = new Vector2[TRIANGLE_VERTEXES];

            if (gridPoints.Length == gridPoints[0].Length)
            {
                int gridSize = gridPoints.Length; 
                // Integer Random.Range keeps point1 in 1..n-2 and starts point2 at point1+1. With
                // n = 5 and point1 = 1, point2 is 2 or 3.
                int point1 = Random.Range(1,gridSize-1);
                int point2 = Random.Range(point1+1,gridSize-1);

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2(point2,gridSize-1);
                // With point2 > point1, the vector from (point1,0) to (0,0) and the vector to
                // (point2, n-1) have a negative dot product, so the angle at (point1,0) is obtuse.
                vertexPositions[2] = new Vector2(point1,0);

            }
            else if (gridPoints.Length > gridPoints[0].Length)
            {
               
                int gridSizeX = gridPoints.Length;
                int gridSizeY = gridPoints[0].Length;

                int point1 = Random.Range(1,gridSizeX-1);
                int point2 = Random.Range(point1+1,gridSizeX-1);

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2(point2, gridSizeY-1);
                vertexPositions[2] = new Vector2(point1,0);
            }
            else
            {
                // Here the width is smaller than the height. The base runs along the height and
                // the apex sits on the last column.
                int gridSize = gridPoints.Length; 
                int point1 = Random.Range(1,gridPoints[0].Length-1);
                int point2 = Random.Range(point1+1,gridPoints[0].Length-1);

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2(gridSize-1,point2);
                vertexPositions[2] = new Vector2(0,point1);
                
            }
                
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
