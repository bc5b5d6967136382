/*
 * Models one committed rectangle of grid cells and the floating result panel drawn over it. The
 * rectangle comes from an AMGridDefinition, and its cells are looked up through the shared
 * AMGridGenerator, which also creates and destroys the panel. The expected product is WidthValue
 * times HeightValue, and SetCorrectValue can override either side. A StatementSolvedEvent listener
 * hides the panel once the statement is solved; it is added in the constructor and removed by
 * Dispose or Reset. Sorting-order shifts applied to the panel are totalled so they can be undone
 * before the panel is destroyed.
 */
using Core.EventManager;
using UnityEngine;
using Utils;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMFullGrid : IAMDisposable, System.IComparable<AMFullGrid>
    {
        /// <summary>
        /// Parent for cells while the grid is highlighted. It stays null when no anchor is passed
        /// to the constructor, and the same holds for the original anchor below.
        /// </summary>
        private readonly Transform ELEMENT_HIGHLIGHT_ANCHOR;
        private readonly Transform ORIGINAL_ELEMENT_ANCHOR;

        public AMGridDefinition GridDefinition { get; private set; }
        public float CorrectValue { get; private set; }
        public bool IsMultiplicationCorrect { get; set; }
        public int WidthValue { get; set; }
        public int HeightValue { get; set; }

        private AMGridGenerator _gridGenerator;
        private AMGridResult _resultPanel;

        /// <summary>
        /// Running total of sorting-order changes applied to the panel's canvases, which
        /// ResetResultPanel subtracts again.
        /// </summary>
        private int _totalSortingOrderAddedDifference;

        /// <summary>
        /// Operand overrides fall back to the definition's size. A 3 by 4 definition with no
        /// overrides gives CorrectValue 12, while operatorWidth 5 gives 20.
        /// </summary>
        public AMFullGrid(AMGridGenerator gridGenerator, AMGridDefinition gridDefinition, int? operatorWidth = null, int? operatorHeight = null, Transform elementHighlightAnchor = null, Transform originalHighlightAnchor = null)
        {
            _gridGenerator = gridGenerator;
            if (elementHighlightAnchor != null) ELEMENT_HIGHLIGHT_ANCHOR = elementHighlightAnchor;
            if (originalHighlightAnchor != null) ORIGINAL_ELEMENT_ANCHOR = originalHighlightAnchor;

            GridDefinition = gridDefinition;
            WidthValue = operatorWidth ?? GridDefinition.GetWidth();
            HeightValue = operatorHeight ?? GridDefinition.GetHeight();
            CorrectValue = (WidthValue) * (HeightValue);
            CorrectValue = (CorrectValue * 100) / 100f;

            EventManager.AddListener<StatementSolvedEvent>(OnStatementSolved);
        }

        /// <summary>
        /// The old panel is always reset and destroyed first. Operands shows "width x height" and
        /// Result shows the product, both read from the definition's own size rather than from
        /// WidthValue and HeightValue. Hidden leaves no panel. Only the remaining branch reads
        /// CorrectValue and shouldShowCorrectValue.
        /// </summary>
        public void ShowOrRefreshResultPanel(bool shouldShowCorrectValue = true)
        {
            ResetResultPanel();
            _gridGenerator.DestroyResultPanel(_resultPanel);
            string resultText = null;
            bool shouldCreateResultPanel = false;

            switch (_gridGenerator.WidgetController.ResultPanelViewOptionType)
            {
                case AMWidgetMenuController.ResultPanelViewOptionType.Operands:
                    resultText = GridDefinition.GetWidth().NumberToString() + " x " + GridDefinition.GetHeight().NumberToString();
                    shouldCreateResultPanel = true;
                    break;
                case AMWidgetMenuController.ResultPanelViewOptionType.Result:
                    resultText = (GridDefinition.GetWidth() * GridDefinition.GetHeight()).NumberToString();
                    shouldCreateResultPanel = true;
                    break;
                case AMWidgetMenuController.ResultPanelViewOptionType.Hidden:
                    _resultPanel = null;
                    break;
                default:
                    resultText = (shouldShowCorrectValue ? ((int)CorrectValue).NumberToString() : GridDefinition.GetWidth().NumberToString() + " x " + GridDefinition.GetHeight().NumberToString());
                    shouldCreateResultPanel = true;
                    break;
            }

            if (shouldCreateResultPanel)
            {
                _resultPanel = _gridGenerator.CreateResultPanel(_gridGenerator.GetCenterFloatingPosition(GridDefinition), resultText);
            }
        }

        public void HideResultPanel()
        {
            ResetResultPanel();
            _gridGenerator.DestroyResultPanel(_resultPanel);
            _resultPanel = null;
        }

        /// <summary>
        /// Each cell is fetched again from the generator by its column and row before its state
        /// changes.
        /// </summary>
        public void ChangeAllElementsState(AMGridElement.StateType newState)
        {
            foreach (var element in GetElements())
            {
                _gridGenerator.GetElement(new Vector2(element.Column, element.Row)).ChangeState(newState);
            }
        }

        /// <summary>
        /// Cells switch to Solved only when this grid is as wide as the generator's base grid.
        /// Narrower grids still get a refreshed panel.
        /// </summary>
        public void OnSolvedMultiplication()
        {
            ShowOrRefreshResultPanel();

            if (GridDefinition.GetWidth() == _gridGenerator.BaseGridDefinition.GetWidth())
            {
                ChangeAllElementsState(AMGridElement.StateType.Solved);
            }
        }

        /// <summary>
        /// Walks columns from anchor x to end x and, inside each column, rows from anchor y to end
        /// y, both bounds inclusive. Anchor (1,2) with end (2,3) yields (1,2), (1,3), (2,2), (2,3).
        /// An end coordinate below the anchor yields an empty list.
        /// </summary>
        public System.Collections.Generic.List<AMGridElement> GetElements()
        {
            System.Collections.Generic.List<AMGridElement> returnList = new System.Collections.Generic.List<AMGridElement>();
            for (int x = (int)GridDefinition.AnchorPosition.x; x <= (int)GridDefinition.EndPosition.x; x++)
            {
                for (int y = (int)GridDefinition.AnchorPosition.y; y <= (int)GridDefinition.EndPosition.y; y++)
                {
                    returnList.Add(_gridGenerator.GetElement(new Vector2(x, y)));
                }
            }
            return returnList;
        }

        public AMGridElement GetFirstElement()
        {
            return _gridGenerator.GetElement(new Vector2((int)GridDefinition.AnchorPosition.x, (int)GridDefinition.AnchorPosition.y));
        }

        /// <summary>
        /// Destroys the panel without undoing its sorting shift, which is why Reset calls
        /// ResetResultPanel first.
        /// </summary>
        public void Dispose()
        {
            EventManager.RemoveListener<StatementSolvedEvent>(OnStatementSolved);
            _gridGenerator.DestroyResultPanel(_resultPanel);
            _resultPanel = null;
        }

        /// <summary>
        /// Through Dispose this also unsubscribes from StatementSolvedEvent. With resetElements
        /// true, each covered cell is reset with false.
        /// </summary>
        public void Reset(bool resetElements = true)
        {
            ResetResultPanel();
            Dispose();
            IsMultiplicationCorrect = false;
            if (resetElements)
            {
                foreach (AMGridElement element in GetElements())
                {
                    element.Reset(false);
                }
            }
        }

        /// <summary>
        /// Only the side named by positionType changes, and a null newValue becomes 0. With
        /// WidthValue 3 and HeightValue 4, passing (5, Row) gives HeightValue 5 and CorrectValue
        /// 15.
        /// </summary>
        public void SetCorrectValue(int? newValue, AMGridSign.PositionType positionType)
        {
            switch (positionType)
            {
                case AMGridSign.PositionType.Column:
                    WidthValue = newValue.GetValueOrDefault();
                    break;
                case AMGridSign.PositionType.Row:
                    HeightValue = newValue.GetValueOrDefault();
                    break;
            }

            CorrectValue = (WidthValue) * (HeightValue);
            CorrectValue = (CorrectValue * 100) / 100f;
        }

        /// <summary>
        /// The panel's canvases are shifted by difference in both directions, and the running total
        /// grows each time.
        /// </summary>
        public void SetGridHighlightActive(bool shouldSetActive, int difference)
        {
            foreach (AMGridElement element in GetElements())
            {
                if (shouldSetActive)
                {
                    element.transform.SetParent(ELEMENT_HIGHLIGHT_ANCHOR);
                }
                else
                {
                    element.transform.SetParent(ORIGINAL_ELEMENT_ANCHOR);
                }
            }

            if (_resultPanel != null) ModifySortingOrder(difference, _resultPanel.gameObject);
        }

        /// <summary>
        /// Sorts by anchor column, then by anchor row, and other must not be null. Anchors (2,5)
        /// and (2,1) tie on x, so the second sorts first.
        /// </summary>
        public int CompareTo(AMFullGrid other)
        {
            int xCompare;
            xCompare = this.GridDefinition.AnchorPosition.x.CompareTo(other.GridDefinition.AnchorPosition.x);
            if (xCompare == 0)
            {
                xCompare = this.GridDefinition.AnchorPosition.y.CompareTo(other.GridDefinition.AnchorPosition.y);
            }
            return xCompare;
        }

        private void ModifySortingOrder(int difference, GameObject go)
        {
            _totalSortingOrderAddedDifference += difference;
            Canvas[] canvasesAttached = go.GetComponentsInChildren<Canvas>();
            foreach (Canvas canvas in canvasesAttached)
            {
                canvas.sortingOrder += difference;
            }
        }

        private void OnStatementSolved(StatementSolvedEvent e)
        {
            HideResultPanel();
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //
        // This must be called before the result panel is destroyed, or else the sorting order from the previous actions
        // will persist the next time the object is instantiated from the cache.
        //
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        private void ResetResultPanel()
        {
            // Passing the negated total also zeroes it. Two highlight shifts of 5 leave the
            // canvases at +10 and the total at 10; this call moves them by -10 and brings the
            // total back to 0. With no panel, the total is left unchanged.
            if (_resultPanel != null)
            {
                ModifySortingOrder(-_totalSortingOrderAddedDifference, _resultPanel.gameObject);
            }
        }
    }
}
