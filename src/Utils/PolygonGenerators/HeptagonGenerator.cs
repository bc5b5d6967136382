/*
 * Picks a seven-vertex shape from fixed index tables for a 4x4 or 5x5 area and chooses one row at
 * random. It passes that row's indices through PolygonTransformationController.TransformShape and
 * then SubgridPointsToGridPoints, and returns the result. Generate is an explicit interface
 * implementation, so callers reach it only through an IPolygonGenerator reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class HeptagonGenerator : IPolygonGenerator
    {
        private const int HEPTAGON_VERTEXES = 7;
        private const int MAX_LENGTH = 5;

        /// <summary>
        /// Indices reach 3 on both axes.
        /// </summary>
        private Vector2Int[][] _4x4Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,2), new Vector2Int(1,3), new Vector2Int(2,3),
            new Vector2Int(3,2), new Vector2Int(3,1), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,2), new Vector2Int(0,3), new Vector2Int(2,3),
            new Vector2Int(3,2), new Vector2Int(3,1), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(1,3), new Vector2Int(2,3), new Vector2Int(2,2),
            new Vector2Int(3,2), new Vector2Int(3,1), new Vector2Int(1,0) },
        };

        /// <summary>
        /// Indices reach 4 on both axes.
        /// </summary>
        private Vector2Int[][] _5x5Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,1), new Vector2Int(1,3), new Vector2Int(3,4),
            new Vector2Int(4,3), new Vector2Int(3,1), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,2), new Vector2Int(2,4), new Vector2Int(3,4), new Vector2Int(4,3),
            new Vector2Int(4,2), new Vector2Int(3,0), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,2), new Vector2Int(1,4), new Vector2Int(3,4), new Vector2Int(4,2),
            new Vector2Int(3,0), new Vector2Int(1,0), new Vector2Int(2,2) },
        };

        Vector2[] IPolygonGenerator.Generate( Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Grids with fewer than 4 points on either side are rejected, so the size chosen below
            // is always 4 or 5.
            if (gridPoints.Length < 4 || gridPoints[0].Length < 4)
            {
                throw new System.Exception("Its not possible to generate a polygon in this subgrid, there are no points enough");
            }

            var options = new Dictionary<int, Vector2Int[][]>();
            options.Add(4,_4x4Options);
            options.Add(5,_5x5Options);

            Vector2[] optionFinal = new Vector2[HEPTAGON_VERTEXES];
            Vector2Int[][] subgridOptions = null;

            int subGridLength;
            // Both branches give the smaller side capped at 5: for example, 4x6 gives 4 and 7x9
            // gives 5.
            if (gridPoints.Length <= 5 && gridPoints[0].Length <= 5)
            {
                subGridLength = Mathf.Min(gridPoints.Length,gridPoints[0].Length);
            }
            else
            {
                int min = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                subGridLength = Mathf.Min(MAX_LENGTH, min);              
            }

            subgridOptions = options[subGridLength];

            int optionSelected = UnityEngine.Random.Range(0, subgridOptions.Length);

            for (int i = 0; i < HEPTAGON_VERTEXES; i++)
            {
                // Each Vector2Int converts implicitly to a Vector2 with the same integer
                // coordinates, so at this point the array still holds index coordinates, not grid
                // positions.
                optionFinal[i] = subgridOptions[optionSelected][i];
            }

            optionFinal = PolygonTransformationController.TransformShape(optionFinal, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(optionFinal, gridPoints); ;

        }
    }
}
