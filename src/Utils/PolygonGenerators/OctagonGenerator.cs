/*
 * Picks an octagon from fixed tables of 8 index points, then randomly turns or mirrors it and maps
 * the indices to grid positions. The table is chosen by a size code computed from the subgrid's
 * two lengths. A vertex's x indexes gridPoints and its y indexes gridPoints[0], so "x length"
 * below is gridPoints.Length and "y length" is gridPoints[0].Length. The tables are instance
 * fields, and the lookup dictionary is rebuilt on each call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class OctagonGenerator : IPolygonGenerator
    {
        /// <summary>
        /// Every table entry holds exactly this many points, which the copy loop relies on.
        /// </summary>
        private const int OCTAGON_VERTEXES_COUNTER = 8;
        private const int MAX_LENGTH = 5;

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            // Needs at least 3 along x and 4 along y. The bounds are not symmetric, so a 3 by 4
            // subgrid passes while 4 by 3 throws.
            if (gridPoints.Length < 3 || gridPoints[0].Length < 4)
            {
                throw new System.Exception("Its not possible to generate a polygon in this subgrid, there are no points enough");
            }
            // Keys are size codes, not side lengths. 4 and 5 are square tables. 7 (3 by 4), 8 (3
            // by 5) and 3 (x length 3 with y length of 6 or more) share the 3x4 table, and 9 (4 by
            // 5) uses the 4x5 table. Every code the branches below can produce has an entry.
            Dictionary<int, Vector2Int[][]> availableGrids = new Dictionary<int, Vector2Int[][]>();
            availableGrids.Add(4, _4x4Options);
            availableGrids.Add(5, _5x5Options);
            availableGrids.Add(7, _3x4Options);
            availableGrids.Add(9, _4x5Options);
            availableGrids.Add(8, _3x4Options);
            availableGrids.Add(3, _3x4Options);

            Vector2[] _pointsArray = new Vector2[OCTAGON_VERTEXES_COUNTER];
            Vector2Int[][] shapeSelected = null;
            int dimension;
            int optionSelected;
            // Only subgrids up to 5 on both sides can use the sum code; anything larger falls back
            // to a square table of side min(rows, columns, 5), or the 3x4 table when that side is 3.
            if (gridPoints.Length <= MAX_LENGTH && gridPoints[0].Length <= MAX_LENGTH)
            {
                // Only 4 by 4 and 5 by 5 reach here, because the y length is at least 4.
                if (gridPoints.Length == gridPoints[0].Length)
                {
                    dimension = gridPoints.Length;
                }
                else
                {
                    if (gridPoints.Length < gridPoints[0].Length)
                    {
                        // Fewer columns than rows gives the sum, e.g. 3 by 4 gives 7 and 4 by 5
                        // gives 9; 3 by 5 gives 8, which reuses the 3x4 table.
                        dimension = gridPoints.Length + gridPoints[0].Length;
                    }
                    else
                    {
                        // Here the x length is the larger one, which within the cap can only be 5
                        // by 4, giving 4.
                        var tmpDimension = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                        dimension = Mathf.Min(MAX_LENGTH, tmpDimension);
                    }
                }
            }
            else
            {
                // At least one length exceeds 5. For example, 3 by 7 gives 3, 6 by 4 gives 4, and
                // 8 by 9 gives 5.
                var tmpDimension = Mathf.Min(gridPoints.Length, gridPoints[0].Length);
                dimension = Mathf.Min(MAX_LENGTH, tmpDimension);
            }

            // Throws KeyNotFoundException when the computed dimension has no table; a 3 by 3 grid
            // would never reach this because of the check above.
            shapeSelected = availableGrids[dimension];
            // Int Random.Range excludes the upper bound, so each entry of the table is equally
            // likely. The 4x4 table has one entry, so code 4 always starts from the same shape
            // before the transforms.
            optionSelected = Random.Range(0, shapeSelected.Length);
            for (int i = 0; i < OCTAGON_VERTEXES_COUNTER; i++)
            {
                // The cast to Vector2 is needed because the transform helpers work on Vector2
                // arrays.
                _pointsArray[i] = (Vector2)shapeSelected[optionSelected][i];
            }
            // Turning happens only when both lengths match. Mirroring flips within each length, so
            // a 4x4 table inside a 5 by 4 subgrid can land shifted to x indices 1 to 4.
            _pointsArray = PolygonTransformationController.TransformShape(_pointsArray, gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(_pointsArray, gridPoints);
        }

        /// <summary>
        /// A single octagon in a 4 by 4 block, with two points on each edge and the corners cut.
        /// </summary>
        Vector2Int[][] _4x4Options =
        {
            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(3,2),
                              new Vector2Int(3,1),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)}
        };
        /// <summary>
        /// Three octagons with x in 0..3 and y in 0..4, used only for code 9 (4 by 5).
        /// </summary>
        Vector2Int[][] _4x5Options =
        {
            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,2),
                              new Vector2Int(1,4),
                              new Vector2Int(2,4),
                              new Vector2Int(3,2),
                              new Vector2Int(3,1),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)},
            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,2),
                              new Vector2Int(1,4),
                              new Vector2Int(2,4),
                              new Vector2Int(3,3),
                              new Vector2Int(3,2),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)},
            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,3),
                              new Vector2Int(1,4),
                              new Vector2Int(2,4),
                              new Vector2Int(3,3),
                              new Vector2Int(3,1),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)}
        };
        /// <summary>
        /// Three octagons with both indices in 0..4, used for code 5.
        /// </summary>
        Vector2Int[][] _5x5Options =
        {
            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,2),
                              new Vector2Int(2,4),
                              new Vector2Int(3,4),
                              new Vector2Int(4,3),
                              new Vector2Int(4,2),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,2),
                              new Vector2Int(2,4),
                              new Vector2Int(3,4),
                              new Vector2Int(4,3),
                              new Vector2Int(4,1),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,1),
                              new Vector2Int(0,3),
                              new Vector2Int(2,4),
                              new Vector2Int(3,4),
                              new Vector2Int(4,3),
                              new Vector2Int(4,1),
                              new Vector2Int(2,0),
                              new Vector2Int(1,0)},
        };
        /// <summary>
        /// Seven octagons with x in 0..2 and y in 0..3. They fit every subgrid whose code maps
        /// here: 3 by 4, 3 by 5, and 3 by 6 or more.
        /// </summary>
        Vector2Int[][] _3x4Options =
        {
            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,2),
                              new Vector2Int(1,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(2,1),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,1),
                              new Vector2Int(1,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(2,1),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,2),
                              new Vector2Int(1,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(2,2),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,1),
                              new Vector2Int(1,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(2,2),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(1,2),
                              new Vector2Int(2,1),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,2),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(1,2),
                              new Vector2Int(2,0),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},

            new Vector2Int[]{ new Vector2Int(0,0),
                              new Vector2Int(0,1),
                              new Vector2Int(1,3),
                              new Vector2Int(2,3),
                              new Vector2Int(1,2),
                              new Vector2Int(2,0),
                              new Vector2Int(1,1),
                              new Vector2Int(1,0)},
        };
    }
}
