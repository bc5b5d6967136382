/*
 * Builds a four-vertex outline from grid indices, using the outer array index as x and the inner
 * index as y, then passes it through TransformShape and SubgridPointsToGridPoints. Square grids
 * pick at random between two layouts. Other grids reuse the first layout, with its right-side
 * range taken from the height.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TrapeziusGenerator : IPolygonGenerator
    {
        private const int TRAPEZIUS_VERTEXES = 4;

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Needs at least two columns and three rows; smaller grids throw.
            if (gridPoints.Length <= 1 || gridPoints[0].Length <= 2)
            {
                throw new System.Exception("Cannot Generate a Trapezius in this grid.");
            }

            Vector2[] vertexPositions = new Vector2[TRAPEZIUS_VERTEXES];

            int gridWitdh = gridPoints.Length;
            int gridHeight = gridPoints[0].Length;

            if (gridWitdh == gridHeight)
            {
                if (Random.value<0.5f)
                {
                    int randomPositionInRightSizeMin;
                    int randomPositionInRightSizeMax;

                    // Integer Random.Range excludes its upper bound, so for w = 5 the lower right
                    // vertex gets y 2 or 3 and the upper right vertex lies above it.
                    randomPositionInRightSizeMin = Random.Range((gridWitdh-1)/2, gridWitdh-1);
                    randomPositionInRightSizeMax = Random.Range(randomPositionInRightSizeMin+1, gridWitdh-1);

                    // Index order 0 to 3 walks the outline: left bottom, left top, upper right,
                    // lower right.
                    vertexPositions[0] = new Vector2(0, 0);
                    vertexPositions[1] = new Vector2(0, gridWitdh-1);
                    vertexPositions[3] = new Vector2(gridWitdh-1, randomPositionInRightSizeMin);
                    vertexPositions[2] = new Vector2(gridWitdh-1, randomPositionInRightSizeMax);
                }
                else
                {
                    int randomPostisionInLeftSide;

                    // d falls in 1..w-3. With w = 5 and d = 2 the vertices are (0,0), (4,4),
                    // (4,2), (2,0), which gives two sides parallel to the diagonal.
                    randomPostisionInLeftSide = Random.Range(1, gridWitdh-2);

                    vertexPositions[0] = new Vector2(0, 0);
                    vertexPositions[1] = new Vector2(gridWitdh-1, gridWitdh-1);
                    vertexPositions[3] = new Vector2(gridWitdh-1-randomPostisionInLeftSide, 0);
                    vertexPositions[2] = new Vector2(gridWitdh-1, randomPostisionInLeftSide);           
                }

            }
            else
            {
                int randomPositionInRightSizeMin;
                int randomPositionInRightSizeMax;

                randomPositionInRightSizeMin = Random.Range((gridHeight-1)/2, gridHeight-1);
                randomPositionInRightSizeMax = Random.Range(randomPositionInRightSizeMin+1, gridHeight-1);

                vertexPositions[0] = new Vector2(0, 0);
                vertexPositions[1] = new Vector2(0, gridHeight-1);
                vertexPositions[3] = new Vector2(gridWitdh-1, randomPositionInRightSizeMin);
                vertexPositions[2] = new Vector2(gridWitdh-1, randomPositionInRightSizeMax);
            }

            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
