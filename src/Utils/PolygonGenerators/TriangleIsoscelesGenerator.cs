/*
 * Builds an isosceles triangle as grid indices, then passes it through TransformShape and
 * SubgridPointsToGridPoints. Rectangular grids get a fixed triangle with an odd base and the apex
 * above its centre. Square grids pick at random between two layouts whose equal sides come from
 * symmetry about a diagonal.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleIsoscelesGenerator : IPolygonGenerator
    {
        private const int TRIANGLE_VERTEXES = 3;

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length <= 1 || gridPoints[0].Length <= 1)
            {
                throw new System.Exception("Can not generate an Isosceles triangle inside this grid");
            }
            Vector2[] vertexPositions = new Vector2[TRIANGLE_VERTEXES];

            int gridSizeX = gridPoints.Length;
            int gridSizeY = gridPoints[0].Length;
            int gridSizeGreater = Mathf.Max(gridSizeX, gridSizeY);
            int gridSizeSmaller = Mathf.Min(gridSizeX, gridSizeY);

            if(gridSizeGreater != gridSizeSmaller)
            {
                int gridSizeChangeForEvenSquare =gridSizeGreater;
                if(gridSizeGreater % 2 == 0)
                    gridSizeChangeForEvenSquare = gridSizeGreater - 1;

                // When y is the longer side, the values swap: the base takes the width and the
                // odd-adjusted length becomes the height. A 4 by 7 grid gives base 3, height 7 and
                // vertices (0,0), (1,6), (2,0).
                if(gridSizeGreater != gridSizeX)
                {
                    int temp = gridSizeChangeForEvenSquare;
                    gridSizeGreater = gridSizeSmaller;
                    gridSizeSmaller = temp;
                }
                // The base width is kept odd so the apex sits at its centre.
                if(gridSizeGreater % 2 == 0)
                    gridSizeGreater = gridSizeGreater - 1;

                vertexPositions[0] = new Vector2(0,0);
                vertexPositions[1] = new Vector2((gridSizeGreater-1)/2,gridSizeSmaller-1);
                vertexPositions[2] = new Vector2(gridSizeGreater - 1, 0);
            }
            else
            {
                // m in 0..n/2-1 puts the third vertex on the line x + y = n-1, the same distance
                // from (0,0) and (n-1,n-1). With n = 5 and m = 1, (3,1) is sqrt 10 from each.
                int middlePoint = Random.Range(0,gridSizeGreater/2);
                if (Random.value < 0.5f)
                {
                    vertexPositions[0] = new Vector2(0,0);
                    vertexPositions[1] = new Vector2(gridSizeGreater-1,gridSizeGreater-1);
                    vertexPositions[2] = new Vector2(gridSizeGreater-1-middlePoint,middlePoint);
                }
                else
                {
                    // (0,k) and (k,0) mirror each other across the diagonal, so both lie the same
                    // distance from the apex at (n-1,n-1).
                    int middlePoint2 = Random.Range(1,gridSizeGreater-1);
                    vertexPositions[0] = new Vector2(0,middlePoint2);
                    vertexPositions[1] = new Vector2(gridSizeGreater-1,gridSizeGreater-1);
                    vertexPositions[2] = new Vector2(middlePoint2,0);
                }
                
            }
                
            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
