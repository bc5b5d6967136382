using UnityEngine;
using static AdjustableInputGridController;

/// <summary>
/// A mask decides which grid cells are affected around a chosen origin cell; cells are indexed row
/// by row.
/// </summary>
[CreateAssetMenu(menuName = "NumericGridMasks/Base")]
public abstract class CellMaskBase : ScriptableObject
{
    public virtual bool IsAfected(int cellIndex, int rows, int cols, Vector2 base2DIndex)
    {
        // The base marks no cell.
        return false;
    }

    public virtual bool IsTopBottom(int cellSelectedAsOrigin, int rows)
    {
        // Tests whether the origin lies in the first or the last row; rows stands for the row
        // width too, as in a square grid.
        if( cellSelectedAsOrigin < rows || cellSelectedAsOrigin >= rows * (rows - 1))
            return true;

        return false;
    }

    public virtual bool IsRightLeft(int cellSelectedAsOrigin, int cols)
    {
        if (cellSelectedAsOrigin % cols == 0 || cellSelectedAsOrigin % cols == cols - 1)
            return true;

        return false;
    }

    public Vector2 TransformTo2D(int cellSelectedAsOrigin, int cols)
    {
        Vector2 base2DIndex = Vector2.zero;

        // Integer division already floors for non-negative indexes. Example: cell 7 with 3 columns
        // gives x 1, y 2.
        base2DIndex.y = Mathf.Floor(cellSelectedAsOrigin / cols);
        base2DIndex.x = cellSelectedAsOrigin - (base2DIndex.y * cols);

        return base2DIndex;
    }
}
