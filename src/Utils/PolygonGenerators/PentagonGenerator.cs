/*
 * Picks a pentagon from fixed tables of 5 index points sized 3, 4 or 5, then randomly turns or
 * mirrors it and maps the indices to grid positions. The table is chosen by the shorter subgrid
 * length, capped at 5. A vertex's x indexes gridPoints and its y indexes gridPoints[0]. The lookup
 * dictionary is rebuilt on each call from the table fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class PentagonGenerator : IPolygonGenerator
    {
        private const int PENTAGON_VERTEXES_COUNTER = 5;
        private const int MAX_LENGTH = 5;

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IPolygonGenerator reference.
        /// </summary>
        UnityEngine.Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Both lengths must be at least 3, the size of the smallest table.
            if (gridPoints.Length < 3 || gridPoints[0].Length < 3)
            {
                throw new System.Exception("Its not possible to generate a polygon in this subgrid, there are no points enough");
            }
            Dictionary<int, Vector2Int[][]> availableGrids = new Dictionary<int, Vector2Int[][]>();
            availableGrids.Add(3, _3x3Options);
            availableGrids.Add(4, _4x4Options);
            availableGrids.Add(5, _5x5Options);

            Vector2[] _pointsArray = new Vector2[PENTAGON_VERTEXES_COUNTER];
            Vector2Int[][] shapeSelected = null;
            int dimension;
            int optionSelected;
            // Both branches give min(x length, y length, 5), so every result has a table. For
            // example, 4 by 4 gives 4, 3 by 8 gives 3, and 9 by 7 gives 5.
            if (gridPoints.Length <= MAX_LENGTH && gridPoints[0].Length <= MAX_LENGTH)
            {
                dimension = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
            }
            else
            {
                var tmpDimension = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                dimension = Mathf.Min(MAX_LENGTH, tmpDimension);
            }

            shapeSelected = availableGrids[dimension];
            // The tables hold 4, 7 and 5 options for sizes 3, 4 and 5, and each option is equally
            // likely.
            optionSelected = Random.Range(0, shapeSelected.Length);
            for (int i = 0; i < PENTAGON_VERTEXES_COUNTER; i++)
            {
                // Copies exactly 5 points, because every entry holds 5. The cast to Vector2 suits
                // the transform helpers.
                _pointsArray[i] = (Vector2)shapeSelected[optionSelected][i];
            }
            // A table smaller than the subgrid sits at index 0 on the longer axis. A mirror moves
            // it to the far end; for example, y becomes 7 - y in a 3 by 8 subgrid. Turning is
            // skipped because the lengths differ.
            _pointsArray = PolygonTransformationController.TransformShape(_pointsArray, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(_pointsArray, gridPoints);
        }

        /// <summary>
        /// Pentagons with both indices in 0..2, used when the shorter length is 3.
        /// </summary>
        Vector2Int[][] _3x3Options =
        {
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,1), new Vector2Int(0,2), new Vector2Int(2,2), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(2,2), new Vector2Int(2,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(1,0), new Vector2Int(1,1), new Vector2Int(0,2), new Vector2Int(2,2), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(1,2), new Vector2Int(1,1), new Vector2Int(2,1), new Vector2Int(1,0) }
        };

        /// <summary>
        /// Seven pentagons with indices in 0..3, used when the shorter length is 4.
        /// </summary>
        Vector2Int[][] _4x4Options =
        {
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,3), new Vector2Int(2,3), new Vector2Int(3,1),new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(2,3), new Vector2Int(3,2), new Vector2Int(3,1), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,2), new Vector2Int(2,3), new Vector2Int(3,3), new Vector2Int(3,0), new Vector2Int(1,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,3), new Vector2Int(2,2), new Vector2Int(2,1) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(0,3), new Vector2Int(3,3), new Vector2Int(1,2), new Vector2Int(2,0) },
            new Vector2Int[] { new Vector2Int(0,0), new Vector2Int(1,3), new Vector2Int(2,3), new Vector2Int(3,1), new Vector2Int(1,1) },
            new Vector2Int[] { new Vector2Int(0,1), new Vector2Int(0,2), new Vector2Int(1,3), new Vector2Int(3,2), new Vector2Int(2,0) },
        };

        /// <summary>
        /// Five pentagons with indices in 0..4, used when the shorter length is 5 or more.
        /// </summary>
        Vector2Int[][] _5x5Options =
        {
            new Vector2Int[]{ new Vector2Int(0,0),
                                new Vector2Int(0,2),
                                new Vector2Int(1,4),
                                new Vector2Int(4,1),
                                new Vector2Int(2,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                                new Vector2Int(0,3),
                                new Vector2Int(2,4),
                                new Vector2Int(4,2),
                                new Vector2Int(4,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                                new Vector2Int(1,4),
                                new Vector2Int(4,4),
                                new Vector2Int(4,1),
                                new Vector2Int(2,0)},

            new Vector2Int[]{ new Vector2Int(0,1),
                                new Vector2Int(0,4),
                                new Vector2Int(3,4),
                                new Vector2Int(4,1),
                                new Vector2Int(3,0)},

            new Vector2Int[]{ new Vector2Int(0,2),
                                new Vector2Int(2,4),
                                new Vector2Int(4,3),
                                new Vector2Int(4,1),
                                new Vector2Int(2,0)},
        };
    }
}
