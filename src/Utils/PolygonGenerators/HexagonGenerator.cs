/*
 * Picks a six-vertex shape from one of two fixed index tables, chosen by the grid's size. It
 * passes the chosen row's indices through PolygonTransformationController.TransformShape and then
 * SubgridPointsToGridPoints to produce the returned vertices. As in the heptagon generator,
 * IPolygonGenerator.Generate is implemented explicitly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class HexagonGenerator : IPolygonGenerator
    {
        private const int HEXAGON_VERTEXES = 6;
        private const int MAX_LENGTH = 4;

        /// <summary>
        /// x stays within 0 to 2 and y reaches 3, so this table expects 3 outer arrays of at least
        /// 4 points each. Its last four rows also appear in the 3x3 table, so those shapes can come
        /// from either table.
        /// </summary>
        private Vector2Int[][] _3x4Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,2), new Vector2Int(1,3), new Vector2Int(2,2),
            new Vector2Int(2,1), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(1,2), new Vector2Int(1,1),
            new Vector2Int(2,1), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,2), new Vector2Int(1,1),
            new Vector2Int(2,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,2), new Vector2Int(2,2), new Vector2Int(1,1),
            new Vector2Int(2,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,2),
            new Vector2Int(2,1), new Vector2Int(1,0) },
            
        };

        /// <summary>
        /// Indices stay within 0 to 2 on both axes.
        /// </summary>
        private Vector2Int[][] _3x3Options = new Vector2Int[][]
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,2), new Vector2Int(1,2), new Vector2Int(1,1),
            new Vector2Int(2,1), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,2), new Vector2Int(1,1),
            new Vector2Int(2,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,2), new Vector2Int(2,2), new Vector2Int(1,1),
            new Vector2Int(2,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,2),
            new Vector2Int(2,1), new Vector2Int(1,0) }
        };

        Vector2[] IPolygonGenerator.Generate( Vector2[][] gridPoints, params int[] polygonArgs)
        {
            if (gridPoints.Length < 3 || gridPoints[0].Length < 3)
            {
                throw new System.Exception("Its not possible to generate a polygon in this subgrid, there are no points enough");
            }

            var options = new Dictionary<int, Vector2Int[][]>();
            options.Add(3, _3x3Options);
            // Key 7 only labels the 3x4 table and is not a side length.
            options.Add(7, _3x4Options);

            Vector2[] optionFinal = new Vector2[HEXAGON_VERTEXES];
            Vector2Int[][] subgridOptions = null;

            //Lo que voy a hacer aca es verificar que la grilla de la subgrilla no sea mayor a 4 y desp a
            //ver cual combinacion de grillas tiene mayor cantidad de puntos posibles
            int subGridLength;
            // Traced cases: 3x3 gives 3, while 3x4, 4x3 and 4x4 give 7. Any side above 4 also
            // gives 7, so the 3x3 table is used only when both sides are exactly 3.
            if (gridPoints.Length <= 4 && gridPoints[0].Length <= 4)
            {
                if (gridPoints.Length < 4 && gridPoints[0].Length < 4)
                {
                    subGridLength = 3;
                }
                else
                {
                    subGridLength = 7;
                }
            }
            else
            {
                subGridLength = 7;
            }


            subgridOptions = options[subGridLength];

            // The upper bound is exclusive, so each row of the table is equally likely to be
            // picked.
            int optionSelected = UnityEngine.Random.Range(0, subgridOptions.Length);

            for (int i = 0; i < HEXAGON_VERTEXES; i++)
            {
                optionFinal[i] = subgridOptions[optionSelected][i];
            }

            optionFinal = PolygonTransformationController.TransformShape(optionFinal, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(optionFinal, gridPoints); ;
        }
    }
}
