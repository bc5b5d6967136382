/*
 * Builds a right triangle as grid indices and passes it through TransformShape and
 * SubgridPointsToGridPoints. Most grids use (0,0), (w-1,h-1) and (w-1,0), with the right angle at
 * (w-1,0). Three listed sizes put the apex above the middle of the base instead.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleRectangleGenerator : IPolygonGenerator
    {
        private const int TRIANGLE_VERTEXES = 3;

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length <= 1 || gridPoints[0].Length <= 1)
            {
                throw new System.Exception("Can not generate a rectangle triangle inside this grid");
            }
            Vector2[] vertexPositions = new Vector2[TRIANGLE_VERTEXES];

            if (gridPoints.Length == gridPoints[0].Length)
            {
                int gridSize = gridPoints.Length; 

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2(gridSize-1,gridSize-1);
                vertexPositions[2] = new Vector2(gridSize-1,0);
            }
            else if((gridPoints.Length == 3 && gridPoints[0].Length == 2) ||
                (gridPoints.Length == 5 && gridPoints[0].Length == 3) || (gridPoints.Length == 7 && gridPoints[0].Length == 4))
            {
                int gridSizeX = gridPoints.Length;
                int gridSizeY = gridPoints[0].Length;

                vertexPositions[0] = new Vector2(0,0);
                // For the 3x2, 5x3 and 7x4 grids the apex ((w-1)/2, h-1) stands as high as half
                // the base is long. Both base angles are then 45 degrees and the right angle sits
                // at the apex; 5x3 gives (0,0), (2,2), (4,0).
                vertexPositions[1] = new Vector2((gridSizeX - 1)/2,gridSizeY-1);
                vertexPositions[2] = new Vector2(gridSizeX-1,0);
            }
            else
            {
                int gridSizeX = gridPoints.Length;
                int gridSizeY = gridPoints[0].Length;

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2(gridSizeX-1,gridSizeY-1);
                vertexPositions[2] = new Vector2(gridSizeX-1,0);
            }

            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
