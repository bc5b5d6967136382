/*
 * Builds three vertices as grid indices around a randomised apex, then passes them through
 * TransformShape and SubgridPointsToGridPoints. Square grids choose at random between an
 * apex-on-top layout and a layout mirrored about the diagonal. Other grids put the base along the
 * bottom row and the apex on the top row.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleAcutangleGenerator : IPolygonGenerator
        {
            private const int TRIANGLE_VERTEXES = 3;

            public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
            {
                // Both sides need at least three points so the apex can sit strictly between the
                // corners.
                if (gridPoints.Length <= 2 || gridPoints[0].Length <= 2)
                {
                    throw new System.Exception("Can not generate an acutangle triangle inside this grid");
                }
                Vector2[] vertexPositions = new Vector2[TRIANGLE_VERTEXES];

                if (gridPoints.Length == gridPoints[0].Length)
                {
                    int gridSize = gridPoints.Length; 
                    // The integer upper bound is exclusive, so middlePoint is 1..gridSize-2; a
                    // size of 4 gives 1 or 2.
                    int middlePoint = Random.Range(1,gridSize-1);

                    if (Random.value < 0.5f)
                    {
                        vertexPositions[0] = new Vector2(0,0);
                        vertexPositions[1] = new Vector2(middlePoint,gridSize-1);
                        vertexPositions[2] = new Vector2(gridSize-1,0);
                    }
                    else
                    {
                        // The points (0, m) and (m, 0) mirror each other across the diagonal
                        // through the corner (gridSize-1, gridSize-1).
                        vertexPositions[0] = new Vector2(0,middlePoint);
                        vertexPositions[1] = new Vector2(gridSize-1,gridSize-1);
                        vertexPositions[2] = new Vector2(middlePoint,0);
                    }
                    
                }
                else
                {
                    int gridSizeX = gridPoints.Length;
                    int gridSizeY = gridPoints[0].Length;
                    // The apex column comes from the width; the height only sets the top row.
                    int middlePoint = Random.Range(1,gridSizeX-1);

                    vertexPositions[0] = new Vector2(0,0);
                    vertexPositions[1] = new Vector2(middlePoint, gridSizeY-1);
                    vertexPositions[2] = new Vector2(gridSizeX-1,0);
                }

                vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
                return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
            }
        }
}
