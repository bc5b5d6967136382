using UnityEngine;

/// <summary>
/// Marks the origin cell and its four neighbours in the same row and column.
/// </summary>
[CreateAssetMenu(menuName = "NumericGridMasks/Cross")]
public class CrossMask : CellMaskBase
{
    public override bool IsAfected(int cellIndex, int rows, int cols, Vector2 base2DIndex)
    {
        // Zero or negative sizes mark no cell.
        if (cols > 0 && rows > 0)
        {
            // First, transform the cell index to orthonormal indexes
            Vector2 afectedCell2DIndex = Vector2.zero;

            afectedCell2DIndex.y = Mathf.Floor(cellIndex / cols);
            afectedCell2DIndex.x = cellIndex - (afectedCell2DIndex.y * cols);

            if (afectedCell2DIndex.x == base2DIndex.x && afectedCell2DIndex.y == base2DIndex.y)
                return true;

            // Check the left and right cells of the original selected cell
            if (base2DIndex.x + 1 == afectedCell2DIndex.x &&
                base2DIndex.y == afectedCell2DIndex.y)
            {
                return true;
            }

            if (base2DIndex.x - 1 == afectedCell2DIndex.x &&
                base2DIndex.y == afectedCell2DIndex.y)
            {
                return true;
            }

            // Check the up and down cells of the original selected cell
            if (base2DIndex.x == afectedCell2DIndex.x &&
                base2DIndex.y + 1 == afectedCell2DIndex.y)
            {
                return true;
            }

            if (base2DIndex.x == afectedCell2DIndex.x &&
                base2DIndex.y - 1 == afectedCell2DIndex.y)
            {
                return true;
            }
        }

        return false;
    }
}
