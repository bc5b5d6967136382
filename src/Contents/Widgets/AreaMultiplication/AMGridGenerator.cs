/*
 * Builds and runs the on-screen grid of cells that models a multiplication as an area.
 * CreateBaseGrid sizes and creates the cell elements, and in the Abstract model it also splits the
 * area into one full grid per combination of nonzero decomposed operator parts. Players drag out
 * rectangles: StartGridCreation opens a grid in progress, and CommitCurrentGridRequest checks it
 * through the validator given to SetValidator, then either turns it into a full grid or reports
 * failure. MergeFullGrids animates several full grids into one. Signs that label grid sides are
 * pooled and rebuilt from CurrentGridList whenever grids change, and new decorations pick the
 * sprites, textures and materials that the fewest grids use. SetValidator and CreateBaseGrid must
 * run before the rest, and ResetToBase with statementChange removes the listeners that
 * CreateBaseGrid added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using UnityEngine.Events;

using Object = UnityEngine.Object;
using MyBox;
using ObjectPoolerNamespace;
using Core.EventManager;
using System;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMGridGenerator : MonoBehaviour
    {
        /// <summary>
        /// Pause after each fence hidden on a grid's leading edge in MergeAnimation, so the inner
        /// borders disappear one after another.
        /// </summary>
        private const float MERGE_FENCES_HIDE_DELAY_TIME = 0.125f;
        /// <summary>
        /// Pool keys passed to _objectPooler; signs and result panels are spawned and despawned
        /// only through these names, so they must match pools the pooler knows.
        /// </summary>
        private const string SIGN_POOL_NAME = "SignPool";
        private const string RESULT_PANEL_POOL_NAME = "ResultPool";

        #region Construction and Events
        /// <summary>
        /// All six events stay null until CreateBaseGrid runs InitEvents; the Trigger methods below
        /// use null-conditional calls, so triggering before then does nothing.
        /// </summary>
        public UnityEvent EmptyElementDragStartedEvent { get; private set; }
        public UnityEvent EmptyElementDragFinishedEvent { get; private set; }
        public UnityEvent GridInProgressUpdatedEvent { get; private set; }
        public UnityEvent MultiplicationSolvedEvent { get; private set; }
        public UnityEvent FullGridFailedEvent { get; private set; }
        public UnityEventAMFullGrid FullGridCreatedEvent { get; private set; }
        public void TriggerEmptyElementDragStarted()
        {
            EmptyElementDragStartedEvent?.Invoke();
        }
        public void TriggerEmptyElementDragFinishedEvent()
        {
            EmptyElementDragFinishedEvent?.Invoke();
        }
        public void TriggerGridInProgressUpdatedEvent()
        {
            GridInProgressUpdatedEvent?.Invoke();
        }
        public void TriggerMultiplicationSolvedEvent()
        {
            MultiplicationSolvedEvent?.Invoke();
        }
        public void TriggerFullGridFailedEvent()
        {
            FullGridFailedEvent?.Invoke();
        }
        public void TriggerFullGridCreatedEvent(AMFullGrid grid)
        {
            FullGridCreatedEvent?.Invoke(grid);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Non-null only while a drag is building a rectangle: StartGridCreation sets it, and
        /// CommitCurrentGridRequest or ResetToBase disposes it and clears it again.
        /// </summary>
        public AMFullGrid GridInProgress { get; private set; }
        public AMGridDecoration GridInProgressDecoration { get; private set; }
        /// <summary>
        /// Spans every cell from (0,0) to (width-1, height-1) inclusive; GetElement clamps against
        /// its width and height, so it must be set before any element lookup.
        /// </summary>
        public AMGridDefinition BaseGridDefinition { get; set; }
        public AMController.ModelType ModelType { get; private set; }
        /// <summary>
        /// Returns the live list field itself, so callers see later sign additions and removals.
        /// </summary>
        public List<AMGridSign> InstantiatedSigns { get { return _instantiatedSignsList; } }
        #endregion

        /// <summary>
        /// Concrete subclass of the generic UnityEvent so the grid-carrying event can be serialized
        /// by Unity.
        /// </summary>
        [System.Serializable]
        public class UnityEventAMFullGrid : UnityEvent<AMFullGrid>
        {
        }
        /// <summary>
        /// Must be called before dragging, committing or alignment checks, which all dereference
        /// the validator; only ValidateSignsRequest falls back to Normal results when it is
        /// missing.
        /// </summary>
        public void SetValidator(AMGridValidator gridValidator)
        {
            _gridValidator = gridValidator;
        }
        /// <summary>
        /// Elements are stored row-major, index = row * width + column. With clamping, coordinates
        /// are truncated toward zero and then pulled into range: on a 4x3 grid, (5.7, -1.2) becomes
        /// (5, -1), then (3, 0), giving index 3. Without clamping, the position indexes the array
        /// as given.
        /// </summary>
        public AMGridElement GetElement(Vector2 position, bool clampInputValues = true)
        {
            if (clampInputValues)
            {
                position = new Vector2((int)position.x, (int)position.y);
                if (position.x >= BaseGridDefinition.GetWidth())
                {
                    position = new Vector2(BaseGridDefinition.GetWidth() - 1, position.y);
                }
                if (position.y >= BaseGridDefinition.GetHeight())
                {
                    position = new Vector2(position.x, BaseGridDefinition.GetHeight() - 1);
                }
                if (position.x < 0)
                {
                    position = new Vector2(0, position.y);
                }
                if (position.y < 0)
                {
                    position = new Vector2(position.x, 0);
                }
            }
            return _instantiatedElementList[(int)(position.y * BaseGridDefinition.GetWidth() + position.x)];
        }
        /// <summary>
        /// Maps a world point to a cell using the spacing between the centers of elements (0,0) and
        /// (1,1), so it needs at least two columns and two rows, with rows lying below one another.
        /// Points left of or above the center of element (0,0) return null.
        /// </summary>
        public AMGridElement GetElementAtWorldPosition(Vector3 worldPosition)
        {
            var zero_element = GetElement(Vector2.zero);
            var one_element = GetElement(Vector2.one);

            float xDelta = Mathf.Abs(one_element.View.ThisRect.position.x - zero_element.View.ThisRect.position.x);
            float yDelta = Mathf.Abs(one_element.View.ThisRect.position.y - zero_element.View.ThisRect.position.y);

            Vector2 screenDelta = worldPosition - zero_element.View.ThisRect.position;

            if (screenDelta.x < 0 || screenDelta.y > 0)
            {
                return null;
            }

            // Shifting by half a cell turns offsets measured from the first cell's center into
            // offsets from its top-left corner. With 100-unit cells, an offset of (120, -40)
            // becomes (170, -90), then (170, 90), which truncates to column 1, row 0.
            screenDelta += new Vector2(xDelta / 2, -yDelta / 2);

            screenDelta = new Vector2(Mathf.Abs(screenDelta.x), Mathf.Abs(screenDelta.y));

            var toReturnX = (int)(screenDelta.x / xDelta);
            var toReturnY = (int)(screenDelta.y / yDelta);
            return GetElement(new Vector2(toReturnX, toReturnY));
        }
    
        /// <summary>
        /// Returns an anchored position at the grid's center even when that center falls between
        /// cells, by interpolating between the cell at the truncated center and its neighbour one
        /// column and/or one row further. A center point of (1.5, 2) reads cell (1,2), sees a
        /// column fraction of 0.5, reads cell (2,2) and lands halfway between their x positions,
        /// while the zero row fraction keeps the y of cell (1,2).
        /// </summary>
        public Vector2 GetCenterFloatingPosition(AMGridDefinition gridDefinition)
        {
            Vector2 gridCenterPoint = gridDefinition.GetCenterPoint();
            AMGridElement effectiveCenterElement = GetElement(gridCenterPoint);
            float columnDecimal = gridCenterPoint.x % 1;
            float rowDecimal = gridCenterPoint.y % 1;
            int elementColumnOffset = 0;
            int elementRowOffset = 0;
            if (columnDecimal > 0)
            {
                elementColumnOffset = 1;
            }
            if (rowDecimal > 0)
            {
                elementRowOffset = 1;
            }
            // GetElement clamps, so an offset past the last column or row falls back to the same
            // cell and the interpolation has no effect.
            AMGridElement offsetCenterElement = GetElement(new Vector2(effectiveCenterElement.Column + elementColumnOffset, effectiveCenterElement.Row + elementRowOffset));
            float finalPositionX = Mathf.Lerp(effectiveCenterElement.View.ThisRect.anchoredPosition.x, offsetCenterElement.View.ThisRect.anchoredPosition.x, columnDecimal);
            float finalPositionY = Mathf.Lerp(effectiveCenterElement.View.ThisRect.anchoredPosition.y, offsetCenterElement.View.ThisRect.anchoredPosition.y, rowDecimal);
            return new Vector2(finalPositionX, finalPositionY);
        }
    
        /// <summary>
        /// Null until CreateAdditionController runs; MergeAnimation uses it without a check.
        /// </summary>
        public AMAdditionController AdditionController { get; private set; }
        /// <summary>
        /// Every committed, merged or pre-generated full grid; signs, decoration usage counts and
        /// alignment are all recomputed from this list.
        /// </summary>
        public List<AMFullGrid> CurrentGridList { get; private set; }
        /// <summary>
        /// Cleared by CreateBaseGrid and set only when a StatementSolvedEvent arrives.
        /// </summary>
        public bool IsStatementSolved { get; private set; }
        public AMController WidgetController { get; private set; }
        /// <summary>
        /// Reads through to the validator, so SetValidator must have been called first.
        /// </summary>
        public AMGridValidator.AlignmentType CurrentAlignmentType { get { return _gridValidator.CurrentAlignmentType; } }

        #region Basic Grid Methods

        /// <summary>
        /// Rebuilds the whole board: registers listeners, computes the cell count, sizes cells to
        /// the container, replaces every element, grid and sign left from a previous call, and
        /// returns the definition spanning the new board. Each call adds the three listeners again;
        /// ResetToBase(true) removes them.
        /// </summary>
        public AMGridDefinition CreateBaseGrid(AMController widgetController, int operator1, int operator2, AMController.ModelType modelType, bool hasStartedWithTutorial)
        {

            WidgetController = widgetController;
            ModelType = modelType;

            // InitEvents must come first, because the AddListener calls below need the events to
            // exist.
            InitEvents();

            IsStatementSolved = false;
            MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
            EventManager.AddListener<StatementSolvedEvent>(OnStatementSolved);
            GridInProgressUpdatedEvent.AddListener(OnGridInProgressUpdated);

            int numberOfNonZeroNumbersInOperator1 = CountNonZeroIntsInList(WidgetController.DecomposedOperator1);
            int numberOfNonZeroNumbersInOperator2 = CountNonZeroIntsInList(WidgetController.DecomposedOperator2);

            Vector2 baseGridDimensions = CalculateGridDimensions(operator1, operator2, modelType, numberOfNonZeroNumbersInOperator1, numberOfNonZeroNumbersInOperator2);

            int totalWidth = (int)baseGridDimensions.x;
            int totalHeight = (int)baseGridDimensions.y;

            // In the Abstract model the square board from CalculateGridDimensions is trimmed to a
            // whole number of equal blocks per nonzero part. With 2 and 3 nonzero parts the board
            // is 36x36; divisor = min(36/2, 36/3) = 12, so it becomes 24 columns by 36 rows.
            if (modelType == AMController.ModelType.Abstract)
            {
                int divisor = Mathf.Min(totalWidth / numberOfNonZeroNumbersInOperator1, totalHeight / numberOfNonZeroNumbersInOperator2);
                totalWidth = divisor * numberOfNonZeroNumbersInOperator1;
                totalHeight = divisor * numberOfNonZeroNumbersInOperator2;
            }

            float cellWidth = 0;
            float cellHeight = 0;

            // The container's size is captured on the first call only and reused afterwards, so
            // every later board is measured against the same area.
            if (!_gridElementContainerOriginalWidth.HasValue)
            {
                _gridElementContainerOriginalWidth = _gridElementContainer.rect.width;
            }
            if (!_gridElementContainerOriginalHeight.HasValue)
            {
                _gridElementContainerOriginalHeight = _gridElementContainer.rect.height;
            }
            // A 600x400 container with 24 columns and 36 rows gives cells of 25 by about 11.1; in
            // the Concrete and Abstract models both sides then take the smaller value, so cells
            // are square.
            cellWidth = _gridElementContainerOriginalWidth.Value / totalWidth;
            cellHeight = _gridElementContainerOriginalHeight.Value / totalHeight;
            if (modelType == AMController.ModelType.Concrete || modelType == AMController.ModelType.Abstract)
            {
                cellHeight = cellWidth = Mathf.Min(cellWidth, cellHeight);
            }

            // Layouts are switched on so this frame's layout pass places the new elements;
            // DisableLayoutsNextFrame switches them off again a frame later.
            _gridLayout.enabled = true;
            _gridCentererLayout.enabled = true;
            LayoutRebuilder.MarkLayoutForRebuild(_gridCentererLayout.GetComponent<RectTransform>());
            _gridContainer.sizeDelta = new Vector2(cellWidth * totalWidth, cellHeight * totalHeight);
            _gridLayout.cellSize = new Vector2(cellWidth, cellHeight);

            //Clear and resize instantiated elements array
            if (_instantiatedElementList != null)
            {
                // Old element objects are destroyed and their slots nulled before the array is
                // resized for the new cell count.
                DisposeAll(_instantiatedElementList);
                Array.Resize(ref _instantiatedElementList, totalHeight * totalWidth);
            }
            else
            {
                _instantiatedElementList = new AMGridElement[totalHeight * totalWidth];
            }

            //Clear and init current grid list
            if (CurrentGridList != null)
            {
                // Existing full grids are disposed and the list emptied, but the same list
                // instance is kept.
                DisposeAll(CurrentGridList);
            }
            else
            {
                CurrentGridList = new List<AMFullGrid>();
            }

            // Refills the per-state decoration lists from the inspector lists for this board.
            InitializeDecorationStructures();

            AMGridElement createdObject = null;
            // Rows in the outer loop and columns in the inner one, so index row * width + column
            // matches the lookup in GetElement.
            for (int i = 0; i < totalHeight; i++)
            {
                for (int j = 0; j < totalWidth; j++)
                {
                    createdObject = _gridElementPrefab.gameObject.InstantiateAndGet<AMGridElement>(_gridElementContainer, false);
                    createdObject.Init(j, i, this, modelType);
                    _instantiatedElementList[i * totalWidth + j] = createdObject;
                }
            }

            // The templates are hidden once cloning is done, and the result panel template is made
            // fully transparent.
            _gridElementPrefab.gameObject.SetActive(false);
            _gridSignPrefab.gameObject.SetActive(false);
            _resultPanelPrefab.GetComponent<CanvasGroup>().alpha = 0;

            // Inclusive corners: a 24x36 board spans (0,0) to (23,35).
            BaseGridDefinition = new AMGridDefinition(new Vector2(0, 0), new Vector2(totalWidth - 1, totalHeight - 1));

            // Signs from a previous board are despawned while the list instance is kept.
            if (_instantiatedSignsList != null)
            {
                DestroySigns(_instantiatedSignsList);
            }
            else
            {
                _instantiatedSignsList = new List<AMGridSign>();
            }

            // Abstract boards start already divided into full grids and listen for submits to
            // check the sign values; other models only get signs for the whole board, one frame
            // later.
            if (modelType == AMController.ModelType.Abstract)
            {
                GenerateAbstractElements(totalWidth, totalHeight, numberOfNonZeroNumbersInOperator1, numberOfNonZeroNumbersInOperator2, hasStartedWithTutorial);
                EventManager.AddListener<SubmitButtonClickedEvent>(OnSubmitButtonClicked);
            }
            else
            {
                CreateBaseSignsNextFrame();
            }

            // Forces a full garbage collection once the old board's objects have been released.
            StartCoroutine(DisableLayoutsNextFrame());
            GC.Collect();

            return BaseGridDefinition;
        }

        public void CreateBaseSignsNextFrame()
        {
            StartCoroutine(CreateBaseSignsNextFrameCoroutine());
        }


        /// <summary>
        /// Waits one frame, then builds signs for a temporary full grid spanning the base
        /// definition; this method does not add that grid to CurrentGridList.
        /// </summary>
        private IEnumerator CreateBaseSignsNextFrameCoroutine()
        {
            yield return null;
            CheckAndInstantiateSigns(new AMFullGrid(this, BaseGridDefinition), false);
        }

        /// <summary>
        /// Disposes any previous addition controller before creating the new one, so only one is
        /// live at a time.
        /// </summary>
        public void CreateAdditionController(VerticalOpsManager sumaVerticalController, Image additionDarkPanel)
        {
            if (AdditionController != null)
            {
                AdditionController.Dispose();
            }
            AdditionController = new AMAdditionController(this, sumaVerticalController, additionDarkPanel);
        }

        #endregion

        #region Dragging
        /// <summary>
        /// Allows a drag from element only when four checks pass, in this order: no grid is in
        /// progress (tested only when checkForGridInProgress is true); the validator accepts
        /// element as a first cell; every Full element belongs to a grid with a correct
        /// multiplication; and no element is shadowed unless the dragged element is shadowed too.
        /// The first failing check returns false, and validationErrors stays null when the
        /// in-progress check fails.
        /// </summary>
        public bool IsDragAllowed(AMGridElement element, out List<AMGridValidator.ValidationErrorTypes> validationErrors, bool checkForGridInProgress = false)
        {
            validationErrors = null;
            _cachedIsDragging = GridInProgress != null;
            if (!checkForGridInProgress)
            {
                _cachedIsDragging = false;
            }
            if (_cachedIsDragging)
            {
                return false;
            }
            else
            {
                _cachedIsValidationOk = _gridValidator.IsFirstElementADragCandidate(element, out validationErrors);
                if (!_cachedIsValidationOk)
                {
                    return false;
                }
                else
                {
                    _cachedAreFullGridsMultiplicationsCorrect = true;
                    foreach (AMGridElement gridElement in _instantiatedElementList)
                    {
                        // Non-Full elements pass; Full ones pass only if their grid's
                        // multiplication is correct.
                        _cachedAreFullGridsMultiplicationsCorrect = gridElement.CurrentState != AMGridElement.StateType.Full || gridElement.FullGrid.IsMultiplicationCorrect;
                        if (!_cachedAreFullGridsMultiplicationsCorrect)
                        {
                            return false;
                        }

                        // Any shadowed element blocks the drag unless the element being dragged is
                        // shadowed too.
                        _cachedAreThereNoShadowsOrItsDraggingShadow = !gridElement.IsShadowed || element.IsShadowed;
                        if (!_cachedAreThereNoShadowsOrItsDraggingShadow)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached only after every check passed. With an empty element array, the shadow flag
            // keeps its value from an earlier call.
            return _cachedAreFullGridsMultiplicationsCorrect && _cachedAreThereNoShadowsOrItsDraggingShadow && _cachedIsValidationOk && !_cachedIsDragging;
        }

        /// <summary>
        /// Begins a one-cell grid at the given column and row, and stores the decoration for others
        /// to read through GridInProgressDecoration.
        /// </summary>
        public void StartGridCreation(int columnPosition, int rowPosition, AMGridDecoration decoration)
        {
            GridInProgressDecoration = decoration;
            GridInProgress = new AMFullGrid(this, new AMGridDefinition(new Vector2(columnPosition, rowPosition), new Vector2(columnPosition, rowPosition), this));
        }

        /// <summary>
        /// Expects GridInProgress to be set. If the validator accepts the position, the grid
        /// becomes a full grid, and in widget mode the popup gets its correct value and a submit is
        /// raised. If not, FullGridFailedEvent fires and each element is told. Either way the
        /// in-progress signs are removed, all signs rebuilt and the grid disposed; then alignment
        /// is recomputed on success, or the strategy step refreshed on failure. Returns the new
        /// grid, or null when rejected.
        /// </summary>
        public AMFullGrid CommitCurrentGridRequest()
        {
            AMFullGrid createdGrid = null;
            if (_gridValidator.ValidateNewGridPosition(GridInProgress.GridDefinition, out var validationErrors))
            {
                createdGrid = CreateFullGrid(GridInProgress.GridDefinition);
                if (WidgetController.IsInWidgetMode)
                {
                    WidgetController.MultiplicationPopupController.CurrentlyUsingPopupView.ResultValue = createdGrid.CorrectValue;
                    EventManager.TriggerEvent(new SubmitButtonClickedEvent());
                }
            }
            else
            {
                TriggerFullGridFailedEvent();
                foreach (AMGridElement elementInProgress in GridInProgress.GetElements())
                {
                    elementInProgress.OnFullGridFailed();
                }
            }
            if (GridInProgress != null)
            {
                // Signs for both axes of the in-progress grid are gathered into one list, so a
                // single DestroySigns call removes them before the remaining grids' signs are
                // rebuilt.
                var columnSigns = GetSignsDescribingGrid(GridInProgress, AMGridSign.PositionType.Column);
                var rowSigns = GetSignsDescribingGrid(GridInProgress, AMGridSign.PositionType.Row);

                columnSigns.AddRange(rowSigns);

                DestroySigns(columnSigns);
                CheckAndInstantiateSigns();
                GridInProgress.Dispose();
                GridInProgress = null;
            }
            if (createdGrid != null)
            {
                CheckAndCommitValidationAlignment();
            }
            else
            {
                WidgetController.RefreshCurrentStrategyStep();
            }
            RefreshCandidateRakes();
            return createdGrid;
        }
        /// <summary>
        /// Builds a decoration from the least-used asset for each state: textures when tiled,
        /// sprites otherwise, and in both cases materials for the Empty, Selected and Full states
        /// only.
        /// </summary>
        public AMGridDecoration GetNewRandomDecoration(bool isTiled)
        {
            AMGridDecoration decoration;
            Material emptyMaterial = GetRandomDecorationMaterialByStateType(AMGridElement.StateType.Empty);
            Material selectedMaterial = GetRandomDecorationMaterialByStateType(AMGridElement.StateType.Selected);
            Material fullMaterial = GetRandomDecorationMaterialByStateType(AMGridElement.StateType.Full);
            if (isTiled)
            {
                Texture2D emptyTexture = GetRandomDecorationTextureByStateType(AMGridElement.StateType.Empty);
                Texture2D selectedTexture = GetRandomDecorationTextureByStateType(AMGridElement.StateType.Selected);
                Texture2D fullTexture = GetRandomDecorationTextureByStateType(AMGridElement.StateType.Full);
                Texture2D solvedTexture = GetRandomDecorationTextureByStateType(AMGridElement.StateType.Solved);
                decoration = new AMGridDecoration(emptyTexture, selectedTexture, fullTexture, solvedTexture, emptyMaterial, selectedMaterial, fullMaterial);
            }
            else
            {
                Sprite emptySprite = GetRandomDecorationSpriteByStateType(AMGridElement.StateType.Empty);
                Sprite selectedSprite = GetRandomDecorationSpriteByStateType(AMGridElement.StateType.Selected);
                Sprite fullSprite = GetRandomDecorationSpriteByStateType(AMGridElement.StateType.Full);
                Sprite solvedSprite = GetRandomDecorationSpriteByStateType(AMGridElement.StateType.Solved);
                decoration = new AMGridDecoration(emptySprite, selectedSprite, fullSprite, solvedSprite, emptyMaterial, selectedMaterial, fullMaterial);
            }
            return decoration;
        }

        /// <summary>
        /// This and the two pair classes below tie an asset to how many current grids use it; the
        /// decoration pickers use them to find the least-used candidates.
        /// </summary>
        public class TextureIntPair
        {
            public Texture2D Texture { get; set; }
            public int UsedCount { get; set; }
        }
        public class SpriteIntPair
        {
            public Sprite MySprite { get; set; }
            public int UsedCount { get; set; }
        }
        public class MaterialIntPair
        {
            public Material MyMaterial { get; set; }
            public int UsedCount { get; set; }
        }
        /// <summary>
        /// Takes a result panel from the pool at position rather than instantiating one; hand it
        /// back with DestroyResultPanel.
        /// </summary>
        public AMGridResult CreateResultPanel(Vector2 position, string textToShow)
        {
            var createdObject = _objectPooler.SpownFromPool(RESULT_PANEL_POOL_NAME, position, Quaternion.identity, false).GetComponent<AMGridResult>();
            createdObject.Init(position, textToShow);
            return createdObject;
        }

        /// <summary>
        /// Null panels are ignored; others go back to the pool.
        /// </summary>
        public void DestroyResultPanel(AMGridResult resultPanel)
        {
            if (resultPanel != null)
            {
                _objectPooler.Despawn(RESULT_PANEL_POOL_NAME, resultPanel.gameObject);
            }
        }
        #endregion
        #region Merging

        /// <summary>
        /// Computes the bounding rectangle of all added grids and the merged grid's operator sizes,
        /// and hides their result panels. It then starts MergeAnimation, which replaces the grids
        /// in CurrentGridList and calls onFinishCallback when done. addedGrids must hold at least
        /// one grid.
        /// </summary>
        public void MergeFullGrids(List<AMFullGrid> addedGrids, AMGridSign.PositionType mergeDirection, Action onFinishCallback)
        {
            float newAnchorColumn, newEndColumn;
            newAnchorColumn = newEndColumn = addedGrids[0].GridDefinition.AnchorPosition.x;
            float newAnchorRow, newEndRow;
            newAnchorRow = newEndRow = addedGrids[0].GridDefinition.AnchorPosition.y;
            int defaultWidth = 0;
            int defaultHeight = 0;
            foreach (var addedGrid in addedGrids)
            {
                // Anchor and end are both folded into the min and max, so the box is correct
                // whichever corner is the anchor.
                newAnchorColumn = Mathf.Min(newAnchorColumn, addedGrid.GridDefinition.AnchorPosition.x, addedGrid.GridDefinition.EndPosition.x);
                newEndColumn = Mathf.Max(newEndColumn, addedGrid.GridDefinition.AnchorPosition.x, addedGrid.GridDefinition.EndPosition.x);
                newAnchorRow = Mathf.Min(newAnchorRow, addedGrid.GridDefinition.AnchorPosition.y, addedGrid.GridDefinition.EndPosition.y);
                newEndRow = Mathf.Max(newEndRow, addedGrid.GridDefinition.AnchorPosition.y, addedGrid.GridDefinition.EndPosition.y);
                addedGrid.HideResultPanel();
                defaultWidth += addedGrid.WidthValue;
                defaultHeight += addedGrid.HeightValue;
            }

            // A Column merge keeps the first grid's width and sums heights; a Row merge keeps the
            // first height and sums widths. Grids of 3x2 and 3x4 merged by Column give width 3 and
            // height 6.
            switch (mergeDirection)
            {
                case AMGridSign.PositionType.Column:
                    defaultWidth = addedGrids[0].WidthValue;
                    break;
                case AMGridSign.PositionType.Row:
                    defaultHeight = addedGrids[0].HeightValue;
                    break;
            }

            // Only one merge animation runs at a time; a stopped one never reaches its list update
            // or its callback.
            if (_mergeAnimationCoroutine != null)
            {
                StopCoroutine(_mergeAnimationCoroutine);
            }

            AMGridDefinition mergedGridDefinition = new AMGridDefinition(new Vector2(newAnchorColumn, newAnchorRow), new Vector2(newEndColumn, newEndRow));
            var mergedGrid = new AMFullGrid(this, mergedGridDefinition, defaultWidth, defaultHeight, _elementHighlightAnchor, _gridElementContainer.transform);
            _mergeAnimationCoroutine = StartCoroutine(MergeAnimation(addedGrids, mergeDirection, mergedGrid, () => {

                onFinishCallback.Invoke();
            }));
        }

        /// <summary>
        /// Sorts the grids in place, which also reorders the caller's list, using AMFullGrid's own
        /// ordering, then removes inner fences. In a Column merge, every grid but the first loses
        /// its top fences, with a pause after each, and every grid but the last loses its bottom
        /// fences at once; Row merges do the same with left and right. The merged grid then
        /// replaces the old ones and takes its first cell's decoration. Signs are rebuilt, the
        /// result is shown, and the grid is highlighted for two seconds before the callback runs.
        /// </summary>
        private IEnumerator MergeAnimation(List<AMFullGrid> affectedGrids, AMGridSign.PositionType mergeDirection, AMFullGrid newFullGrid, Action onFinishedCallback)
        {
            affectedGrids.Sort();
            for(int i = 0; i < affectedGrids.Count; i++)
            {
                var affectedGridElements = affectedGrids[i].GetElements();
                foreach(var affectedGridElement in affectedGridElements)
                {
                    switch (mergeDirection)
                    {
                        case AMGridSign.PositionType.Column:
                            if (affectedGridElement.IsBorderingItsGridOnSide(AMGridElementView.FenceDirectionType.Top) && i != 0)
                            {
                                affectedGridElement.View.HideFence(AMGridElementView.FenceDirectionType.Top);
                                yield return new WaitForSeconds(MERGE_FENCES_HIDE_DELAY_TIME);
                            }
                            if (affectedGridElement.IsBorderingItsGridOnSide(AMGridElementView.FenceDirectionType.Bottom) && i != affectedGrids.Count - 1)
                            {
                                affectedGridElement.View.HideFence(AMGridElementView.FenceDirectionType.Bottom);
                            }
                            break;
                        case AMGridSign.PositionType.Row:
                            if (affectedGridElement.IsBorderingItsGridOnSide(AMGridElementView.FenceDirectionType.Left) && i != 0)
                            {
                                affectedGridElement.View.HideFence(AMGridElementView.FenceDirectionType.Left);
                                yield return new WaitForSeconds(MERGE_FENCES_HIDE_DELAY_TIME);
                            }
                            if (affectedGridElement.IsBorderingItsGridOnSide(AMGridElementView.FenceDirectionType.Right) && i != affectedGrids.Count - 1)
                            {
                                affectedGridElement.View.HideFence(AMGridElementView.FenceDirectionType.Right);
                            }
                            break;
                    }
                }
            }
            foreach(var affectedGrid in affectedGrids)
            {
                AdditionController.DisableHighlightGrid(affectedGrid);
            }
            // Clones the effect object under its template's parent and centers it on the merged
            // grid.
            var mergeFX = _mergeGridFX.InstantiateAndGet<RectTransform>(_mergeGridFX.transform.parent);
            mergeFX.gameObject.SetActive(true);
            mergeFX.anchoredPosition = GetCenterFloatingPosition(newFullGrid.GridDefinition);
            // Old grids are removed before the merged one is added, so the sign checks below see
            // only the merged grid.
            CurrentGridList.RemoveAll(x => affectedGrids.Contains(x));
            CurrentGridList.Add(newFullGrid);
            List<AMGridElement> newElements = newFullGrid.GetElements();           
            
            // Every cell of the merged grid takes the decoration of its first cell, so the merged
            // area looks uniform.
            var decoration = newElements[0].Decoration;
            foreach (var newElement in newElements)
            {
                newElement.SetFullGrid(newFullGrid);
                newElement.Decoration = decoration;
                newElement.RefreshFences();
            }
            // Signs are rebuilt with the merged grid included and showCorrectValue set to true.
            CheckAndInstantiateSigns(newFullGrid, false, true);
            newFullGrid.ShowOrRefreshResultPanel(true);
            AdditionController.ChangeMergedElementsState(new List<AMFullGrid>() { newFullGrid });
            AdditionController.EnableHighlightGrid(newFullGrid);
            yield return new WaitForSeconds(2);
            AdditionController.DisableAllHighlights();
            onFinishedCallback.Invoke();
        }
        
        #endregion

        #region Checkers
        /// <summary>
        /// True when every element is either Solved or Full with a correct multiplication; an Empty
        /// element, or a Full one with a wrong product, returns false.
        /// </summary>
        public bool IsBaseAreaFilled()
        {
            foreach (AMGridElement gridElement in _instantiatedElementList)
            {
                if (gridElement.CurrentState != AMGridElement.StateType.Solved)
                {
                    if (gridElement.CurrentState != AMGridElement.StateType.Full || gridElement.CurrentState == AMGridElement.StateType.Full && !gridElement.FullGrid.IsMultiplicationCorrect)
                    { 
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than IsBaseAreaFilled: every element must be Solved.
        /// </summary>
        public bool IsGridSolved()
        {
            foreach (AMGridElement gridElement in _instantiatedElementList)
            {
                if (gridElement.CurrentState != AMGridElement.StateType.Solved)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Non-abstract boards despawn every sign, reset every element and full grid, and empty
        /// CurrentGridList. Abstract boards keep their pre-generated grids and signs and only call
        /// Reset(false) on each grid. In both cases any grid in progress is discarded;
        /// statementChange also disposes every element and removes the listeners CreateBaseGrid
        /// added.
        /// </summary>
        public void ResetToBase(bool statementChange)
        {
            if (AdditionController != null)
            {
                AdditionController.Reset();
            }
            
            if (ModelType != AMController.ModelType.Abstract)
            {
                //Clear signs
                if (_instantiatedSignsList != null)
                {
                    for (int i = _instantiatedSignsList.Count - 1; i >= 0; i--)
                    {
                        // Signs are despawned and made non-interactive here without the Reset call
                        // that DestroySigns makes.
                        _objectPooler.Despawn(SIGN_POOL_NAME, _instantiatedSignsList[i].gameObject);
                        _instantiatedSignsList[i].ThisCanvasGroup.interactable = false;
                        _instantiatedSignsList[i].ThisCanvasGroup.blocksRaycasts = false;
                    }
                    _instantiatedSignsList.Clear();
                }

                //Clear elements
                if (_instantiatedElementList != null)
                {
                    for (int i = _instantiatedElementList.Length - 1; i >= 0; i--)
                    {
                        if (_instantiatedElementList[i] != null)
                        {
                            _instantiatedElementList[i].Reset(true);
                        }
                    }
                }

                //Clear full grids
                if (CurrentGridList != null)
                {
                    for (int i = CurrentGridList.Count - 1; i >= 0; i--)
                    {
                        CurrentGridList[i]?.Reset(true);
                    }
                    CurrentGridList.Clear();
                }
            }
            //In abstract mode we just reset grids
            else
            {
                if (CurrentGridList != null)
                {
                    for (int i = CurrentGridList.Count - 1; i >= 0; i--)
                    {
                        CurrentGridList[i]?.Reset(false);
                    }
                }
            }

            //Destroy grid in progress
            if (GridInProgress != null)
            {
                var columnSigns = GetSignsDescribingGrid(GridInProgress, AMGridSign.PositionType.Column);
                var rowSigns = GetSignsDescribingGrid(GridInProgress, AMGridSign.PositionType.Row);

                columnSigns.AddRange(rowSigns);

                DestroySigns(columnSigns);
                CheckAndInstantiateSigns();
                GridInProgress.Dispose();
                GridInProgress = null;
            }

            if (statementChange)
            {
                //Clear everything
                if (_instantiatedElementList != null)
                {
                    foreach (AMGridElement gridElement in _instantiatedElementList)
                    {
                        if (gridElement != null)
                        {
                            gridElement.Dispose();
                        }
                    }
                }

                MultiplicationSolvedEvent?.RemoveListener(OnMultiplicationSolved);
                EventManager.RemoveListener<StatementSolvedEvent>(OnStatementSolved);
                GridInProgressUpdatedEvent?.RemoveListener(OnGridInProgressUpdated);
                EventManager.RemoveListener<SubmitButtonClickedEvent>(OnSubmitButtonClicked);
            }
        }

        /// <summary>
        /// Removes one full grid, then rebuilds all signs from the remaining grids, refreshes
        /// candidate rakes and recomputes alignment with forceChanges set to true.
        /// </summary>
        public void DestroyGrid(AMFullGrid grid)
        {
            grid.Reset(true);
            CurrentGridList.Remove(grid);
            DestroySigns(_instantiatedSignsList);
            CheckAndInstantiateSigns();
            RefreshCandidateRakes();
            CheckAndCommitValidationAlignment(true);
        }

        public void RefreshCandidateRakes()
        {
            foreach (AMGridElement element in _instantiatedElementList)
            {
                element.RefreshCandidateRake(false);
            }
        }
        #region Optimal Scenario Methods
        /// <summary>
        /// Reads every sign's value by axis, skipping signs without a value. The validator judges
        /// columns against operator1 and its nonzero part count, and rows against operator2 and its
        /// count; without a validator both results are Normal. With launchResponse each sign is
        /// coloured by its axis result, and Unfinished is turned into Incorrect first. That change
        /// also alters the out value, but only if a sign of that axis exists.
        /// </summary>
        public void ValidateSignsRequest(out AMGridValidator.AbstractModeValidationType columnSignsValidationResult, out AMGridValidator.AbstractModeValidationType rowSignsValidationResult, bool launchResponse = false)
        {
            int numberOfNonZeroNumbersInOperator1 = CountNonZeroIntsInList(WidgetController.DecomposedOperator1);
            int numberOfNonZeroNumbersInOperator2 = CountNonZeroIntsInList(WidgetController.DecomposedOperator2);

            var currentColumnValues = new List<int>();
            var currentRowValues = new List<int>();
            foreach (AMGridSign gridSign in _instantiatedSignsList)
            {
                switch (gridSign.ThisPositionType)
                {
                    case AMGridSign.PositionType.Column:
                        if (gridSign.TextValue != null)
                        {
                            currentColumnValues.Add((int)gridSign.TextValue);
                        }
                        break;
                    case AMGridSign.PositionType.Row:
                        if (gridSign.TextValue != null)
                        {
                            currentRowValues.Add((int)gridSign.TextValue);
                        }
                        break;
                }
            }
            columnSignsValidationResult = _gridValidator != null ? _gridValidator.ValidateAbstractModeSigns(currentColumnValues, numberOfNonZeroNumbersInOperator1, WidgetController.Operation.operator1) : AMGridValidator.AbstractModeValidationType.Normal;
            rowSignsValidationResult = _gridValidator != null ? _gridValidator.ValidateAbstractModeSigns(currentRowValues, numberOfNonZeroNumbersInOperator2, WidgetController.Operation.operator2) : AMGridValidator.AbstractModeValidationType.Normal;


            if (launchResponse)
            {
                foreach (AMGridSign gridSign in _instantiatedSignsList)
                {
                    switch (gridSign.ThisPositionType)
                    {
                        case AMGridSign.PositionType.Column:
                            if (columnSignsValidationResult == AMGridValidator.AbstractModeValidationType.Unfinished)
                            {
                                columnSignsValidationResult = AMGridValidator.AbstractModeValidationType.Incorrect;
                            }
                            gridSign.SetViewByCorrectness(columnSignsValidationResult);
                            break;
                        case AMGridSign.PositionType.Row:
                            if (rowSignsValidationResult == AMGridValidator.AbstractModeValidationType.Unfinished)
                            {
                                rowSignsValidationResult = AMGridValidator.AbstractModeValidationType.Incorrect;
                            }
                            gridSign.SetViewByCorrectness(rowSignsValidationResult);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// True when neither axis is still Unfinished.
        /// </summary>
        public bool IsSignValidationFilled()
        {
            ValidateSignsRequest(out var rowResult, out var columnResult);
            return rowResult != AMGridValidator.AbstractModeValidationType.Unfinished && columnResult != AMGridValidator.AbstractModeValidationType.Unfinished;
        }

        /// <summary>
        /// Each axis must be Normal or Optimal; Unfinished or Incorrect on either axis fails.
        /// </summary>
        public bool IsSignValidationCorrect()
        {
            ValidateSignsRequest(out var rowResult, out var columnResult);
            return (rowResult == AMGridValidator.AbstractModeValidationType.Normal || rowResult == AMGridValidator.AbstractModeValidationType.Optimal) && (columnResult == AMGridValidator.AbstractModeValidationType.Normal || columnResult == AMGridValidator.AbstractModeValidationType.Optimal);
        }
        /// <summary>
        /// Both axes must be Optimal.
        /// </summary>
        public bool IsSignValidationOptimal()
        {
            ValidateSignsRequest(out var rowResult, out var columnResult);
            return rowResult == AMGridValidator.AbstractModeValidationType.Optimal && columnResult == AMGridValidator.AbstractModeValidationType.Optimal;
        }
        #endregion
        #region Additional Methods
        #region Inspector variables
        //Grid
        [Header("Grid")]
        [SerializeField] private AMGridElement _gridElementPrefab;
        /// <summary>
        /// Parent of the whole board; CreateBaseGrid sets its size to the total cell area.
        /// </summary>
        [SerializeField] private RectTransform _gridContainer;
        /// <summary>
        /// Parent of the cell elements; its first measured size sets the cell size, and new signs
        /// spawn at its position.
        /// </summary>
        [SerializeField] private RectTransform _gridElementContainer;
        /// <summary>
        /// Its cell size is set on each CreateBaseGrid; it is enabled only for one frame after each
        /// rebuild.
        /// </summary>
        [SerializeField] private GridLayoutGroup _gridLayout;
        [SerializeField] private AMGridSign _gridSignPrefab;
        [SerializeField] private AMGridResult _resultPanelPrefab;
        [SerializeField] private HorizontalLayoutGroup _gridCentererLayout;
        /// <summary>
        /// Template cloned for each merge effect, placed under the template's own parent.
        /// </summary>
        [SerializeField] private GameObject _mergeGridFX;
        [SerializeField] private Transform _elementHighlightAnchor;
        /// <summary>
        /// Decoration assets per element state, copied into the per-state dictionaries on each
        /// CreateBaseGrid; the pickers count usage by finding each grid's asset in these lists.
        /// </summary>
        [Header("Element Sprites")]
        [SerializeField] private List<Sprite> _emptySprites;
        [SerializeField] private List<Texture2D> _emptyTextures;
        [SerializeField] private List<Sprite> _selectedSprites;
        [SerializeField] private List<Texture2D> _selectedTextures;
        [SerializeField] private List<Sprite> _fullSprites;
        [SerializeField] private List<Texture2D> _fullTextures;
        [SerializeField] private List<Sprite> _solvedSprites;
        [SerializeField] private List<Texture2D> _solvedTextures;
        /// <summary>
        /// There are no Solved materials; GetNewRandomDecoration asks only for Empty, Selected and
        /// Full.
        /// </summary>
        [SerializeField] private List<Material> _emptyMaterials;
        [SerializeField] private List<Material> _selectedMaterials;
        [SerializeField] private List<Material> _fullMaterials;
        #endregion
        #region Caching
        //Grid Creation
        [SerializeField] private ObjectPoolerTool _objectPooler;

        /// <summary>
        /// Set only through SetValidator.
        /// </summary>
        private AMGridValidator _gridValidator;

        //Grid Generation
        private AMGridElement[] _instantiatedElementList;
        /// <summary>
        /// Signs currently on screen: InstantiateNewSign adds them, and DestroySigns, ResetToBase
        /// and OnStatementSolved remove them.
        /// </summary>
        private List<AMGridSign> _instantiatedSignsList;

        /// <summary>
        /// Per-state copies of the inspector asset lists, rebuilt by
        /// InitializeDecorationStructures.
        /// </summary>
        private Dictionary<AMGridElement.StateType, List<Sprite>> _availableSpritesByState;
        private Dictionary<AMGridElement.StateType, List<Texture2D>> _availableTexturesByState;
        private Dictionary<AMGridElement.StateType, List<Material>> _availableMaterialsByState;

        /// <summary>
        /// Handle of the running merge animation, kept so a new merge can stop it.
        /// </summary>
        private Coroutine _mergeAnimationCoroutine;

        /// <summary>
        /// Container size captured on the first CreateBaseGrid and reused after.
        /// </summary>
        private float? _gridElementContainerOriginalWidth;
        private float? _gridElementContainerOriginalHeight;

        /// <summary>
        /// Results of the latest IsDragAllowed call.
        /// </summary>
        private bool _cachedAreFullGridsMultiplicationsCorrect;
        private bool _cachedAreThereNoShadowsOrItsDraggingShadow;
        private bool _cachedIsValidationOk;
        private bool _cachedIsDragging;
        #endregion

        #region Base Grid Methods

        private void InitializeDecorationStructures()
        {
            _availableSpritesByState = new Dictionary<AMGridElement.StateType, List<Sprite>>()
            {
                {AMGridElement.StateType.Empty, new List<Sprite>(_emptySprites) },
                {AMGridElement.StateType.Selected, new List<Sprite>(_selectedSprites) },
                {AMGridElement.StateType.Full, new List<Sprite>(_fullSprites) },
                {AMGridElement.StateType.Solved, new List<Sprite>(_solvedSprites) }
            };

            _availableTexturesByState = new Dictionary<AMGridElement.StateType, List<Texture2D>>()
            {
                {AMGridElement.StateType.Empty, new List<Texture2D>(_emptyTextures) },
                {AMGridElement.StateType.Selected, new List<Texture2D>(_selectedTextures) },
                {AMGridElement.StateType.Full, new List<Texture2D>(_fullTextures) },
                {AMGridElement.StateType.Solved, new List<Texture2D>(_solvedTextures) }
            };

            _availableMaterialsByState = new Dictionary<AMGridElement.StateType, List<Material>>()
            {
                {AMGridElement.StateType.Empty, new List<Material>(_emptyMaterials) },
                {AMGridElement.StateType.Selected, new List<Material>(_selectedMaterials) },
                {AMGridElement.StateType.Full, new List<Material>(_fullMaterials) }
            };
        }

        /// <summary>
        /// Picks at random one of the sprites for stateType that the fewest current grids use,
        /// counting each grid once through its first element's decoration. With sprites A, B and C
        /// and grids using A, A and B, the counts are 2, 1 and 0, so C is returned; with counts 1,
        /// 1 and 1, any of the three can be returned.
        /// </summary>
        private Sprite GetRandomDecorationSpriteByStateType(AMGridElement.StateType stateType)
        {
            //Vamos a la cola de sprites por estado
            List<Sprite> availableSpritesByState = _availableSpritesByState[stateType];

            //Creamos la lista donde iremos contando las ocurrencias de cada sprite y la llenamos con todos los sprites disponibles
            List<SpriteIntPair> spriteUsageList = new List<SpriteIntPair>(_availableSpritesByState.Count);
            foreach (var sprite in availableSpritesByState)
            {
                spriteUsageList.Add(new SpriteIntPair { MySprite = sprite, UsedCount = 0 });
            }

            //Si hay grillas, recorremos cada una de ellas y sumamos 1 a la cuenta de su sprite en el mismo estado pedido
            if (CurrentGridList != null)
            {
                foreach (var grid in CurrentGridList)
                {
                    // The first element's decoration stands for the whole grid.
                    AMGridDecoration existingDecoration = grid.GetFirstElement().Decoration;
                    switch (stateType)
                    {
                        case AMGridElement.StateType.Empty:
                            spriteUsageList.Find(x => x.MySprite == existingDecoration.EmptySprite).UsedCount++;
                            break;
                        case AMGridElement.StateType.Selected:
                            spriteUsageList.Find(x => x.MySprite == existingDecoration.SelectedSprite).UsedCount++;
                            break;
                        case AMGridElement.StateType.Full:
                            spriteUsageList.Find(x => x.MySprite == existingDecoration.FullSprite).UsedCount++;
                            break;
                        case AMGridElement.StateType.Solved:
                            spriteUsageList.Find(x => x.MySprite == existingDecoration.SolvedSprite).UsedCount++;
                            break;
                    }
                }
            }

            //Averiguamos el mínimo de ocurrencias
            int minimumUsageCount = spriteUsageList[0].UsedCount;
            List<Sprite> candidateList = new List<Sprite>();
            foreach (var spriteUsage in spriteUsageList)
            {
                minimumUsageCount = Mathf.Min(minimumUsageCount, spriteUsage.UsedCount);
            }

            //Obtenemos y devolvemos un sprite aleatorio con el mínimo de ocurrencias
            foreach (var spriteUsage in spriteUsageList)
            {
                if (spriteUsage.UsedCount == minimumUsageCount)
                {
                    candidateList.Add(spriteUsage.MySprite);
                }
            }
            return candidateList.GetRandomItem();
        }

        /// <summary>
        /// Same least-used selection as for sprites, applied to textures.
        /// </summary>
        private Texture2D GetRandomDecorationTextureByStateType(AMGridElement.StateType stateType)
        {
            //Vamos a la cola de texturas por estado
            List<Texture2D> availableTexturesByState = _availableTexturesByState[stateType];

            //Creamos la lista donde iremos contando las ocurrencias de cada textura y la llenamos con todas las texturas disponibles
            List<TextureIntPair> textureUsageList = new List<TextureIntPair>(_availableTexturesByState.Count);
            foreach (var texture in availableTexturesByState)
            {
                textureUsageList.Add(new TextureIntPair { Texture = texture, UsedCount = 0 });
            }

            //Si hay grillas, recorremos cada una de ellas y sumamos 1 a la cuenta de su textura en el mismo estado pedido
            if (CurrentGridList != null)
            {
                foreach (var grid in CurrentGridList)
                {
                    AMGridDecoration existingDecoration = grid.GetFirstElement().Decoration;
                    switch (stateType)
                    {
                        case AMGridElement.StateType.Empty:
                            textureUsageList.Find(x => x.Texture == existingDecoration.EmptyTexture).UsedCount++;
                            break;
                        case AMGridElement.StateType.Selected:
                            textureUsageList.Find(x => x.Texture == existingDecoration.SelectedTexture).UsedCount++;
                            break;
                        case AMGridElement.StateType.Full:
                            textureUsageList.Find(x => x.Texture == existingDecoration.FullTexture).UsedCount++;
                            break;
                        case AMGridElement.StateType.Solved:
                            textureUsageList.Find(x => x.Texture == existingDecoration.SolvedTexture).UsedCount++;
                            break;
                    }
                }
            }

            //Averiguamos el mínimo de ocurrencias
            int minimumUsageCount = textureUsageList[0].UsedCount;
            List<Texture2D> candidateList = new List<Texture2D>();
            foreach (var textureUsage in textureUsageList)
            {
                minimumUsageCount = Mathf.Min(minimumUsageCount, textureUsage.UsedCount);
            }

            //Obtenemos y devolvemos una textura aleatoria con el mínimo de ocurrencias
            foreach (var textureUsage in textureUsageList)
            {
                if (textureUsage.UsedCount == minimumUsageCount)
                {
                    candidateList.Add(textureUsage.Texture);
                }
            }
            return candidateList.GetRandomItem();
        }

        /// <summary>
        /// Same least-used selection, applied to materials; the switch has no Solved case, matching
        /// the dictionary.
        /// </summary>
        private Material GetRandomDecorationMaterialByStateType(AMGridElement.StateType stateType)
        {
            //Vamos a la cola de materiales por estado
            List<Material> availableMaterialsByState = _availableMaterialsByState[stateType];

            //Creamos la lista donde iremos contando las ocurrencias de cada material y la llenamos con todas los materiales disponibles
            List<MaterialIntPair> spriteUsageList = new List<MaterialIntPair>(_availableMaterialsByState.Count);
            foreach (var material in availableMaterialsByState)
            {
                spriteUsageList.Add(new MaterialIntPair { MyMaterial = material, UsedCount = 0 });
            }

            //Si hay grillas, recorremos cada una de ellas y sumamos 1 a la cuenta de su material en el mismo estado pedido
            if (CurrentGridList != null)
            {
                foreach (var grid in CurrentGridList)
                {
                    AMGridDecoration existingDecoration = grid.GetFirstElement().Decoration;
                    switch (stateType)
                    {
                        case AMGridElement.StateType.Empty:
                            spriteUsageList.Find(x => x.MyMaterial == existingDecoration.EmptyMaterial).UsedCount++;
                            break;
                        case AMGridElement.StateType.Selected:
                            spriteUsageList.Find(x => x.MyMaterial == existingDecoration.SelectedMaterial).UsedCount++;
                            break;
                        case AMGridElement.StateType.Full:
                            spriteUsageList.Find(x => x.MyMaterial == existingDecoration.FullMaterial).UsedCount++;
                            break;
                    }
                }
            }

            //Averiguamos el mínimo de ocurrencias
            int minimumUsageCount = spriteUsageList[0].UsedCount;
            List<Material> candidateList = new List<Material>();
            foreach (var materialUsage in spriteUsageList)
            {
                minimumUsageCount = Mathf.Min(minimumUsageCount, materialUsage.UsedCount);
            }

            //Obtenemos y devolvemos un material aleatorio con el mínimo de ocurrencias
            foreach (var materialUsage in spriteUsageList)
            {
                if (materialUsage.UsedCount == minimumUsageCount)
                {
                    candidateList.Add(materialUsage.MyMaterial);
                }
            }
            return candidateList.GetRandomItem();
        }


        /// <summary>
        /// Adds the new full grid to CurrentGridList before raising FullGridCreatedEvent, so
        /// listeners already find it in the list, then tells each of its elements about it. The
        /// optional operator sizes go straight to the AMFullGrid constructor.
        /// </summary>
        private AMFullGrid CreateFullGrid(AMGridDefinition definition, int? operatorWidth = null, int? operatorHeight = null)
        {
            var fullGrid = new AMFullGrid(this, definition, operatorWidth, operatorHeight, _elementHighlightAnchor, _gridElementContainer.transform);
            CurrentGridList.Add(fullGrid);
            TriggerFullGridCreatedEvent(fullGrid);
            foreach (var element in fullGrid.GetElements())
            {
                element.OnFullGridCreated(fullGrid);
            }
            return fullGrid;
        }


        #endregion

        #region Grid signs methods

        /// <summary>
        /// Rebuilds both axis signs for every grid in CurrentGridList, and also for newFullGrid
        /// when given, which lets a grid not in the list, such as the one in progress, get signs.
        /// With startWithSignInput the sign list is sorted and the first sign takes input focus, so
        /// at least one sign must exist.
        /// </summary>
        public void CheckAndInstantiateSigns(AMFullGrid newFullGrid = null, bool startWithSignInput = false, bool showCorrectValue = false)
        {
            foreach (AMFullGrid grid in CurrentGridList)
            {
                CheckAndInstantiateSignByPosition(grid, AMGridSign.PositionType.Row, showCorrectValue);
                CheckAndInstantiateSignByPosition(grid, AMGridSign.PositionType.Column, showCorrectValue);
            }

            if (newFullGrid != null)
            {
                CheckAndInstantiateSignByPosition(newFullGrid, AMGridSign.PositionType.Row, showCorrectValue);
                CheckAndInstantiateSignByPosition(newFullGrid, AMGridSign.PositionType.Column, showCorrectValue);
            }

            if (startWithSignInput)
            {
                _instantiatedSignsList.Sort();
                _instantiatedSignsList[0].SelectInputField();
            }
        }

        /// <summary>
        /// Removes every existing sign describing the grid on that axis before deciding whether to
        /// add one, so repeated calls leave at most one such sign.
        /// </summary>
        private void CheckAndInstantiateSignByPosition(AMFullGrid newFullGrid, AMGridSign.PositionType position, bool showCorrectValue)
        {
            bool shouldDescribeGrid = ShouldGridHaveASign(newFullGrid, position);
            List<AMGridSign> currentSignsDescribingGrid = GetSignsDescribingGrid(newFullGrid, position);

            DestroySigns(currentSignsDescribingGrid);

            if (shouldDescribeGrid)
            {
                InstantiateNewSign(newFullGrid, position, showCorrectValue);
            }
        }

        /// <summary>
        /// A grid gets a sign on an axis unless some other grid in CurrentGridList shares space on
        /// that axis without being aligned with it; the loop stops at the first such grid. With no
        /// other grids the answer is true, and an unknown axis logs an error and counts as no
        /// conflict.
        /// </summary>
        private bool ShouldGridHaveASign(AMFullGrid newGrid, AMGridSign.PositionType positionType)
        {
            bool result = false;
            foreach (AMFullGrid gridInList in CurrentGridList)
            {
                if (gridInList != newGrid)
                {
                    bool shareSpace = false;
                    bool aligned = false;
                    switch (positionType)
                    {
                        case AMGridSign.PositionType.Column:
                            shareSpace = newGrid.GridDefinition.HasSharedColumnSpaceWithGrid(gridInList.GridDefinition);
                            aligned = newGrid.GridDefinition.AreColumnsAlignedWithGrid(gridInList.GridDefinition);
                            break;
                        case AMGridSign.PositionType.Row:
                            shareSpace = newGrid.GridDefinition.HasSharedRowSpaceWithGrid(gridInList.GridDefinition);
                            aligned = newGrid.GridDefinition.AreRowsAlignedWithGrid(gridInList.GridDefinition);
                            break;
                        default:
                            Debug.LogError("Unknown position type: " + positionType);
                            break;
                    }
                    result = (shareSpace && !aligned);
                    if (result)
                    {
                        break;
                    }
                }
            }
            return !result;
        }

        private List<AMGridSign> GetSignsDescribingGrid(AMFullGrid grid, AMGridSign.PositionType position)
        {
            List<AMGridSign> resultList = new List<AMGridSign>();
            foreach (var sign in _instantiatedSignsList)
            {
                if (sign.IsSignDescribingGrid(grid, position))
                {
                    resultList.Add(sign);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Spawns a sign from the pool at the element container's position, makes it interactive,
        /// and initialises it for this grid and axis, passing whether the model is Abstract. Its
        /// colouring is then reset to Normal.
        /// </summary>
        private void InstantiateNewSign(AMFullGrid grid, AMGridSign.PositionType positionType, bool showCorrectValue)
        {
            var createdObject = _objectPooler.SpownFromPool(SIGN_POOL_NAME, _gridElementContainer.transform.position, Quaternion.identity, false).GetComponent<AMGridSign>();

            createdObject.ThisCanvasGroup.interactable = true;
            createdObject.ThisCanvasGroup.blocksRaycasts = true;
            createdObject.Init(this, grid, positionType, ModelType == AMController.ModelType.Abstract, showCorrectValue);
            createdObject.SetViewByCorrectness(AMGridValidator.AbstractModeValidationType.Normal);
            _instantiatedSignsList.Add(createdObject);
        }

        /// <summary>
        /// Works on a copy because signList may be _instantiatedSignsList itself, which this loop
        /// shrinks. Each sign is reset, dropped from the live list, returned to the pool and made
        /// non-interactive.
        /// </summary>
        private void DestroySigns(List<AMGridSign> signList)
        {
            List<AMGridSign> localList = new List<AMGridSign>(signList);
            for (int i = localList.Count - 1; i >= 0; i--)
            {
                localList[i].Reset();
                _instantiatedSignsList.Remove(localList[i]);

                _objectPooler.Despawn(SIGN_POOL_NAME, localList[i].gameObject);
                localList[i].ThisCanvasGroup.interactable = false;
                localList[i].ThisCanvasGroup.blocksRaycasts = false;
            }
        }
        #endregion
        #region Dispose methods
        /// <summary>
        /// Destroys each element's game object, which Unity carries out at the end of the frame,
        /// and nulls every slot; the array instance stays for the caller to resize.
        /// </summary>
        private void DisposeAll(AMGridElement[] disposableList)
        {
            foreach (var disposableItem in disposableList)
            {
                if (disposableItem != null)
                {
                    Destroy(disposableItem.gameObject);
                }
            }
            Array.Clear(disposableList, 0, disposableList.Length);
        }
        /// <summary>
        /// Disposes each full grid and empties the list while keeping its instance.
        /// </summary>
        private void DisposeAll(List<AMFullGrid> disposableList)
        {
            foreach (var disposableItem in disposableList)
            {
                disposableItem.Dispose();
            }
            disposableList.Clear();
        }

        /// <summary>
        /// Removes the same listeners as ResetToBase(true); the null-conditional calls cover a
        /// generator destroyed before CreateBaseGrid created the events.
        /// </summary>
        private void OnDestroy()
        {
            MultiplicationSolvedEvent?.RemoveListener(OnMultiplicationSolved);
            EventManager.RemoveListener<StatementSolvedEvent>(OnStatementSolved);
            GridInProgressUpdatedEvent?.RemoveListener(OnGridInProgressUpdated);
            EventManager.RemoveListener<SubmitButtonClickedEvent>(OnSubmitButtonClicked);
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// A solved statement sets the flag and removes every sign.
        /// </summary>
        private void OnStatementSolved(StatementSolvedEvent e)
        {
            IsStatementSolved = true;
            DestroySigns(_instantiatedSignsList);
        }

        /// <summary>
        /// Counts strictly positive entries only: [3, 0, 5] gives 2, and negative values are not
        /// counted.
        /// </summary>
        private int CountNonZeroIntsInList(List<int> numberList)
        {
            int count = 0;
            foreach (int number in numberList)
            {
                if (number > 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Non-abstract boards have operator1 columns and operator2 rows, so 7 and 4 give 7 columns
        /// and 4 rows. Abstract boards are square, six times the least common multiple of the
        /// nonzero part counts: counts 2 and 3 give 6 * 6 = 36.
        /// </summary>
        private Vector2 CalculateGridDimensions(int operator1, int operator2, AMController.ModelType modelType, int nonZeroIntsInOperator1, int nonZeroIntsInOperator2)
        {
            int totalWidth = operator1;
            int totalHeight = operator2;
            if (modelType == AMController.ModelType.Abstract)
            {
                int sharedDivisor = LeastCommonMultiple(new int[] { nonZeroIntsInOperator1, nonZeroIntsInOperator2}) * 6;
                totalWidth = totalHeight = sharedDivisor;
            }
            return new Vector2(totalWidth, totalHeight);
        }

        /// <summary>
        /// Finds the least common multiple by trial. It replaces each entry of numbers with its
        /// absolute value, changing the caller's array, and takes their product as the upper bound.
        /// It then returns the first i from 2 up to that bound that all of them divide. With 2 and
        /// 3 the bound is 6; 2, 3, 4 and 5 fail, and 6 is returned. A bound below 2, as with inputs
        /// 1 and 1 or any zero, skips the loop and returns 1.
        /// </summary>
        private int LeastCommonMultiple(params int[] numbers)
        {
            int multiple = 1;
            int currentNumberIndex = 0;
            foreach (int number in numbers)
            {
                numbers[currentNumberIndex] = Mathf.Abs(number);
                multiple *= numbers[currentNumberIndex];
                currentNumberIndex++;
            }
            int leastCommonMultiple = 1;
            for (int i = 2; i <= multiple; i++)
            {
                bool isCommonMultiple = true;
                foreach (int number in numbers)
                {
                    isCommonMultiple = (i % number == 0 && isCommonMultiple);
                }
                if (isCommonMultiple)
                {
                    leastCommonMultiple = i;
                    break;
                }
            }
            return leastCommonMultiple;
        }

        /// <summary>
        /// Pushes a sign's value into every full grid that the sign describes, as the column or row
        /// value, so those grids take the value entered on it.
        /// </summary>
        public void UpdateGridCorrectValues(AMGridSign gridSign)
        {
            foreach (var fullGrid in CurrentGridList)
            {
                if (GetSignsDescribingGrid(fullGrid, AMGridSign.PositionType.Column).Contains(gridSign))
                {
                    fullGrid.SetCorrectValue(gridSign.TextValue, AMGridSign.PositionType.Column);
                }
                if (GetSignsDescribingGrid(fullGrid, AMGridSign.PositionType.Row).Contains(gridSign))
                {
                    fullGrid.SetCorrectValue(gridSign.TextValue, AMGridSign.PositionType.Row);
                }
            }
        }

        /// <summary>
        /// True if some element has no full grid; when createdGrid is given, such elements inside
        /// its bounds count as covered. If the only cells without a grid are (0,0) and (1,0) and
        /// createdGrid covers both, the result is false.
        /// </summary>
        public bool AreThereElementsWithoutGrid(AMFullGrid createdGrid = null)
        {
            foreach (var element in _instantiatedElementList)
            {
                if (element.FullGrid == null)
                {
                    if (createdGrid != null)
                    {
                        if (!createdGrid.GridDefinition.IsElementInBounds(new Vector2(element.Column, element.Row)))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs when the in-progress grid changes: signs are rebuilt around it unless strategy help
        /// is on, and its result panel is refreshed. GridInProgress must be set.
        /// </summary>
        private void OnGridInProgressUpdated()
        {
            if (!WidgetController.IsStrategyHelpEnabled())
            {
                CheckAndInstantiateSigns(GridInProgress);
            }
            GridInProgress.ShowOrRefreshResultPanel(false);
        }

        /// <summary>
        /// Splits the board into widthGroupsCount x heightGroupsCount equal blocks and makes each
        /// one a full grid. The division factors are integer divisions stored as floats: a 24x36
        /// board with 2 and 3 groups gives 12 and 12, so block j = 1, i = 2 spans (12,24) to
        /// (23,35).
        /// </summary>
        private void GenerateAbstractElements(int baseGridWidth, int baseGridHeight, int widthGroupsCount, int heightGroupsCount, bool hasStartedWithTutorial)
        {

            float widthDivisionFactor = baseGridWidth / widthGroupsCount;
            float heightDivisionFactor = baseGridHeight / heightGroupsCount;

            for (int j = 0; j < widthGroupsCount; j++)
            {
                for (int i = 0; i < heightGroupsCount; i++)
                {
                    var gridAnchorPosition = new Vector2(j * widthDivisionFactor, i * heightDivisionFactor);
                    var gridEndPosition = new Vector2((j + 1) * widthDivisionFactor - 1, (i + 1) * heightDivisionFactor - 1);
                    var fullGridDefinition = new AMGridDefinition(gridAnchorPosition, gridEndPosition);
                    // A temporary grid on the same cells picks one decoration, applies it to every
                    // cell and moves each cell through Selectable to Selected. It is then
                    // disposed, and the real full grid is created with the same definition.
                    AMFullGrid tempGrid = new AMFullGrid(this, fullGridDefinition);
                    tempGrid.GetFirstElement().RegenerateDecoration();
                    var decoration = tempGrid.GetFirstElement().Decoration;
                    foreach (var element in tempGrid.GetElements())
                    {
                        element.Decoration = decoration;
                        element.ChangeState(AMGridElement.StateType.Selectable);
                        element.ChangeState(AMGridElement.StateType.Selected);
                    }
                    tempGrid.Dispose();
                    CreateFullGrid(fullGridDefinition);
                }
            }

            // Signs are built at the end of the frame; input focus goes to the first sign unless
            // the session began with the tutorial.
            StartCoroutine(CheckAndInstantiateSignsAtEndOfFrame(hasStartedWithTutorial));
        }

        private IEnumerator CheckAndInstantiateSignsAtEndOfFrame(bool hasStartedWithTutorial)
        {
            yield return new WaitForEndOfFrame();
            CheckAndInstantiateSigns(startWithSignInput: !hasStartedWithTutorial);
        }

        /// <summary>
        /// Acts only in multiplication mode. Inputs are deselected, then signs are validated with
        /// launchResponse so each shows its axis result; IsSignValidationCorrect then validates
        /// again without recolouring. On success every input is locked, correctness is registered,
        /// and the next multiplication popup is shown unless one is already visible. Otherwise the
        /// controller moves to the next step and registers failure.
        /// </summary>
        private void OnSubmitButtonClicked(SubmitButtonClickedEvent e)
        {
            if (WidgetController.IsInMultiplicationMode())
            {
                foreach (var sign in _instantiatedSignsList)
                {
                    sign.DeselectInputField();
                }

                ValidateSignsRequest(out var columnSignsResult, out var rowSignsResult, true);
                if (IsSignValidationCorrect())
                {
                    foreach (var sign in _instantiatedSignsList)
                    {
                        sign.DisableInputFieldInteraction();
                    }

                    WidgetController.RegisterSignDecompositionCorrectness(true);
                    if (WidgetController.MultiplicationPopupController.CurrentlyUsingPopupView == null || !WidgetController.MultiplicationPopupController.CurrentlyUsingPopupView.IsVisible)
                    {
                        WidgetController.MultiplicationPopupController.EnableListeners();
                        WidgetController.MultiplicationPopupController.ShowNextMultiplicationPopup();
                    }
                }
                else
                {
                    WidgetController.NextStep();
                    WidgetController.RegisterSignDecompositionCorrectness(false);
                }
            }
        }

        /// <summary>
        /// Hides the submit button and shows the next addition popup only outside widget mode and
        /// multiplication mode, and only while addition is not already on.
        /// </summary>
        private void OnMultiplicationSolved()
        {
            //Only show addition popup in real "Multiply" scenarios
            if (!WidgetController.IsInWidgetMode && !WidgetController.IsInMultiplicationMode() && !WidgetController.AdditionController.IsAdditionOn)
            {
                WidgetController.Applet?.SetSubmitButtonActive(false);
                WidgetController.AdditionController.ShowNextAdditionPopup(true);
            }
        }

        /// <summary>
        /// Recomputes the validator's alignment from the last grid in CurrentGridList, the most
        /// recently appended one; an empty list leaves the alignment unchanged.
        /// </summary>
        private void CheckAndCommitValidationAlignment(bool forceChanges = false)
        {
            if (CurrentGridList.Count > 0)
            {
                var candidateAlignment = _gridValidator.CalculateValidationAlignment(CurrentGridList[CurrentGridList.Count - 1]);
                _gridValidator.SetAlignment(candidateAlignment, forceChanges);
            }
        }

        /// <summary>
        /// Creates only the events that are missing, so listeners added before a repeated
        /// CreateBaseGrid survive.
        /// </summary>
        private void InitEvents()
        {
            if (MultiplicationSolvedEvent == null)
            {
                MultiplicationSolvedEvent = new UnityEvent();
            }
            if (FullGridCreatedEvent == null)
            {
                FullGridCreatedEvent = new UnityEventAMFullGrid();
            }
            if (EmptyElementDragFinishedEvent == null)
            {
                EmptyElementDragFinishedEvent = new UnityEvent();
            }
            if (EmptyElementDragStartedEvent == null)
            {
                EmptyElementDragStartedEvent = new UnityEvent();
            }
            if (FullGridFailedEvent == null)
            {
                FullGridFailedEvent = new UnityEvent();
            }
            if (GridInProgressUpdatedEvent == null)
            {
                GridInProgressUpdatedEvent = new UnityEvent();
            }
        }
        #endregion
        #endregion

        #region Animation Coroutines

        /// <summary>
        /// Waits one frame so the layout groups enabled by CreateBaseGrid place the elements, then
        /// disables them so the cells are not rearranged afterwards.
        /// </summary>
        private IEnumerator DisableLayoutsNextFrame()
        {
            yield return null;
            _gridLayout.enabled = false;
            _gridCentererLayout.enabled = false;
        }
        #endregion
    }
}
