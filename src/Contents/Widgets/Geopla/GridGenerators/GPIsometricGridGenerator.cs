/*
 * Builds a staggered lattice for an isometric board. A full rectangle of cells is walked row by
 * row from the top, and only cells whose row and column share parity get a point. Start fixes the
 * selector at 11 columns by 6 rows before the shared setup runs.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Contents.Widgets.Geopla.GridGenerators
{
    public class GPIsometricGridGenerator : GPGridGenerator
    {
        public override Vector2[] Generate
            (Transform minBounds, Transform maxBounds, int maxRows, int maxColumns)
        {
            List<Vector2> points = new List<Vector2>();

            var pivotX = (maxBounds.position.x - minBounds.position.x) / maxColumns;
            // The row pitch is 2 × 0.86605 times the column pitch. Since every other column is
            // used, neighbouring points are all 2 × pivotX apart and form equilateral triangles.
            var pivotY = pivotX * 0.86605f * 2f;
            var initialPoint = new Vector2(minBounds.position.x + pivotX / 2, maxBounds.position.y - pivotY / 2);

            for (int row = 0; row < maxRows; row++)
            {
                for (int column = 0; column < maxColumns; column++)
                {
                    // With 11 columns by 6 rows, even rows get 6 points and odd rows 5, 33 in all.
                    if (row % 2 == 0 && (column % 2 == 0))
                    {
                        points.Add(new Vector2(column * pivotX, (-row) * pivotY) + initialPoint);
                    }

                    if ((row % 2 != 0) && (column % 2 != 0))
                    {
                        points.Add(new Vector2(column * pivotX, (-row) * pivotY) + initialPoint);
                    }
                }
            }

            return points.ToArray();
        }

        public void Start()
        {
            _sizeSelector.MaxColumns = 11;
            _sizeSelector.MaxRows = 6;
            base.Start();
        }
    }
}
