/*
 * Generates a triangle of points whose first row, along minBounds' y, holds maxRows points. Each
 * later row has one fewer point, shifted half a step inward and 0.866 of a step further on.
 * maxColumns is ignored, and only the horizontal extent sets the spacing. Start fixes the selector
 * to a single column of 8.
 */
using UnityEngine;

namespace Contents.Widgets.Geopla.GridGenerators
{
    public class GPTriangularGridGenerator : GPGridGenerator
    {
        public override Vector2[] Generate
            (Transform minBounds, Transform maxBounds, int maxRows, int maxColumns)
        {
            // The point count is a triangular number: 8 rows give 8 × 9 / 2 = 36.
            Vector2[] points = new Vector2[maxRows * (maxRows + 1) / 2];
            int index = 0;
            float alturaM = 0.866f * (maxBounds.position.x - minBounds.position.x) / maxRows;
            float larguraM = (maxBounds.position.x - minBounds.position.x) / maxRows;

            float pivoU = (maxBounds.position.x - minBounds.position.x) / (maxRows * 2f);
            float pivoV = 0.866f * (maxBounds.position.x - minBounds.position.x) / (maxRows * 2f);

            for (int linha = 0; linha < maxRows; linha++)
            {
                for (int coluna = 0; coluna < (maxRows - linha); coluna++)
                {
                    points[index] = new Vector2(linha * larguraM / 2 + coluna * larguraM, linha * alturaM + 0);
                    // The half-step offsets keep the first point inside the bounds. A width of 8
                    // with 4 rows puts row 1, column 0 at (2, 2.598) from minBounds.
                    points[index] += (Vector2)minBounds.position + new Vector2(pivoU, pivoV);
                    index++;
                }
            }

            return points;
        }

        public void Start()
        {
            _sizeSelector.MaxColumns = 1;
            _sizeSelector.MaxRows = 8;
            base.Start();
        }
    }
}
