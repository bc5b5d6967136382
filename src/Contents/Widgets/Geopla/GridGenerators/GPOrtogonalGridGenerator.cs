/*
 * Lays points on a square lattice inside the bounds. Both pitches are set to the smaller of the
 * two so the cells stay square. Start fixes the selector at 9 by 9.
 */
using UnityEngine;

namespace Contents.Widgets.Geopla.GridGenerators
{
    public class GPOrtogonalGridGenerator : GPGridGenerator
    {
        public override Vector2[] Generate
            (Transform minBounds, Transform maxBounds, int maxRows, int maxColumns)
        {
            Vector2[] points = new Vector2[maxRows * maxColumns];

            var pivotX = (maxBounds.position.x - minBounds.position.x) / maxColumns;
            var pivotY = (maxBounds.position.y - minBounds.position.y) / maxRows;

            // Square cells leave spare room along one axis. The offsets below shift the grid by
            // half the missing cells, so 9 columns by 5 rows moves the first point down by 2
            // cells.
            pivotX = pivotY = Mathf.Min(pivotX, pivotY);
            var initialPoint = new Vector2(minBounds.position.x + pivotX / 2, maxBounds.position.y - pivotY / 2);
            if (maxColumns > maxRows)
            {
                initialPoint.y -= (maxColumns - maxRows) * pivotX / 2;
            }
            else if (maxColumns < maxRows)
            {
                initialPoint.x += (maxRows - maxColumns) * pivotX / 2;
            }

            for (var y = 0; y < maxRows; y++)
            {
                for (var x = 0; x < maxColumns; x++)
                {
                    // Points are stored in row-major order, index = maxColumns × y + x, with rows
                    // running down from the top.
                    points[maxColumns * y + x] = new Vector2(x * pivotX, -y * pivotY) + initialPoint;
                }
            }

            return points;
        }

        public void Start()
        {
            _sizeSelector.MaxColumns = 9;
            _sizeSelector.MaxRows = 9;
            base.Start();
        }
    }
}
