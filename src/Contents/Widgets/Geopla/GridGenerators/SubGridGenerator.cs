/*
 * Cuts a flat, row-major array of grid points into rectangular subgrids, each returned as a jagged
 * Vector2 array whose outer index is the row and whose inner index is the column. SubDivide works
 * on a grid of any size. It picks random cut positions along each axis and copies every cell range
 * through GetSubGrid, so its subgrids tile the grid without overlap. NewSubDivide instead switches
 * on SubDivisionType to fixed layouts: a 6-wide grid for D3 and the two segment layouts, a 10-wide
 * grid for the segment-number layouts, a 12-wide grid for the polygon-count layouts, and
 * caller-given dimensions for VectorSubGrid. The class has no instance fields, every
 * list-returning method builds a fresh list, and all randomness comes from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.Geopla.GridGenerators
{
    public class SubGridGenerator
    {
        // Since we generate with minimum points our Grid will have at least 1 slightly bigger subgrid for level design
        private const int MIN_POINTS_PER_SUBGRID = 5;

        /// <summary>
        /// Besides being the row-split total, this is the row length used as the index stride by
        /// the six-to-nine polygon layouts. It is also the sum that the three widths drawn in
        /// NewSubDivide reach, so those layouts read a 12 by 12 block.
        /// </summary>
        private const int
            ROW_COUNT_SELECT =
                12; // how many rows per segment; rows are split randomly in two parts or as 4,4,4 or 3,4,5.

        /// <summary>
        /// Row length used as the index stride by D3, FirstSegment and SecondSegment, whose parts
        /// all fit inside a 6 by 6 block.
        /// </summary>
        private const int
            SEGMENT_COLUMNS_AND_ROWS =
                6; // how many points per row and column in the segment grid

        /// <summary>
        /// Returns divisions.x times divisions.y subgrids. gridBounds.x is the point count per row
        /// and gridBounds.y the row count, and gridPoints must hold gridBounds.x times gridBounds.y
        /// points stored row by row. Each subgrid spans at least minPointsPerSubGrid points along
        /// each axis.
        /// </summary>
        public List<Vector2[][]> SubDivide(Vector2[] gridPoints, Vector2 gridBounds, Vector2 divisions,
            int minPointsPerSubGrid = MIN_POINTS_PER_SUBGRID)
        {
            var rows = new List<Vector2[][]>();

            // Each entry is the inclusive last index of one part along that axis. The final part
            // always ends at the grid edge, so there is one cut fewer than divisions.
            var xSubLimits = new int[(int) divisions.x - 1];
            var ySubLimits = new int[(int) divisions.y - 1];

            // The lowest allowed cut is currentLowestLimit + 1, so the first cut is at least
            // minPointsPerSubGrid - 1, and the first part (0 to the cut) holds at least
            // minPointsPerSubGrid points. The first upper bound is exclusive in int Random.Range,
            // so it leaves at least (divisions.x - 1) * minPointsPerSubGrid points after the
            // latest possible first cut.
            int currentLowestLimit = minPointsPerSubGrid - 2;
            int currentMaxLimit =
                (int) gridBounds.x - ((int) divisions.x - 1) *
                minPointsPerSubGrid; // intentionally assigned to Max so that the loop works in next step
            for (int i = 0; i < divisions.x - 1; i++)
            {
                // Example: width 12, two divisions and minimum 5 give a range of 4 to 6, since the
                // bound 7 is excluded. The left part then holds 5 to 7 points, and the right part,
                // from cut + 1 to 11, holds 7 to 5.
                xSubLimits[i] = UnityEngine.Random.Range(currentLowestLimit + 1, currentMaxLimit);
                // The next cut must be at least cut + minPointsPerSubGrid, so a part between two
                // consecutive cuts also holds at least minPointsPerSubGrid points.
                currentLowestLimit = xSubLimits[i] + minPointsPerSubGrid - 1;

                // remainingSubGrids equals the cuts still to place, which is also the number of
                // parts after the next cut. The exclusive bound gridBounds.x - remaining *
                // minPointsPerSubGrid - 1 keeps at least remaining * minPointsPerSubGrid + 1
                // points after that cut.
                int remainingSubGrids = (int) divisions.x - 1 - i - 1;
                currentMaxLimit = (int) gridBounds.x - (remainingSubGrids * minPointsPerSubGrid) - 1;
            }

            ySubLimits = new int[(int) divisions.y - 1];
            currentLowestLimit = minPointsPerSubGrid - 2;
            currentMaxLimit =
                (int) gridBounds.y - ((int) divisions.y - 1) *
                minPointsPerSubGrid; // intentionally assigned to Max so that the loop works in next step

            // Same cut placement as the x loop, applied to rows with gridBounds.y and divisions.y.
            for (int i = 0; i < divisions.y - 1; i++)
            {
                ySubLimits[i] = UnityEngine.Random.Range(currentLowestLimit + 1, currentMaxLimit);
                currentLowestLimit = ySubLimits[i] + minPointsPerSubGrid - 1;

                int remainingSubGrids = (int) divisions.y - 1 - i - 1;
                currentMaxLimit = (int) gridBounds.y - (remainingSubGrids * minPointsPerSubGrid) - 1;
            }

            // Bands of rows form the outer loop, so subgrid (xSub, ySub) lands at list index ySub
            // * divisions.x + xSub.
            for (int currentYSub = 0; currentYSub < divisions.y; currentYSub++)
            {
                for (int currentXSub = 0; currentXSub < divisions.x; currentXSub++)
                {
                    // A part starts one past the previous cut, or at 0 for the first part. It ends
                    // at its own cut, or at the last index for the final part. Example: cuts {4}
                    // on width 12 give column ranges 0..4 and 5..11.
                    int minX = currentXSub == 0 ? 0 : (xSubLimits[currentXSub - 1] + 1);
                    int maxX = currentXSub < xSubLimits.Length ? xSubLimits[currentXSub] : (int) gridBounds.x - 1;

                    int minY = currentYSub == 0 ? 0 : (ySubLimits[currentYSub - 1] + 1);
                    int maxY = currentYSub < ySubLimits.Length ? ySubLimits[currentYSub] : (int) gridBounds.y - 1;

                    Vector2[][] subGrid = GetSubGrid(gridPoints, gridBounds, minX, maxX, minY, maxY);
                    rows.Add(subGrid);
                }
            }

            return rows;
        }

        /// <summary>
        /// Draws three column widths that add up to ROW_COUNT_SELECT and passes them to the
        /// polygon-count layouts. FirstSegment, SecondSegment and SegmentNumber replace the array
        /// with widths of their own, and D3 and VectorSubGrid ignore it. numberOfSubdivisions is
        /// read only for SegmentNumber, and vector and gridDimensions only for VectorSubGrid.
        /// </summary>
        public List<Vector2[][]> NewSubDivide(Vector2[] gridPoints, SubDivisionType subDivisionType,
            int numberOfSubdivisions = 0, Vector2Int vector = new Vector2Int(), Vector2Int gridDimensions = new Vector2Int())
        {
            var rows = new List<Vector2[][]>();
            var columns = new int[3];
            // With int bounds the upper one is excluded. The first width is 4 or 5, the second is
            // 3, 4 or 5, and the third takes the rest, from 2 to 5. Example: 5 and 4 leave 3.
            columns[0] = UnityEngine.Random.Range(SEGMENT_COLUMNS_AND_ROWS - 2, SEGMENT_COLUMNS_AND_ROWS);
            columns[1] = UnityEngine.Random.Range(SEGMENT_COLUMNS_AND_ROWS - 3, SEGMENT_COLUMNS_AND_ROWS);
            columns[2] = ROW_COUNT_SELECT - columns[0] - columns[1];

            switch (subDivisionType)
            {
                case SubDivisionType.D3:
                    return D3SubgridDivision(gridPoints);

                case SubDivisionType.FirstSegment:
                    return FirstSegmentDivision(columns, gridPoints);
                
                case SubDivisionType.SecondSegment:
                    return SecondSegmentDivision(columns, gridPoints);
                
                case SubDivisionType.SixPolygons:
                    return SixPolygonSubgrid(columns, gridPoints);
                
                case SubDivisionType.SevenPolygons:
                    return SevenPolygonSubgrid(columns, gridPoints);
                
                case SubDivisionType.EightPolygonsm:
                    return EightPolygonSubgrid(columns, gridPoints);
                
                case SubDivisionType.NinePolygons:
                    return NinePolygonSubgrid(columns, gridPoints);
                
                case SubDivisionType.SegmentNumber:
                    return WithSegmentNumberDivision(columns, gridPoints, numberOfSubdivisions);
                
                case SubDivisionType.VectorSubGrid:
                    return VectorSubdivision(gridPoints, vector ,gridDimensions);
            }

            // Reached only for a value that matches no case, which yields an empty list.
            return rows;
        }

        /// <summary>
        /// Returns one subgrid taken from the top-left corner of a 6-wide grid: 2 to 5 rows (outer)
        /// by 2 to 4 columns (inner).
        /// </summary>
        private List<Vector2[][]> D3SubgridDivision(Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            int xPoint = UnityEngine.Random.Range(2, 6);
            int yPoint = UnityEngine.Random.Range(2, 5);

            var subGrid = new Vector2[xPoint][];
            for (int i = 0; i < xPoint; i++)
            {
                subGrid[i] = new Vector2[yPoint];
                for (int j = 0; j < yPoint; j++)
                {
                    // Row i of the 6-wide grid starts at i * 6. Example: i 2 and j 3 read index
                    // 15.
                    subGrid[i][j] = gridPoints[i * SEGMENT_COLUMNS_AND_ROWS + j];
                }
            }

            rows.Add(subGrid);

            return rows;
        }

        /// <summary>
        /// Splits a 6 by 6 grid into two column bands and each band into two row parts, giving four
        /// subgrids in which neighbours share their boundary row or column. The columns argument is
        /// replaced and never read.
        /// </summary>
        private List<Vector2[][]> FirstSegmentDivision(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            columns = new int[2];
            // The first band is 3 or 4 columns wide and the second is 7 minus that, so with the
            // shared column the two span 6 columns. Example: widths 4 and 3 cover columns 0..3 and
            // 3..5.
            columns[0] = UnityEngine.Random.Range(SEGMENT_COLUMNS_AND_ROWS - 3, SEGMENT_COLUMNS_AND_ROWS - 1);
            columns[1] = (SEGMENT_COLUMNS_AND_ROWS - columns[0] + 1);

            var columnCounter = 0;
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[2];
                // Gives 2..4. The second part gets 7 minus the first, so with the shared row the
                // two parts together span 6 rows. Example: 3 and 4 start at rows 0 and 2.
                rowSplit[0] = UnityEngine.Random.Range(SEGMENT_COLUMNS_AND_ROWS - 4, SEGMENT_COLUMNS_AND_ROWS - 1);
                rowSplit[1] = SEGMENT_COLUMNS_AND_ROWS - rowSplit[0] + 1;
                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * SEGMENT_COLUMNS_AND_ROWS) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    // Stepping by height - 1 here and by width - 1 below is what makes
                    // neighbouring parts share a row or a column.
                    rowCounter += rowSplit[k] - 1;
                }

                columnCounter += columns[j] - 1;
            }

            return rows;
        }

        /// <summary>
        /// Returns four fixed 4 by 4 subgrids from a 6 by 6 grid. The columns argument is replaced
        /// and never read.
        /// </summary>
        private List<Vector2[][]> SecondSegmentDivision(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            columns = new int[] { SEGMENT_COLUMNS_AND_ROWS - 2, SEGMENT_COLUMNS_AND_ROWS - 2 };
            int columnCounter = 0;

            for (int j = 0; j < columns.Length; j++)
            {
                int[] rowSplit = new int[] { SEGMENT_COLUMNS_AND_ROWS - 2, SEGMENT_COLUMNS_AND_ROWS - 2 };
                int rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    var subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * SEGMENT_COLUMNS_AND_ROWS) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    // Steps of 2 on 4-point parts make neighbours overlap by two rows here and by
                    // two columns below. Parts start at rows 0 and 2 and at columns 0 and 2, so
                    // all four blocks cover the centre 2 by 2 points.
                    rowCounter += rowSplit[k] - 2;
                }

                columnCounter += columns[j] - 2;
            }

            return rows;
        }

        /// <summary>
        /// Switches on the requested subgrid count for a 10 by 10 grid, and any count other than 2,
        /// 3 or 4 returns an empty list. The incoming columns are replaced by a fresh two-element
        /// array, which the chosen method fills.
        /// </summary>
        private List<Vector2[][]> WithSegmentNumberDivision(int[] columns, Vector2[] gridPoints,
            int numberOfSegents)
        {
            var rows = new List<Vector2[][]>();
            columns = new int[2];

            switch (numberOfSegents)
            {
                case 2:
                    rows = TwoSubgrids(columns, gridPoints);
                    break;

                case 3:
                    rows = ThreeSubgrids(columns, gridPoints);
                    break;

                case 4:
                    rows = FourSubgrids(columns, gridPoints);
                    break;
            }

            return rows;
        }

        /// <summary>
        /// Cuts a 10-wide grid into a left band of 2 to 6 columns and a right band of the remaining
        /// 8 to 4, each 10 rows tall and without overlap. Example: width 3 gives columns 0..2 and
        /// 3..9.
        /// </summary>
        private List<Vector2[][]> TwoSubgrids(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            var columnCounter = 0;
            columns[0] = UnityEngine.Random.Range(2, 7);
            columns[1] = 10 - columns[0];

            for (int j = 0; j < columns.Length; j++)
            {
                // A single row part of all 10 rows, so each band becomes exactly one subgrid.
                var rowSplit = new int[] { 10 };
                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * 10) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Like TwoSubgrids, but the wider band is also cut into two row parts of 3..5 and the
        /// remainder. When the widths tie at 5 and 5, only the first band is cut.
        /// </summary>
        private List<Vector2[][]> ThreeSubgrids(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            var columnCounter = 0;
            columns[0] = UnityEngine.Random.Range(2, 7);
            columns[1] = 10 - columns[0];

            int bigColumn = Array.IndexOf(columns, Mathf.Max(columns));
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[] { 10 };
                if (bigColumn == j)
                {
                    rowSplit = new int[2];
                    // Example: widths 3 and 7 with a row split of 4 give three subgrids of 10 rows
                    // by 3, 4 rows by 7 and 6 rows by 7 columns.
                    rowSplit[0] = UnityEngine.Random.Range(3, 6);
                    rowSplit[1] = 10 - rowSplit[0];
                }

                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * 10) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Cuts a 10 by 10 grid into two column bands as TwoSubgrids does. Each band then gets its
        /// own row split of 3 to 5 rows plus the remainder, giving four subgrids without overlap.
        /// </summary>
        private List<Vector2[][]> FourSubgrids(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();
            var columnCounter = 0;
            columns[0] = UnityEngine.Random.Range(2, 7);
            columns[1] = 10 - columns[0];

            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[2];
                rowSplit[0] = UnityEngine.Random.Range(3, 6);
                rowSplit[1] = 10 - rowSplit[0];

                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * 10) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Copies the inclusive rectangle minX..maxX by minY..maxY out of the row-major gridPoints,
        /// using gridBounds.x as the row length. The result's outer index is y - minY and its inner
        /// index is x - minX.
        /// </summary>
        private Vector2[][] GetSubGrid(Vector2[] gridPoints, Vector2 gridBounds, int minX, int maxX, int minY, int maxY)
        {
            Vector2[][] subgrid = new Vector2[maxY - minY + 1][];

            for (int y = minY; y <= maxY; y++)
            {
                // Index of the rectangle's first point in row y, which then advances by one per
                // column. Example: width 12, minX 5 and y 2 start at index 29.
                int indexGridY = y * (int) gridBounds.x + minX;

                subgrid[y - minY] = new Vector2[maxX - minX + 1];

                for (int x = minX; x <= maxX; x++)
                {
                    subgrid[y - minY][x - minX] = gridPoints[indexGridY];

                    indexGridY++;
                }
            }

            return subgrid;
        }

        /// <summary>
        /// Selects the layout in NewSubDivide. SixPolygons, SevenPolygons, EightPolygonsm and
        /// NinePolygons match the 6, 7, 8 and 9 subgrids their layouts return.
        /// </summary>
        public enum SubDivisionType
        {
            D3,
            FirstSegment,
            SecondSegment,
            SixPolygons,
            SevenPolygons,
            EightPolygonsm,
            NinePolygons,
            SegmentNumber,
            VectorSubGrid
        }

        public struct SubGrid
        {
            private Vector2[] subgridPoints;
            private Vector2 bounds;
        }

        /// <summary>
        /// Treats the three widths from NewSubDivide as column bands of a 12 by 12 grid and cuts
        /// each band into two row parts, giving six subgrids without overlap.
        /// </summary>
        private List<Vector2[][]> SixPolygonSubgrid(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();

            var columnCounter = 0;
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[2];
                // The first part is 4 to 8 rows, since the bound 12 - 3 = 9 is excluded, and the
                // second takes the rest of 12. Example: 5 leaves 7 rows, starting at row 5.
                rowSplit[0] = UnityEngine.Random.Range(ROW_COUNT_SELECT - 8, ROW_COUNT_SELECT - 3);
                rowSplit[1] = ROW_COUNT_SELECT - rowSplit[0];

                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * ROW_COUNT_SELECT) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Like SixPolygonSubgrid, except that one band picked at random, not necessarily the
        /// widest, is cut into three row parts. Two bands then give two parts each and one gives
        /// three, for seven subgrids.
        /// </summary>
        private List<Vector2[][]> SevenPolygonSubgrid(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();

            var columnCounter = 0;
            var rowCounter = 0;

            int biggestColumn = UnityEngine.Random.Range(0, columns.Length);
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[2];
                rowSplit[0] = UnityEngine.Random.Range(ROW_COUNT_SELECT - 8, ROW_COUNT_SELECT - 3);
                rowSplit[1] = ROW_COUNT_SELECT - rowSplit[0];

                if (j == biggestColumn)
                {
                    rowSplit = new int[3];
                    // Even chance of parts of 4, 4, 4 or 3, 4, 5 rows. Both sum to 12 and start at
                    // rows 0, 4, 8 or 0, 3, 7.
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        //4, 4, 4
                        for (int i = 0; i < rowSplit.Length; i++)
                        {
                            rowSplit[i] = ROW_COUNT_SELECT - 8;
                        }
                    }
                    else
                    {
                        //3, 4, 5 Split combination
                        rowSplit[0] = ROW_COUNT_SELECT - 9;
                        rowSplit[1] = ROW_COUNT_SELECT - 8;
                        rowSplit[2] = ROW_COUNT_SELECT - 7;
                    }
                }

                // Row offsets restart at 0 for every band.
                rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * ROW_COUNT_SELECT) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Mirror of SevenPolygonSubgrid: every band gets three row parts except one random band,
        /// which gets two, for eight subgrids. The three-part split is drawn first and then
        /// replaced for the chosen band.
        /// </summary>
        private List<Vector2[][]> EightPolygonSubgrid(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();

            var columnCounter = 0;
            var rowCounter = 0;

            int biggestSplitRow = UnityEngine.Random.Range(0, columns.Length);
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[3];
                if (UnityEngine.Random.value < 0.5f)
                {
                    //4, 4, 4
                    for (int i = 0; i < rowSplit.Length; i++)
                    {
                        rowSplit[i] = ROW_COUNT_SELECT - 8;
                    }
                }
                else
                {
                    //3, 4, 5 Split combination
                    for (int i = 0; i < rowSplit.Length; i++)
                    {
                        // i + 3 gives 3, 4 and 5.
                        rowSplit[i] = i + ROW_COUNT_SELECT - 9;
                    }
                }

                if (j == biggestSplitRow)
                {
                    rowSplit = new int[2];
                    rowSplit[0] = UnityEngine.Random.Range(ROW_COUNT_SELECT - 8, ROW_COUNT_SELECT - 3);
                    rowSplit[1] = ROW_COUNT_SELECT - rowSplit[0];
                }


                rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * ROW_COUNT_SELECT) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Cuts each of the three bands of a 12 by 12 grid into three row parts, for nine subgrids.
        /// The split, 4, 4, 4 or 3, 4, 5, is drawn separately for each band.
        /// </summary>
        private List<Vector2[][]> NinePolygonSubgrid(int[] columns, Vector2[] gridPoints)
        {
            var rows = new List<Vector2[][]>();

            var columnCounter = 0;
            for (int j = 0; j < columns.Length; j++)
            {
                var rowSplit = new int[3];
                if (UnityEngine.Random.value < 0.5f)
                {
                    //4, 4, 4
                    for (int i = 0; i < rowSplit.Length; i++)
                    {
                        rowSplit[i] = ROW_COUNT_SELECT - 8;
                    }
                }
                else
                {
                    //3, 4, 5 Split combination
                    for (int i = 0; i < rowSplit.Length; i++)
                    {
                        rowSplit[i] = i + ROW_COUNT_SELECT - 9;
                    }
                }

                var rowCounter = 0;
                for (int k = 0; k < rowSplit.Length; k++)
                {
                    Vector2[][] subgrid = new Vector2[rowSplit[k]][];
                    for (int i = 0; i < subgrid.Length; i++)
                    {
                        subgrid[i] = new Vector2[columns[j]];
                        for (int l = 0; l < subgrid[i].Length; l++)
                        {
                            subgrid[i][l] = gridPoints[((i + rowCounter) * ROW_COUNT_SELECT) + l + columnCounter];
                        }
                    }

                    rows.Add(subgrid);
                    rowCounter += rowSplit[k];
                }

                columnCounter += columns[j];
            }

            return rows;
        }

        /// <summary>
        /// Returns a single subgrid of subgrid.x rows by subgrid.y columns, placed at a random
        /// position fully inside a grid of gridDimensions.x rows that are each gridDimensions.y
        /// points long.
        /// </summary>
        private List<Vector2[][]> VectorSubdivision(Vector2[] gridPoints, Vector2Int subgrid, Vector2Int gridDimensions)
        {
            var rows = new List<Vector2[][]>();

            // The +1 makes the last start that still fits possible, because the int upper bound is
            // excluded. Example: 10 rows and a 3-row subgrid give a start row of 0 to 7.
            int rowsIndex = UnityEngine.Random.Range(0, gridDimensions.x - subgrid.x + 1);
            int columnsIndex = UnityEngine.Random.Range(0, gridDimensions.y - subgrid.y + 1);

            var subGridArray = new Vector2[subgrid.x][];
            for (int i = 0; i < subGridArray.Length; i++)
            {
                subGridArray[i] = new Vector2[subgrid.y];
                for (int j = 0; j < subGridArray[i].Length; j++)
                {
                    // Consecutive rows lie gridDimensions.y points apart in the flat array.
                    subGridArray[i][j] = gridPoints[((rowsIndex + i) * gridDimensions.y) + (columnsIndex + j)];
                }
            }
            rows.Add(subGridArray);

            return rows;
        }
    }
}
