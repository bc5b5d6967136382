using UnityEngine;

/// <summary>
/// Marks the origin cell and the cell above it, at y - 1.
/// </summary>
[CreateAssetMenu(menuName = "NumericGridMasks/Line2PiecesVertical")]
public class Line2PiecesVerticalMask : CellMaskBase
{
    public override bool IsAfected(int cellIndex, int rows, int cols, Vector2 base2DIndex)
    {
        if (cols > 0 && rows > 0)
        {
            // First, transform the cell index to orthonormal indexes
            Vector2 afectedCell2DIndex = Vector2.zero;

            afectedCell2DIndex.y = Mathf.Floor(cellIndex / cols);
            afectedCell2DIndex.x = cellIndex - (afectedCell2DIndex.y * cols);

            if ((base2DIndex.x == afectedCell2DIndex.x &&
                base2DIndex.y - 1 == afectedCell2DIndex.y) ||
                (afectedCell2DIndex.x == base2DIndex.x &&
                 afectedCell2DIndex.y == base2DIndex.y))
                return true;
        }

        return false;
    }

    public override bool IsRightLeft(int cellSelectedAsOrigin, int cols)
    {
        return false;
    }

    public override bool IsTopBottom(int cellSelectedAsOrigin, int rows)
    {
        // Only indexes in the first row count; rows stands for the row width too, as in a square
        // grid.
        if (cellSelectedAsOrigin >= 0 && cellSelectedAsOrigin < rows)
            return true;

        return false;
    }
}
