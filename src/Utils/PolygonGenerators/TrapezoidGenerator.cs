/*
 * Picks one of a few fixed four-vertex layouts that fit a 3, 4 or 5 wide square of grid indices,
 * copies it into the vertex array and passes it through TransformShape and
 * SubgridPointsToGridPoints. The table comes from the smaller grid side, capped at MAX_LENGTH, and
 * the row within it is chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Utils.PolygonGenerators
{
    public class TrapezoidGenerator : IPolygonGenerator
    {
        private const int TRAPEZOID_VERTEXES = 4;
        private const int MAX_LENGTH = 5;

        /// <summary>
        /// Each row is one layout of four (x, y) index pairs, all within 0..2, so it fits the
        /// lower-left 3 by 3 corner of the grid.
        /// </summary>
        private Vector2Int[][] _3x3Options = new Vector2Int[][]
        {
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(2,1), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,0), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,1), new Vector2Int(2,2), new Vector2Int(1,0)}
        };

        /// <summary>
        /// Coordinates here run 0..3, so each layout needs a 4 by 4 corner.
        /// </summary>
        private Vector2Int[][] _4x4Options = new Vector2Int[][]
        {
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(1,3), new Vector2Int(3,1), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,1), new Vector2Int(0,3), new Vector2Int(3,2), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,2), new Vector2Int(2,3), new Vector2Int(3,0), new Vector2Int(2,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,2), new Vector2Int(2,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(3,3), new Vector2Int(2,0)},
            new Vector2Int[]{new Vector2Int(0,1), new Vector2Int(2,3), new Vector2Int(3,1), new Vector2Int(1,0)}
        };

        /// <summary>
        /// Coordinates here run 0..4, so each layout needs a 5 by 5 corner.
        /// </summary>
        private Vector2Int[][] _5x5Options = new Vector2Int[][]
        {
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(2,4), new Vector2Int(4,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(4,3), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(1,4), new Vector2Int(4,2), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,1), new Vector2Int(1,4), new Vector2Int(4,2), new Vector2Int(1,0)},
            new Vector2Int[]{new Vector2Int(0,0), new Vector2Int(1,4), new Vector2Int(3,2), new Vector2Int(4,0)}
        };

        Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Both sides must hold at least three points, the size of the smallest table;
            // otherwise it throws.
            if (gridPoints.Length < 3 ||gridPoints[0].Length < 3)
            {
                throw new System.Exception("Its not possible to generate a Trapezoid in this subgrid, there are no points enough");
            }
            // Keys are the side length each table fits, so every trueSize from 3 to 5 finds an
            // entry.
            Dictionary<int,Vector2Int[][]>optionsList = new Dictionary<int, Vector2Int[][]>();
            optionsList.Add(3,_3x3Options);
            optionsList.Add(4,_4x4Options);
            optionsList.Add(5,_5x5Options);
            Vector2[] vertexPositions = new Vector2[TRAPEZOID_VERTEXES];

            Vector2Int[][] optionsToChoose = null;


            int trueSize;

            // Both branches give min(width, height) capped at 5. For example, a 4 by 7 grid gives
            // 4 and an 8 by 9 grid gives 5.
            if (gridPoints.Length <= MAX_LENGTH && gridPoints[0].Length <= MAX_LENGTH)
            {
                trueSize = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
            }
            else
            {
                int size = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                trueSize = Mathf.Min(MAX_LENGTH, size);
            }

            optionsToChoose = optionsList[trueSize]; 

            // Integer Random.Range excludes the upper bound, so any row of the table can be picked
            // and none past its end.
            int random = Random.Range(0, optionsToChoose.Length);
            for (int i = 0; i < TRAPEZOID_VERTEXES; i++)
            {
                // Vector2Int converts implicitly to Vector2, so this copy turns the integer
                // indices into floats.
                vertexPositions[i] = optionsToChoose[random][i];
            }

            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
