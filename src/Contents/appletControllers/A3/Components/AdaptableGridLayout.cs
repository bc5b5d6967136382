/*
 * Splits a parent GridLayoutGroup into several child grids and sizes each child's cells to fit its
 * contents. Awake records the parent's rect size. GenerateGridLayouts divides that size into cells
 * and clones the template grid once per cell into ContainedGridLayouts. After items are placed in
 * the clones, SetGridLayoutSettings picks column and row counts from each clone's child count and
 * shapes the cells to the children's average sprite aspect ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A3.Components
{
    public class AdaptableGridLayout : MonoBehaviour
    {
        /// <summary>
        /// Clones are appended on every GenerateGridLayouts call, and nothing here clears the list.
        /// </summary>
        public List<GridLayoutGroup> ContainedGridLayouts { get; } = new List<GridLayoutGroup>();

        [SerializeField] private GridLayoutGroup _parentGridLayout;
        [SerializeField] private GridLayoutGroup _defaultGridLayout;

        [SerializeField] private RectTransform _parentRectTransform;

        /// <summary>
        /// Taken once in Awake; every parent cell size below is derived from it.
        /// </summary>
        private Vector2 _parentGridLayoutOriginalSize;
        private readonly int MAX_ITEMS_PER_ROW = 5;

        public enum GridDistribution
        {
            VERTICAL,
            HORIZONTAL,
            GRID = 3
        }

        void Awake()
        {
            _parentGridLayoutOriginalSize = new Vector2(_parentRectTransform.rect.width, _parentRectTransform.rect.height);
        }

        //Generates child layouts depending on a big layout 
        public void GenerateGridLayouts(int amountOfGrids, GridDistribution gridDistribution = GridDistribution.GRID)
        {
            // The template is activated so the clones start active, then deactivated after cloning
            // so it does not take a cell in the parent layout.
            _defaultGridLayout.gameObject.SetActive(true);

            switch (gridDistribution)
            {
                case GridDistribution.VERTICAL:
                    // With a 900x600 parent and 3 grids, VERTICAL gives 900x200 cells in 3 fixed
                    // rows, and HORIZONTAL gives 300x600 cells in 3 fixed columns.
                    _parentGridLayout.cellSize = new Vector2(_parentGridLayoutOriginalSize.x, _parentGridLayoutOriginalSize.y / amountOfGrids);
                    _parentGridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                _parentGridLayout.constraintCount = amountOfGrids;
                    break;
                case GridDistribution.HORIZONTAL:
                    _parentGridLayout.cellSize = new Vector2(_parentGridLayoutOriginalSize.x / amountOfGrids, _parentGridLayoutOriginalSize.y);
                    _parentGridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    _parentGridLayout.constraintCount = amountOfGrids;
                    break;
                case GridDistribution.GRID:
                    // GRID divides both axes by the count and lets the layout flow: 4 grids on
                    // 900x600 give 225x150 cells.
                    _parentGridLayout.cellSize = _parentGridLayoutOriginalSize / amountOfGrids;
                    _parentGridLayout.constraint = GridLayoutGroup.Constraint.Flexible;
                    break;
            }

            for (int i = 0; i < amountOfGrids; i++)
            {
                ContainedGridLayouts.Add(Instantiate(_defaultGridLayout, _parentGridLayout.transform));
            }

            _defaultGridLayout.gameObject.SetActive(false);
        }

        //Sets grid's individual values depending on each grid size and contents
        public void SetGridLayoutSettings(int spacing = 30)
        {
            foreach (var gridLayout in ContainedGridLayouts)
            {
                // Both the aspect ratio and the column and row counts depend on the clone's
                // current children, so the items must be in place before this call.
                var spriteSize = AverageSpriteSize(gridLayout);
                var columnRow = GetColumnsAndRows(gridLayout.transform.childCount, gridLayout.transform as RectTransform);

                // Each item's share of the parent cell, minus spacing: a 450x300 cell with 4
                // columns, 3 rows and spacing 30 gives 82.5x70.
                var cellSize = new Vector2(_parentGridLayout.cellSize.x / columnRow.x, _parentGridLayout.cellSize.y / columnRow.y) - spacing * Vector2.one;

                float heightRatio = spriteSize.y / spriteSize.x;
                float widthRatio = spriteSize.x / spriteSize.y;

                cellSize = CalculateCellSize(cellSize, heightRatio, widthRatio);

                // A parent cell wider than it is tall fixes the column count; otherwise the row
                // count is fixed.
                if (_parentGridLayout.cellSize.x > _parentGridLayout.cellSize.y)
                {
                    gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    gridLayout.constraintCount = (int)columnRow.x;
                }
                else
                {
                    gridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                    gridLayout.constraintCount = (int)columnRow.y;
                }

                gridLayout.cellSize = cellSize;
                gridLayout.spacing = Vector2.one * spacing;
            }
        }

        //Based on the ratio between width and height, calculate the best cell shape.
        //In case of any overflow of size, place the other axis to fix proportion
        static Vector2 CalculateCellSize(Vector2 cellSize, float heightRatio, float widthRatio)
        {
            // Trims whichever axis is too long for the sprite aspect: with square sprites (both
            // ratios 1), 82.5x70 becomes 70x70.
            if (cellSize.y > cellSize.x * heightRatio)
            {
                cellSize.y = cellSize.x * heightRatio;
            }
            else if (cellSize.x > cellSize.y * widthRatio) cellSize.x = cellSize.y * widthRatio;
            return cellSize;
        }

        Vector2 AverageSpriteSize(GridLayoutGroup gridLayoutGroup)
        {
            Vector2 sum = Vector2.zero;

            // Sums only active Image components, including any on the grid object itself, but
            // divides by the direct child count.
            var spriteItems = gridLayoutGroup.transform.GetComponentsInChildren<Image>(false);

            foreach (var spriteItem in spriteItems) sum += spriteItem.sprite.rect.size;

            return sum / gridLayoutGroup.transform.childCount;
        }

        //Calculates a grid distribution based on how many items the desired grid contains
        Vector2 GetColumnsAndRows(int amountOfItems, RectTransform currentGridTransform)
        {
            // Keeps the largest divisor below the item count other than half of it: 12 items give
            // 4 (6 is skipped), 7 items give 1, and 2 items stay at 1.
            var currentMaxDivisor = 1;

            //Starting from 1 we check each number that could divide our items without the rest, if yes and is not the division by two
            //is cached
            for (int i = 1; i < amountOfItems; i++)
                if ((amountOfItems % i) == 0 && i * 2 != amountOfItems)
                {
                    currentMaxDivisor = i;
                }

            //Set a maximum amount of columns/rows if the quantity of items is too high or current set of items is prime.
            currentMaxDivisor = CheckMaxDivisor(amountOfItems, currentMaxDivisor);

            //Calculates the final vecer2
            return CalculateResultVector2(amountOfItems, currentGridTransform, currentMaxDivisor);
        }

        static Vector2 CalculateResultVector2(int amountOfItems, RectTransform currentGridTransform, in int maxDivisor)
        {
            Vector2 resultVector2;

            // The divisor becomes the column count when the grid rect is wider than tall, and the
            // row count otherwise: 12 items with divisor 4 give 4x3 in a wide rect and 3x4 in a
            // tall one.
            if (currentGridTransform.sizeDelta.x > currentGridTransform.sizeDelta.y)
                resultVector2 = new Vector2(maxDivisor ,Mathf.CeilToInt((float)amountOfItems / (float)maxDivisor));
            else
                resultVector2 = new Vector2(Mathf.CeilToInt((float)amountOfItems / (float)maxDivisor), maxDivisor);

            return resultVector2;
        }

        int CheckMaxDivisor(in int amountOfItems, int currentMaxDivisor)
        {
            // With integer division, a quotient of five or more caps the divisor at
            // MAX_ITEMS_PER_ROW, and a quotient still above the divisor replaces it: for 7 items,
            // 7/1 = 7 sets 5 and 7/5 = 1 keeps 5, giving 5x2; for 4 items, divisor 1 becomes 4, a
            // single line.
            if (amountOfItems / currentMaxDivisor >= MAX_ITEMS_PER_ROW) currentMaxDivisor = MAX_ITEMS_PER_ROW;
            if (amountOfItems / currentMaxDivisor > currentMaxDivisor) currentMaxDivisor = amountOfItems / currentMaxDivisor;
            return currentMaxDivisor;
        }
    }
}
