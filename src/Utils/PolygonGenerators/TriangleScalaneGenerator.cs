/*
 * Builds a scalene triangle from three random grid-index vertices: one on the left column, one on
 * the bottom row and one on the right column. It redraws them until HasAllSidesDifferent accepts
 * them, then passes them through TransformShape and SubgridPointsToGridPoints.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleScalaneGenerator : IPolygonGenerator
    {
        private const int TRIANGLE_VERTEXES = 3;
        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Needs at least three columns and two rows; smaller grids throw.
            if (gridPoints.Length <= 2 || gridPoints[0].Length <= 1)
            {
                throw new System.Exception("Can not generate an scalane triangle inside this grid");
            }
            Vector2[] vertexPositions = new Vector2[TRIANGLE_VERTEXES];
            int gridSizeX = gridPoints.Length;
            int gridSizeY = gridPoints[0].Length;

            // Upper bounds are exclusive, so the left vertex gets y in 0..h-1, the bottom vertex x
            // in 1..w-1 and the right vertex y in 1..h-1. The three vertices are therefore always
            // distinct points.
            int gridRandomPoint = Random.Range(0,gridSizeY);
            int gridRandomPoint2 = Random.Range(1, gridSizeX);
            int gridRandomPoint3 = Random.Range(1,gridSizeY);

            vertexPositions[0] = new Vector2(0, gridRandomPoint);
            vertexPositions[1] = new Vector2(gridRandomPoint2, 0);
            vertexPositions[2] = new Vector2(gridSizeX - 1, gridRandomPoint3);

            // When two sides match at 2 decimals, the vertices are drawn again until all sides differ.
            while (!HasAllSidesDifferent(vertexPositions))
            {
                gridRandomPoint = Random.Range(0, gridSizeY);
                gridRandomPoint2 = Random.Range(1, gridSizeX);
                gridRandomPoint3 = Random.Range(1, gridSizeY);
                vertexPositions[0] = new Vector2(0, gridRandomPoint);
                vertexPositions[1] = new Vector2(gridRandomPoint2, 0);
                vertexPositions[2] = new Vector2(gridSizeX - 1, gridRandomPoint3);
            }
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
            
        }
        /// <summary>
        /// Returns true only when no two side lengths, rounded to 2 decimals, are equal. For
        /// example, (0,0), (1,0), (2,1) give 1, 1.41 and 2.24 and pass, while (0,1), (1,0), (2,1)
        /// give 1.41, 1.41 and 2 and force a redraw.
        /// </summary>
        public bool HasAllSidesDifferent(Vector2[] triangleVertexPositions)
        {
            bool hasAllSidesDifferent = false;
            Vector3 sideALenght = (Vector3)triangleVertexPositions[1] - (Vector3)triangleVertexPositions[0];
            Vector3 sideBLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[1];
            Vector3 sideCLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[0];

            float iterativeSideALenght = (float)System.Math.Round(sideALenght.magnitude, 2);
            float iterativeSideBLenght = (float)System.Math.Round(sideBLenght.magnitude, 2);
            float iterativeSideCLenght = (float)System.Math.Round(sideCLenght.magnitude, 2);

            if (iterativeSideALenght != iterativeSideBLenght && iterativeSideALenght != iterativeSideCLenght
                    && iterativeSideBLenght != iterativeSideCLenght)
            {
                hasAllSidesDifferent = true;
            }
            return hasAllSidesDifferent;
        }
    }
}
