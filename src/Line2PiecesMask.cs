/*
 * Marks a two-cell horizontal piece on a grid, made of the origin cell and the cell directly to
 * its right, after converting the flat cell index to a column and row.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "NumericGridMasks/Line2Pieces")]
public class Line2PiecesMask : CellMaskBase
{
    public override bool IsAfected(int cellIndex, int rows, int cols, Vector2 base2DIndex)
    {
        if (cols > 0 && rows > 0)
        {
            // First, transform the cell index to orthonormal indexes
            Vector2 afectedCell2DIndex = Vector2.zero;

            afectedCell2DIndex.y = Mathf.Floor(cellIndex / cols);
            afectedCell2DIndex.x = cellIndex - (afectedCell2DIndex.y * cols);

            // Example with 4 columns and origin (1,2): index 9 maps to (1,2) and index 10 maps to
            // (2,2), so both are affected.
            if (((base2DIndex.x + 1) == afectedCell2DIndex.x && 
                base2DIndex.y == afectedCell2DIndex.y) ||
                (afectedCell2DIndex.x == base2DIndex.x && 
                 afectedCell2DIndex.y == base2DIndex.y))
                return true;
        }

        return false;
    }
    public override bool IsTopBottom(int cellSelectedAsOrigin, int rows)
    {
        return false;
    }

    /// <summary>
    /// Flags only an origin in the last column, where the right-hand cell would fall outside the
    /// row; the left edge is not flagged.
    /// </summary>
    public override bool IsRightLeft(int cellSelectedAsOrigin, int cols)
    {
        if (cellSelectedAsOrigin % cols == cols - 1)
            return true;

        return false;
    }
}
