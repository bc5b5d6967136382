/*
 * Picks a concave four-vertex shape from fixed index tables and returns the matching grid points.
 * Each table row lists four (x, y) pairs that are read as gridPoints[x][y]. Generate picks a table
 * from the grid's two dimensions, chooses a row uniformly at random and copies those four points
 * in row order. Every row starts at index (0, 0), so the shape always sits at the low-index corner
 * of the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class ConcaveQuadrilateralGenerator : IPolygonGenerator
    {
        private const int QUADRILATERAL_VERTEXES = 4;
        private const int MAX_LENGTH = 4;

        /// <summary>
        /// Indices stay within 0 to 2, so this table needs at least 3 by 3 points.
        /// </summary>
        private Vector2Int[][] _3x3Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(0,2), new Vector2Int(2,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(2,1), new Vector2Int(1,1) }
        };

        /// <summary>
        /// x reaches 3 and y reaches 2, so this table needs 4 outer arrays of at least 3 points
        /// each.
        /// </summary>
        private Vector2Int[][] _4x3Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(0,2), new Vector2Int(3,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(0,2), new Vector2Int(3,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(2,1), new Vector2Int(0,2), new Vector2Int(3,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(1,2), new Vector2Int(3,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(1,2), new Vector2Int(3,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(1,2), new Vector2Int(3,2) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(3,1), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(3,1), new Vector2Int(2,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(2,1), new Vector2Int(3,2), new Vector2Int(3,1) }
         };

        /// <summary>
        /// Both indices reach 3, so this table needs at least 4 by 4 points.
        /// </summary>
        private Vector2Int[][] _4x4Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,3), new Vector2Int(1,2) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,2), new Vector2Int(1,2) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,2), new Vector2Int(2,2) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,2), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,1), new Vector2Int(1,2) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,1), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,1), new Vector2Int(2,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,0), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,3), new Vector2Int(3,0), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,3), new Vector2Int(3,0), new Vector2Int(2,1) },
        };
        public Vector2[] Generate( Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length < 3 || gridPoints[0].Length < 3)
            {
                throw new System.Exception("Its not possible to generate a Concave Quadrilateral in this subgrid, there are not enough points");
            }

            // Key 7 is not a side length. It is the sum 4 + 3 computed below for a grid with 4
            // outer arrays of 3 points each.
            var options = new Dictionary<int,Vector2Int[][]>();
            options.Add(3, _3x3Options);
            options.Add(4, _4x4Options);
            options.Add(7, _4x3Options);

            Vector2[] optionFinal = new Vector2[QUADRILATERAL_VERTEXES];
            Vector2Int[][] subgridOptions = null;

            //Lo que voy a hacer aca es verificar que la grilla de la subgrilla no sea mayor a 4 y desp a
            //ver cual combinacion de grillas tiene mayor cantidad de puntos posibles

            int subGridLength;
            // Traced cases: 3x3 gives 3, 4x4 gives 4, 4x3 takes the greater-outer branch and gives
            // 7, and 3x4 gives the smaller side, 3. With any side above 4, the smaller side capped
            // at 4 is used, so 6x3 gives 3 and 5x5 gives 4.
            if (gridPoints.Length <= 4 && gridPoints[0].Length <= 4)
            {
                if (gridPoints.Length == gridPoints[0].Length)
                {
                    subGridLength = gridPoints.Length;
                }
                else if (gridPoints.Length > gridPoints[0].Length)
                {
                    subGridLength = gridPoints.Length + gridPoints[0].Length;
                }
                else
                {
                    int min = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                    subGridLength = Mathf.Min(MAX_LENGTH, min);    
                }
            }
            else
            {
                int min = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                subGridLength = Mathf.Min(MAX_LENGTH, min);              
            }


            subgridOptions = options[subGridLength];

            // Random.Range with int arguments excludes the upper bound, so every row index it
            // returns is valid.
            int optionSelected = UnityEngine.Random.Range(0, subgridOptions.Length);

            for (int i = 0; i < QUADRILATERAL_VERTEXES; i++)
            {
                // Points are copied straight from the grid with no further transformation, unlike
                // the heptagon and hexagon generators.
                optionFinal[i] = gridPoints[subgridOptions[optionSelected][i].x][subgridOptions[optionSelected][i].y];
            }

            return optionFinal;
        }
    }
}
