/*
 * Drives an interactive grid for multiplying two numbers by breaking each factor into parts. The
 * grid is a list of Column components, each holding one cell per row. Column 0 holds one factor's
 * parts below a corner cell, row 0 holds the other factor's parts, and the cells between them hold
 * the part products. Partial-sum cells and a final result cell can be appended as an extra row and
 * column. Button handlers, cell callbacks and the solve helpers all change the grid through
 * AddRow/AddColumn/RemoveRow/RemoveColumn, which keep _columns, _numberRows and _numberColumns in
 * step. After each change the code refreshes borders and layout, then asks the current State to
 * move forward or back using the completeness and correctness validators.
 */
using System;
using System.Collections;
using Contents.Widgets.RectangularMultiplicationModel;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    /// <summary>
    /// Unity component that owns the grid's columns, the current State and the two validators, and
    /// forwards cell and button activity as events. It is initialized from Start when
    /// _initializeOnStart is set, or by an explicit Initialize call.
    /// </summary>
    [HelpURL("https://docs.example/rectangular-multiplication-model")]
    public class RectangularMultiplicationModelScheme : MonoBehaviour
    {
        /// <summary>
        /// Size limits count the corner header column and header row. Seven columns therefore allow
        /// at most six parts along row 0, and seven rows allow at most six parts down column 0.
        /// </summary>
        private const int MAXIMUM_COLUMNS = 7;
        private const int MAXIMUM_ROWS = 7;
        /// <summary>
        /// Minimum of rows plus columns, header row and column included, below which remove buttons
        /// stay hidden. The initial grid has 3 columns and 2 rows, which sums to exactly 5.
        /// </summary>
        private const int MIN_ROWS_PLUS_COLUMNS = 5;
        private const int MINIMUM_ROWS = 2;
        private const int MINIMUM_COLUMNS = 2;

        //onRectMultiplicationSchemeEvents
        public delegate void OnCellModified(Cell cell);

        /// <summary>
        /// Carries the selected cell as (column, row), matching indexes into _columns and each
        /// column's rows.
        /// </summary>
        public delegate void OnCellSelected(Vector2Int coordinate);

        public delegate void OnCellDeselected(Cell cell);

        public delegate void OnAddColumnButtonSelected();

        public delegate void OnAddRowButtonSelected();

        public delegate void OnRemoveColumnButtonSelected();

        public delegate void OnRemoveRowButtonSelected();

        /// <summary>
        /// Raised only when _automaticTransition is false. Its argument says whether the current
        /// step may be accepted, so a listener can decide when to advance.
        /// </summary>
        public delegate void OnStateTransitionAvailable(bool correct);

        /// <summary>
        /// Anchor passed to the visual multiplication panel each time Initialize runs.
        /// </summary>
        private readonly Vector2 INITIAL_VISUAL_MULT_POSITION = new Vector2(235, 15f);

        /// <summary>
        /// When true, Start calls Initialize, so the grid is built as soon as the component starts.
        /// </summary>
        [SerializeField]
        private bool _initializeOnStart = true;

        /// <summary>
        /// Root that LayoutRebuilder rebuilds after each structural change, so the new cells get
        /// their positions straight away.
        /// </summary>
        [SerializeField]
        private RectTransform _rectTransformDraggable;

        /// <summary>
        /// Parent transform for every instantiated column, so the list order in _columns matches
        /// the layout built under it.
        /// </summary>
        [SerializeField]
        private Transform _columnsParent;

        [SerializeField]
        private ButtonsController _buttonsController;

        [SerializeField]
        private VisualMultiplication _visualMultiplication;

        [SerializeField]
        private DraggableGameObject _draggable;

        /// <summary>
        /// Prefabs passed to Column.AddRow and CreateSpecificColumn. The type of prefab placed at
        /// each position is what CheckCellType later reports for that cell.
        /// </summary>
        [Header("Cell types")]
        [SerializeField]
        private GameObject _emptyCell;

        [SerializeField]
        private GameObject _decompositionCell;

        [SerializeField]
        private GameObject _interiorCell;

        [SerializeField]
        private GameObject _partialCell;

        [SerializeField]
        private GameObject _finalCell;

        [SerializeField]
        private GameObject _column;

        /// <summary>
        /// When false, the code does not auto-select cells, color text or update the decomposed
        /// sums. State advances are reported through StateTransitionAvailable instead of being
        /// taken.
        /// </summary>
        private bool _automaticTransition = true;
        /// <summary>
        /// Set by SetFixStatement. It stops SetVisualDecomposedMultiplication from replacing the
        /// fixed statement numbers with sums of the entered parts.
        /// </summary>
        private bool _fixedMultiplication;

        /// <summary>
        /// Index in this list equals the column number. RemoveColumn renumbers the columns that
        /// follow it so the two stay equal.
        /// </summary>
        private System.Collections.Generic.List<Column> _columns;
        private CompletenessValidator _fillmentValidator;
        private CorrectnessValidator _correctnessValidator;

        private State _state;
        /// <summary>
        /// Row and column counts include the header row and column. Every loop and the
        /// FinalCellCoordinate property rely on them matching the real number of cells.
        /// </summary>
        private int _numberRows;
        private int _numberColumns;

        public event OnCellModified CellModified;
        public event OnCellSelected CellSelected;
        public event OnCellDeselected CellDeselected;
        public event OnAddColumnButtonSelected AddColumnButtonSelected;
        public event OnAddRowButtonSelected AddRowButtonSelected;
        public event OnRemoveColumnButtonSelected RemoveColumnButtonSelected;
        public event OnRemoveRowButtonSelected RemoveRowButtonSelected;
        public event OnStateTransitionAvailable StateTransitionAvailable;

        /// <summary>
        /// True when the grid has two rows, the header row plus one part row. Both minimums are 2,
        /// so the comparison yields the same result either way.
        /// </summary>
        public bool IsOnlyOneRow => _numberRows == MINIMUM_COLUMNS;

        public bool IsOnlyOneColumn => _numberColumns == MINIMUM_COLUMNS;

        public State State => _state;

        public bool AutomaticTransition
        {
            set { _automaticTransition = value; }
        }

        public bool IsInitialized { get; set; }

        /// <summary>
        /// The bottom-right cell as (column, row). It is recomputed on every read, so it follows
        /// each add or remove at once.
        /// </summary>
        public Vector2Int FinalCellCoordinate => new Vector2Int(_numberColumns - 1, _numberRows - 1);

        /// <summary>
        /// The grid has a final cell when the bottom cell of the last column was created from the
        /// final prefab.
        /// </summary>
        public bool FinalCellInstanced => LastColumn.CheckCellType(_numberRows - 1, Cell.Type.FINAL);

        /// <summary>
        /// Column 1 is the first part column. Its bottom cell is partial only after
        /// CreatePartialCells has appended the partial row.
        /// </summary>
        private bool IsLastRowPartial => _columns[1].CheckCellType(_numberRows - 1, Cell.Type.PARTIAL);

        private bool IsLastColumnPartial => LastColumn.PartialColumn;

        private Column FirstColumn => _columns[0];

        private Column LastColumn => _columns[_numberColumns - 1];

        /// <summary>
        /// Builds the starting grid, creates the validators and enters the Decomposition state. The
        /// columns must exist before the state starts because the state receives this scheme.
        /// Remove buttons start hidden and the button listeners are bound to this instance. When
        /// automatic transitions are on, a coroutine selects the first empty decomposition cell at
        /// the end of the frame, after the layout rebuilds have run.
        /// </summary>
        public void Initialize()
        {
            InitializeColumns();
            InitializeValidators();
            SetState(new Decomposition(this));
            _buttonsController.SetUnitButtonSeparation();

            _buttonsController.SetRemoveButtonsStatus(false);
            _buttonsController.SetButtonListeners(this);

            _visualMultiplication.SetPosition(INITIAL_VISUAL_MULT_POSITION);

            RebuildLayout();
            if (_automaticTransition) StartCoroutine(ManualSelectEmptyTypeEndFrame(Cell.Type.DECOMPOSITION));
            RebuildLayout();

            IsInitialized = true;
        }

        private void InitializeValidators()
        {
            _correctnessValidator = new CorrectnessValidator();
            _fillmentValidator = new CompletenessValidator();
        }

        /// <summary>
        /// Creates the 3×2 starting grid. Column 0 holds the empty corner and one decomposition
        /// cell. Column 1 holds a decomposition cell over an interior cell. AddColumnInterior then
        /// appends a second part column of the same shape. The square-corner calls set which border
        /// corners of the cells are drawn square.
        /// </summary>
        private void InitializeColumns()
        {
            _columns = new System.Collections.Generic.List<Column>();
            _numberRows = MINIMUM_ROWS;
            _numberColumns = 0;

            Column currentColumn = AddColumn(_column);
            currentColumn.CreateSpecificColumn(new[] {_emptyCell, _decompositionCell});
            currentColumn.SetCellTopSquared(1, false, false);
            currentColumn.SetCellBottomSquared(1, false, false);

            currentColumn = AddColumn(_column);
            currentColumn.CreateSpecificColumn(new[] {_decompositionCell, _interiorCell});
            currentColumn.SetCellTopSquared(0, false, false);

            AddColumnInterior();
        }

        /// <summary>
        /// Returns to the starting grid without rebinding button listeners. It destroys every
        /// column, rebuilds the 3×2 layout, starts a new Decomposition state, turns the add buttons
        /// back on and clears the partial-sum and result texts.
        /// </summary>
        public void Reinitialize()
        {
            RemoveAllColumns();
            InitializeColumns();
            SetState(new Decomposition(this));
            SetAddButtonsInteractable(true);
            _buttonsController.SetAddButtonsStatus(true);
            SetAutomaticRemoveButtonStatus(true);

            _visualMultiplication.EmptyPartialSum();
            _visualMultiplication.SetResultTextEmpty();

            RebuildLayout();
        }

        /// <summary>
        /// Adds one part column unless seven columns already exist. The state is told content was
        /// added. The first empty decomposition cell is selected when automatic transitions are on.
        /// StateTransitionAvailable(false) reports that the step can't be accepted while the new
        /// cells are empty.
        /// </summary>
        public void OnAddColumnButtonClick()
        {
            if (_numberColumns >= MAXIMUM_COLUMNS) return;
            AddColumnInterior();
            _state.OnAddingContent();
            ManualSelectEmptyType(Cell.Type.DECOMPOSITION);
            RebuildLayout();

            AddColumnButtonSelected?.Invoke();

            StateTransitionAvailable?.Invoke(false);
        }

        /// <summary>
        /// The column is removed only when it is not the partial column, yet the state, buttons and
        /// selection are updated either way. If no empty decomposition cell can be selected, an
        /// empty interior cell is tried next. The decomposed-sum text is refreshed for the axis of
        /// the removed part.
        /// </summary>
        public void OnRemoveColumnButtonClick(Vector2Int selectedCellCoordinate)
        {
            if (!_columns[selectedCellCoordinate.x].PartialColumn) RemoveColumn(selectedCellCoordinate.x);
            _state.OnRemovingContent();
            ChangeRemoveButtonStatus(false);

            if (!ManualSelectEmptyType(Cell.Type.DECOMPOSITION)) ManualSelectEmptyType(Cell.Type.INTERIOR);
            SetVisualDecomposedMultiplication(selectedCellCoordinate.x);

            RebuildLayout();

            RemoveColumnButtonSelected?.Invoke();
        }

        /// <summary>
        /// Removes a column, then renumbers each later column to its new index, since the list
        /// shifts down. Restyles the right border of the new last column, resets column 1's top
        /// corner and redraws column 1's lines. For example, removing column 2 of 4 moves the old
        /// column 3 to index 2, and SetNumColumn(2) records that.
        /// </summary>
        private void RemoveColumn(int numberColumn)
        {
            if (numberColumn > _numberColumns) return;
            _columns[numberColumn].ManualDeselectAllCells();
            Destroy(_columns[numberColumn].gameObject);
            _columns.RemoveAt(numberColumn);
            _numberColumns--;
            for (int i = numberColumn; i < _numberColumns; i++) _columns[i].SetNumColumn(i);

            LastColumn.SetRightLeftSquared(true, false);
            _columns[1].SetCellTopSquared(0, false, false);
            _columns[1].SetLines(0);
        }

        /// <summary>
        /// Destroys every column GameObject and empties the list. The column count is not reset
        /// here. InitializeColumns sets it back to zero before rebuilding.
        /// </summary>
        private void RemoveAllColumns()
        {
            foreach (var column in _columns)
            {
                Destroy(column.gameObject);
            }

            _columns.Clear();
        }

        /// <summary>
        /// Adds one part row unless seven rows already exist, then does the same follow-up as
        /// adding a column: it notifies the state, selects an empty decomposition cell, rebuilds
        /// the layout and reports that no transition is available.
        /// </summary>
        public void OnAddRowButtonClick()
        {
            if (_numberRows >= MAXIMUM_ROWS) return;
            AddRow();
            _state.OnAddingContent();
            ManualSelectEmptyType(Cell.Type.DECOMPOSITION);
            RebuildLayout();

            AddRowButtonSelected?.Invoke();

            StateTransitionAvailable?.Invoke(false);
        }

        /// <summary>
        /// The row is removed unless the selected cell is a partial cell. Index 0 is passed to
        /// SetVisualDecomposedMultiplication, so the sum text is recomputed from the first column's
        /// parts.
        /// </summary>
        public void OnRemoveRowButtonClick(Vector2Int selectedCellCoordinate)
        {
            if (!_columns[selectedCellCoordinate.x].CheckCellType(selectedCellCoordinate.y, Cell.Type.PARTIAL))
                RemoveRow(selectedCellCoordinate.y);
            ChangeRemoveButtonStatus(false);
            _state.OnRemovingContent();

            SetVisualDecomposedMultiplication(0);

            if (!ManualSelectEmptyType(Cell.Type.DECOMPOSITION)) ManualSelectEmptyType(Cell.Type.INTERIOR);

            RebuildLayout();

            RemoveRowButtonSelected?.Invoke();
        }

        /// <summary>
        /// Removes row numRow from every column, then lets each column renumber its cells from that
        /// row onward. The bottom border is redrawn on the last visible row. If the first column's
        /// bottom cell is INVISIBLE, that row is one above the bottom, otherwise it is the bottom
        /// row. Removing row 1 also restores the top corner of the new first part row.
        /// </summary>
        private void RemoveRow(int numRow)
        {
            if (numRow > _numberRows) return;

            foreach (Column column in _columns)
            {
                column.RemoveRow(numRow);
            }

            _numberRows--;
            for (int i = 0; i < _numberColumns; i++)
            {
                _columns[i].SetCellRows(numRow);
            }

            int numberRow = _numberRows;
            if (FirstColumn.CheckCellType(_numberRows - 1, Cell.Type.INVISIBLE)) numberRow -= 2;
            else numberRow -= 1;
            FirstColumn.SetCellBottomSquared(numberRow, false, false);
            LastColumn.SetCellBottomSquared(numberRow, true, false);
            FirstColumn.SetLines(1);

            if (numRow == 1) FirstColumn.SetCellTopSquared(1, false, false);
        }

        /// <summary>
        /// Appends a part row: a decomposition cell in column 0 and an interior cell in every other
        /// column. The previous bottom row loses its square bottom corners, and the new bottom row
        /// gets them.
        /// </summary>
        private void AddRow()
        {
            FirstColumn.AddRow(_decompositionCell);

            for (int i = 1; i < _numberColumns; i++)
            {
                _columns[i].AddRow(_interiorCell);
            }

            _numberRows++;

            FirstColumn.SetCellBottomSquared(_numberRows - 2, false, true);
            FirstColumn.SetCellBottomSquared(_numberRows - 1, false, false);

            LastColumn.SetCellBottomSquared(_numberRows - 2, true, true);
            LastColumn.SetCellBottomSquared(_numberRows - 1, true, false);
        }

        /// <summary>
        /// Instantiates a column under _columnsParent and gives it its index before the count is
        /// incremented. The index therefore equals its position in _columns.
        /// </summary>
        private Column AddColumn(GameObject columnModel)
        {
            Column columnReference
                    = Instantiate(columnModel, _columnsParent).GetComponent<Column>();

            columnReference.InitializeColumn(this, _numberColumns);
            _columns.Add(columnReference);
            _numberColumns++;

            return columnReference;
        }

        /// <summary>
        /// Appends a part column with a decomposition cell in row 0 and interior cells in every
        /// remaining row. The previous last column loses its right-edge styling, and the new last
        /// column gets it.
        /// </summary>
        private Column AddColumnInterior()
        {
            Column columnReference = AddColumn(_column);
            columnReference.AddRow(_decompositionCell);

            for (int i = 1; i < _numberRows; i++)
            {
                columnReference.AddRow(_interiorCell);
            }

            _columns[_numberColumns - 2].SetRightLeftSquared(true, true);
            LastColumn.SetRightLeftSquared(true, false);

            return columnReference;
        }

        public void RebuildLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransformDraggable);
        }

        /// <summary>
        /// Counts used by the remove-button rules. They include the header row and column but leave
        /// out the appended partial or final row and column.
        /// </summary>
        private int NumberOfRowsColumnsWithoutPartials()
                => NumberOfColumnsWithoutPartials() + NumberOfRowsWithoutPartials();

        /// <summary>
        /// One column is dropped when a final cell, a partial row or a partial column exists.
        /// CreatePartialCells adds a partial row together with a partial column, so a partial row
        /// also means an extra column. Below two columns the count is returned unchanged.
        /// </summary>
        private int NumberOfColumnsWithoutPartials()
        {
            int numCols = _numberColumns;
            if (_numberColumns < MINIMUM_COLUMNS) return numCols;
            if (FinalCellInstanced || IsLastRowPartial || IsLastColumnPartial) numCols--;
            return numCols;
        }

        private int NumberOfRowsWithoutPartials()
        {
            int numRows = _numberRows;
            if (_numberRows < MINIMUM_ROWS) return numRows;
            if (IsLastRowPartial) numRows--;
            return numRows;
        }

        /// <summary>
        /// Removes whichever partial set was not chosen. A cell in the last column belongs to the
        /// partial column, so the partial row at the bottom is removed. Any other coordinate
        /// removes the partial column. The partial-cell listeners are then removed from every
        /// column.
        /// </summary>
        public void RemoveOtherPartialCell(Vector2Int coordinate)
        {
            if (coordinate.x == _numberColumns - 1)
                RemoveRow(_numberRows - 1);
            else
                RemoveColumn(_numberColumns - 1);

            DeleteRemoveOtherPartialCellsListeners();
        }

        /// <summary>
        /// Removes the appended rows and columns in this order: the final cell's row (kept when
        /// only two rows remain), then the partial column, then the partial row.
        /// FinalCellCoordinate is read again at each step, so each removal targets the current last
        /// row or column.
        /// </summary>
        public void RemovePartialCells()
        {
            if (FinalCellInstanced && !IsOnlyOneRow) RemoveRow(FinalCellCoordinate.y);
            if (IsLastColumnPartial) RemoveColumn(FinalCellCoordinate.x);
            if (IsLastRowPartial) RemoveRow(FinalCellCoordinate.y);

            ChangeRemoveButtonStatus(false);
        }

        private void DeleteRemoveOtherPartialCellsListeners()
        {
            foreach (var column in _columns)
            {
                column.DeleteRemoveOtherPartialCellsListeners();
            }
        }

        /// <summary>
        /// Appends a partial row of column sums under the interior cells, with an empty cell under
        /// column 0. It then appends a partial column of row sums, with empty cells in the header
        /// row and in the new bottom row. Example: on a 3-column, 3-row grid this yields 4 columns
        /// and 4 rows, with partial cells at (1,3), (2,3), (3,1) and (3,2).
        /// </summary>
        public void CreatePartialCells()
        {
            FirstColumn.AddRow(_emptyCell);

            for (int i = 1; i < _numberColumns; i++)
            {
                _columns[i].AddRow(_partialCell);
            }

            _numberRows++;

            _columns[1].SetCellBottomSquared(_numberRows - 1, false, false);
            LastColumn.SetCellBottomSquared(_numberRows - 1, true, false);
            LastColumn.SetCellBottomSquared(_numberRows - 2, true, true);

            Column newColumn = AddColumn(_column);
            newColumn.PartialColumn = true;

            newColumn.AddRow(_emptyCell);

            for (int i = 1; i < _numberRows - 1; i++)
            {
                newColumn.AddRow(_partialCell);
            }

            newColumn.AddRow(_emptyCell);
            newColumn.SetCellTopSquared(1, true, false);
            newColumn.SetCellBottomSquared(_numberRows - 2, true, false);
        }

        /// <summary>
        /// Places the result cell. When a partial column already exists, or there are at most two
        /// columns, a new row is added with empty cells and the final cell goes under the last
        /// column. Otherwise a new partial column is added, filled with empty cells except for the
        /// final cell on the current bottom row.
        /// </summary>
        public void CreateFinalCell()
        {
            if (IsLastColumnPartial || _numberColumns <= 2)
            {
                for (int i = 0; i < _numberColumns - 1; i++)
                {
                    _columns[i].AddRow(_emptyCell);
                }

                LastColumn.AddRow(_finalCell);
                _numberRows++;
                LastColumn.SetCellBottomSquared(_numberRows - 2, true, true);
                LastColumn.SetCellBottomSquared(_numberRows - 1, true, false);
                LastColumn.SetCellBottomSquared(_numberRows - 1, false, false);
            }
            else
            {
                Column newColumn = AddColumn(_column);
                newColumn.PartialColumn = true;

                for (int i = 0; i < _numberRows - 1; i++)
                {
                    newColumn.AddRow(_emptyCell);
                }

                newColumn.AddRow(_finalCell);
                newColumn.SetCellTopSquared(_numberRows - 1, true, false);
                newColumn.SetCellBottomSquared(_numberRows - 1, true, false);
                _columns[_numberColumns - 2].SetCellBottomSquared(_numberRows - 1, true, true);
            }
        }

        /// <summary>
        /// Replaces the state and runs its Start immediately, so the new state's setup happens
        /// before control returns.
        /// </summary>
        public void SetState(State newState)
        {
            _state = newState;
            _state.Start();
        }

        /// <summary>
        /// Steps back through State.Return until the current state has the requested type. The loop
        /// continues until Return reaches a state of that type.
        /// </summary>
        public void ReturnUntilStateType(State.StateType type)
        {
            while (_state.Type != type) _state.Return();
        }

        public bool CheckOneRowOrColumn() => IsOnlyOneColumn || IsOnlyOneRow;

        /// <summary>
        /// Selects the first empty cell of the type, scanning columns from left to right. It
        /// returns false without looking when automatic transitions are off, so callers fall back
        /// to another cell type in that case as well.
        /// </summary>
        public bool ManualSelectEmptyType(Cell.Type type)
        {
            if (!_automaticTransition) return false;

            foreach (var column in _columns)
            {
                if (column.ManualSelectEmptyCellType(type)) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first cell of the type, scanning columns from left to right, that the column
        /// selected for the given correctness, or null if none was found.
        /// </summary>
        public ICell ManualSelectCorrectCellType(Cell.Type type, bool correct)
        {
            ICell cell;

            foreach (var column in _columns)
            {
                cell = column.ManualSelectCorrectCellType(type, correct);
                if (cell != null) return cell;
            }

            return null;
        }

        /// <summary>
        /// Coroutine version of the empty-cell selection that waits for the end of the frame. It
        /// does not check _automaticTransition itself, so callers must check it.
        /// </summary>
        public IEnumerator ManualSelectEmptyTypeEndFrame(Cell.Type type)
        {
            yield return new WaitForEndOfFrame();

            foreach (var column in _columns)
            {
                if (column.ManualSelectEmptyCellType(type)) break;
            }
        }

        public void SetCellsInputFieldColorStatus(bool status, Cell.Type cellType)
        {
            foreach (var column in _columns)
            {
                column.SetCellsInputFieldColorStatus(status, cellType);
            }
        }

        public void SetCellsInteractable(bool status, Cell.Type cellType)
        {
            foreach (var column in _columns)
            {
                column.SetCellsInteractable(status, cellType);
            }
        }

        /// <summary>
        /// Coordinates beyond the last column or row are ignored rather than indexed.
        /// </summary>
        public void SetInteractableCell(int column, int row, bool status)
        {
            if (_numberColumns - 1 < column) return;
            if (_numberRows - 1 < row) return;
            _columns[column].SetCellInteractable(row, status);
        }

        public void SetCorrectCellsInteractable(bool status, Cell.Type type, bool correct)
        {
            foreach (var column in _columns)
            {
                column.SetCorrectCellsInteractable(status, type, correct);
            }
        }

        public void SetOriginalColorsType(Cell.Type type)
        {
            foreach (var column in _columns)
            {
                column.SetOriginalColorsType(type);
            }
        }

        public void StateSuccess()
        {
            _state.Success();
        }

        /// <summary>
        /// Hides the remove buttons when removing would go below a minimum. That happens when rows
        /// plus columns without partials are at most 5, or when the chosen cell's own axis is at
        /// its minimum. Example: with 4 columns and 2 rows the sum is 6, but a cell in column 0
        /// still hides the buttons because the rows are at 2. Otherwise the layout is rebuilt
        /// before the buttons move to the cell, so they use its current position.
        /// </summary>
        public void ChangeRemoveButtonsPosition(DecompositionCell cell)
        {
            bool deactivate = false;
            if (NumberOfRowsColumnsWithoutPartials() <= MIN_ROWS_PLUS_COLUMNS) deactivate = true;
            if (cell.Coordinate.x == 0 && NumberOfRowsWithoutPartials() <= MINIMUM_ROWS) deactivate = true;
            if (cell.Coordinate.y == 0 && NumberOfColumnsWithoutPartials() <= MINIMUM_COLUMNS) deactivate = true;
            if (deactivate)
            {
                ChangeRemoveButtonStatus(false);
                return;
            }

            RebuildLayout();
            _buttonsController.ChangeRemoveButtonsPosition(cell.Coordinate);
        }

        /// <summary>
        /// Moves the remove buttons to a partial cell and tells the controller whether the cell is
        /// in the partial column or the partial row.
        /// </summary>
        public void ChangeRemoveButtonsPosition(PartialCell cell)
        {
            _buttonsController
                    .ChangeRemoveButtonsPartialPosition(cell.Coordinate,
                                                        _columns[cell.Coordinate.x].PartialColumn);
        }

        public void ChangeRemoveButtonStatus(bool status)
        {
            _buttonsController.SetRemoveButtonsStatus(status);
        }

        public void ChangeAddButtonStatus(bool status)
        {
            _buttonsController.SetAddButtonsStatus(status);
        }

        /// <summary>
        /// The completeness validator is called with true for all-filled and false for all-empty,
        /// for the cells of one type across every column.
        /// </summary>
        public bool CheckFilledCellsOfType(Cell.Type cellType)
        {
            return _fillmentValidator.CheckAllCellsOfType(cellType, _columns, true);
        }

        public bool CheckFinalCellCompleted()
        {
            // True only when a final cell exists and that bottom-right cell holds a value.
            return FinalCellInstanced && LastColumn.CheckFilledCell(_numberRows - 1);
        }

        public bool CheckAllEmptyCellsOfType(Cell.Type cellType)
        {
            return _fillmentValidator.CheckAllCellsOfType(cellType, _columns, false);
        }

        public bool CheckCorrectionCellsOfType(Cell.Type type)
        {
            return _correctnessValidator.CheckAllCellsOfType(type, _columns);
        }

        /// <summary>
        /// Clears values that depend on a changed part. A part in column 0 at row y clears row y in
        /// every other column. A part in row 0 at column x clears column x from row 1 downward.
        /// </summary>
        public void EmptyCellsFrom(DecompositionCell cell)
        {
            if (cell.Coordinate.x == 0)
            {
                for (int i = 1; i < _numberColumns; i++)
                {
                    _columns[i].EmptyCell(cell.Coordinate.y);
                }
            }
            else if (cell.Coordinate.y == 0)
            {
                _columns[cell.Coordinate.x].EmptyCellsFrom(cell.Coordinate.y + 1);
            }
        }

        /// <summary>
        /// Clears values that depend on a changed product. The cell's partial row sum in the last
        /// column is cleared if there is one, otherwise its partial column sum in the bottom row.
        /// The final cell is then cleared. If that leaves every partial cell empty, the state steps
        /// back to interior multiplication.
        /// </summary>
        public void EmptyCellsFrom(InteriorCell cell)
        {
            if (LastColumn.CheckCellType(cell.Coordinate.y, Cell.Type.PARTIAL))
                LastColumn.EmptyCell(cell.Coordinate.y);
            else if (_columns[cell.Coordinate.x].CheckCellType(_numberRows - 1, Cell.Type.PARTIAL))
                _columns[cell.Coordinate.x].EmptyCell(_numberRows - 1);

            EmptyFinalCell();

            if (!CheckAllEmptyCellsOfType(Cell.Type.PARTIAL)) return;
            ReturnUntilStateType(State.StateType.INTERIOR_MULTIPLICATION);
        }

        public void EmptyFinalCell()
        {
            if (!FinalCellInstanced) return;
            _columns[FinalCellCoordinate.x].EmptyCell(FinalCellCoordinate.y);
        }

        /// <summary>
        /// When all decomposition cells are filled and the state is waiting for them, the state
        /// advances, or in manual mode the event reports whether the parts match the statement.
        /// When some are empty, the state steps back to decomposition unless it is already in a
        /// partial-sum or final-sum step.
        /// </summary>
        public void CheckState(DecompositionCell cell)
        {
            if (CheckFilledCellsOfType(cell.CellType))
            {
                if (_state.CompleteCellType == cell.CellType)
                {
                    if (_automaticTransition) StateSuccess();
                    else StateTransitionAvailable?.Invoke(CheckDecompositionWithStatement());
                }
            }
            else if (_state.Type != State.StateType.PARTIAL_SUM &&
                     _state.Type != State.StateType.FINAL_SUM)
            {
                ReturnUntilStateType(State.StateType.DECOMPOSITION);
            }
        }

        /// <summary>
        /// Single exit for step results. Automatic mode advances only on a correct result. Manual
        /// mode never advances here and only raises StateTransitionAvailable.
        /// </summary>
        public void StateTransition(bool correct)
        {
            if (_automaticTransition)
            {
                if (correct) StateSuccess();
            }
            else StateTransitionAvailable?.Invoke(correct);
        }

        /// <summary>
        /// Returns to decomposition only from the partial-sum or final-sum steps. Any other state
        /// is left unchanged.
        /// </summary>
        public void CheckStateWithPartials()
        {
            if (_state.Type != State.StateType.PARTIAL_SUM && _state.Type != State.StateType.FINAL_SUM) return;
            ReturnUntilStateType(State.StateType.DECOMPOSITION);
        }

        /// <summary>
        /// Once all interior cells are filled during the step that expects them, correctness
        /// decides the transition. Emptying an interior cell outside decomposition steps back to
        /// interior multiplication.
        /// </summary>
        public void CheckState(InteriorCell cell)
        {
            if (CheckFilledCellsOfType(cell.CellType))
            {
                if (_state.CompleteCellType == cell.CellType)
                {
                    StateTransition(CheckCorrectionCellsOfType(cell.CellType));
                }
            }
            else if (_state.Type != State.StateType.DECOMPOSITION)
            {
                ReturnUntilStateType(State.StateType.INTERIOR_MULTIPLICATION);
            }
        }

        /// <summary>
        /// In automatic mode a filled set of partial cells advances only when all are correct, and
        /// the partial sum is then shown. Manual mode advances and reports true without checking
        /// correctness. Emptying every partial cell in automatic mode returns to the partial-sum
        /// step.
        /// </summary>
        public void CheckState(PartialCell cell)
        {
            if (CheckFilledCellsOfType(cell.CellType))
            {
                if (_state.CompleteCellType == cell.CellType)
                {
                    if (_automaticTransition)
                    {
                        if (CheckCorrectionCellsOfType(Cell.Type.PARTIAL))
                        {
                            StateSuccess();
                            SetVisualMultiplicationPartialSum();
                        }
                    }
                    else
                    {
                        StateSuccess();
                        StateTransitionAvailable?.Invoke(true);
                    }
                }
            }
            else if (_automaticTransition && CheckAllEmptyCellsOfType(cell.CellType))
            {
                ReturnUntilStateType(State.StateType.PARTIAL_SUM);
            }
        }

        /// <summary>
        /// Automatic mode colors the result text only when it is correct and always updates the
        /// background. The transition then depends on the cell's Correct flag.
        /// </summary>
        public void CheckState(FinalCell cell)
        {
            if (_automaticTransition)
            {
                if (cell.Correct) cell.CorrectTextColor(true);
                cell.CorrectCellBackground();
            }

            StateTransition(cell.Correct);
        }

        public void ValidateCell(InteriorCell cell)
        {
            _correctnessValidator.ValidateCell(cell, _columns);
        }

        /// <summary>
        /// A cell in the partial column is validated against the whole grid, since it sums across a
        /// row. A cell in the partial row is validated against its own column only.
        /// </summary>
        public void ValidateCell(PartialCell cell)
        {
            if (_columns[cell.Coordinate.x].PartialColumn)
                _correctnessValidator.ValidateCell(cell, _columns);
            else _correctnessValidator.ValidateCell(cell, _columns[cell.Coordinate.x]);
        }

        public void ValidateCell(FinalCell cell)
        {
            _correctnessValidator.ValidateCell(cell, _columns);
        }

        public void CorrectCellTextColor(Cell cell)
        {
            if (!_automaticTransition) return;
            cell.CorrectTextColor(cell.Correct);
        }

        /// <summary>
        /// Shows the sum of the entered parts for one factor. Index 0 sums column 0, and any other
        /// index sums row 0 across columns. Nothing changes in manual mode or after
        /// SetFixStatement.
        /// </summary>
        public void SetVisualDecomposedMultiplication(int numberColumn)
        {
            if (!_automaticTransition) return;

            if (_fixedMultiplication) return;

            if (numberColumn == 0)
                _visualMultiplication
                        .SetDecomposedColumnSumText(_correctnessValidator
                                                            .DecompositionColumnSum(FirstColumn));
            else
                _visualMultiplication
                        .SetDecomposedRowSumText(_correctnessValidator
                                                         .DecompositionRowSum(_columns));
        }

        /// <summary>
        /// Shows the result only when the final cell is correct, otherwise clears the result text.
        /// </summary>
        public void SetVisualMultiplicationResult(FinalCell cell)
        {
            if (cell.Correct) _visualMultiplication.SetResultText(cell.GetNumber());
            else EmptyVisualMultiplicationResult();
        }

        public void SetVisualMultiplicationResult(float result)
        {
            _visualMultiplication.SetResultText(result);
        }

        public void EmptyVisualMultiplicationResult()
        {
            _visualMultiplication.SetResultTextEmpty();
        }

        /// <summary>
        /// Skipped when either factor has a single part. If a partial row exists, all columns are
        /// passed, otherwise only the last (partial) column.
        /// </summary>
        public void SetVisualMultiplicationPartialSum()
        {
            if (IsOnlyOneColumn || IsOnlyOneRow) return;

            if (IsLastRowPartial)
                _visualMultiplication.SetPartialSumText(_columns, _numberRows);
            else _visualMultiplication.SetPartialSumText(LastColumn, _numberRows);
        }

        public void EmptyVisualMultiplicationPartialSum()
        {
            _visualMultiplication.EmptyPartialSum();
        }

        public void SetVisualMultiplicationStatus(bool status)
        {
            _visualMultiplication.gameObject.SetActive(status);
        }

        public void SetVisualMultiplicationResultStatus(bool status)
        {
            _visualMultiplication.SetResultObjectsStatus(status);
        }

        public void CellModifiedCallback(Cell cell)
        {
            CellModified?.Invoke(cell);
        }

        /// <summary>
        /// The controller stores the coordinate so ManualDeselectLastCell and the remove handlers
        /// can read it back later.
        /// </summary>
        public void CellSelectedCallback(Vector2Int coordinate)
        {
            _buttonsController.SelectedCellCoordinate = coordinate;
            CellSelected?.Invoke(coordinate);
        }

        public void CellDeselectedCallback(Cell cell)
        {
            CellDeselected?.Invoke(cell);
        }

        public void SetStatement(float rowNumber, float columnNumber)
        {
            _visualMultiplication.SetDecomposedRowSumText(rowNumber);
            _visualMultiplication.SetDecomposedColumnSumText(columnNumber);
        }

        /// <summary>
        /// Shows the statement and locks it, so later part edits don't overwrite the displayed
        /// numbers.
        /// </summary>
        public void SetFixStatement(float rowNumber, float columnNumber)
        {
            SetStatement(rowNumber, columnNumber);

            _fixedMultiplication = true;
        }

        public void ManualSelectCell(int column, int row)
        {
            _columns[column].ManualSelectRow(row);
        }

        public void ManualDeselectLastCell()
        {
            Vector2Int lastCell = _buttonsController.SelectedCellCoordinate;
            _columns[lastCell.x].ManualDeselectRow(lastCell.y);
        }

        public void SetAutomaticRemoveButtonStatus(bool status)
        {
            _buttonsController.AutomaticButtonActivationStatus = status;
        }

        public void SetRemoveColumnButtonsStatus(bool status)
                => _buttonsController.SetRemoveColumnButtonsStatus(status);

        public void SetRemoveRowButtonsStatus(bool status)
                => _buttonsController.SetRemoveRowButtonsStatus(status);

        public void SetAddButtonsStatus(bool status) => _buttonsController.SetAddButtonsStatus(status);

        public void SetAddButtonsInteractable(bool status) => _buttonsController.SetAddButtonsInteractable(status);

        public void SetAddColumnButtonInteractable(bool status)
                => _buttonsController.SetAddColumnButtonInteractable(status);

        public void SetAddRowButtonInteractable(bool status)
                => _buttonsController.SetAddRowButtonInteractable(status);

        public void SetDraggableStatus(bool status)
        {
            _draggable.IsDraggable = status;
        }

        public float GetCellNumber(int column, int row)
        {
            return _columns[column].GetCellNumber(row);
        }

        public Cell.Type GetCellType(int column, int row)
        {
            return _columns[column].GetCellType(row);
        }

        /// <summary>
        /// Automatic mode treats removal of decomposition cells as a correct step. Manual mode
        /// checks the remaining parts against the statement.
        /// </summary>
        public void OnRemoveCellsDecomposition()
        {
            bool correct;
            if (_automaticTransition) correct = true;
            else correct = CheckDecompositionWithStatement();
            StateTransition(correct);
        }

        public void CorrectAllCellsTextOfType(Cell.Type type)
        {
            foreach (var column in _columns)
            {
                column.CorrectCellsTextColor(type);
            }
        }

        public void SetCellsTextColorCorrection(Vector2Int coordinate, bool correction)
        {
            _columns[coordinate.x].CorrectCellTextColor(coordinate.y, correction);
        }

        private void SetAllCellsNormalBackgroundType(Cell.Type type)
        {
            foreach (var column in _columns)
            {
                column.SetCellsNormalBackgroundColor(type);
            }
        }

        private void SetAllCellsIncorrectBackgroundType(Cell.Type type, bool goBack = false)
        {
            foreach (var column in _columns)
            {
                column.SetCellsIncorrectBackgroundColor(type, goBack);
            }
        }

        public void EmptyIncorrectCellsType(Cell.Type type)
        {
            foreach (var column in _columns)
            {
                column.EmptyIncorrectCellsType(type);
            }
        }

        /// <summary>
        /// The validator's result is stored as InversedFactors, which the solve and efficiency
        /// methods below use to decide which statement number belongs to rows and which to columns.
        /// </summary>
        public void CorrectDecompositionCells()
        {
            _visualMultiplication.InversedFactors =
                    _correctnessValidator.CorrectDecompositionCells(_visualMultiplication.RowNumber,
                                                                    _visualMultiplication.ColumnNumber, _columns);
        }

        public bool CheckDecompositionWithStatement()
        {
            float rowNumber = _visualMultiplication.RowNumber;
            float columnNumber = _visualMultiplication.ColumnNumber;
            return _correctnessValidator.CheckDecompositionWithStatement(rowNumber, columnNumber, _columns);
        }

        /// <summary>
        /// Replaces an axis's parts only when its first part is flagged incorrect, because the
        /// efficiency checks store the overall result there. Zero parts are then removed. If each
        /// factor is left with one part, both axes are solved again. Interior flags are recomputed
        /// against the new grid, wrong interior values are cleared and the interior cells are
        /// locked.
        /// </summary>
        public void SolveDecompositionCells()
        {
            if (!_columns[1].CheckCorrectCell(0)) SolveFactor1RowDecomposition();

            if (!FirstColumn.CheckCorrectCell(1)) SolveFactor2ColumnDecomposition();

            RemoveZeroRowCells();
            RemoveZeroColumnCells();

            if (IsOnlyOneColumn && IsOnlyOneRow)
            {
                SolveFactor1RowDecomposition();
                SolveFactor2ColumnDecomposition();
            }

            CorrectInteriorCells();

            SetCellsInputFieldColorStatus(false, Cell.Type.DECOMPOSITION);
            EmptyIncorrectCellsType(Cell.Type.INTERIOR);
            SetCellsInputFieldColorStatus(false, Cell.Type.INTERIOR);
            SetCellsInteractable(false, Cell.Type.INTERIOR);
        }

        /// <summary>
        /// Resizes the rows to one header row plus one row per part of the efficient decomposition,
        /// then writes each part into column 0 and marks it correct. Example: three parts give four
        /// rows, filled at rows 1 to 3.
        /// </summary>
        private void SolveFactor2ColumnDecomposition()
        {
            float[] efficientNumbers;

            if (_visualMultiplication.InversedFactors)
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.RowNumber);
            else
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.ColumnNumber);

            int newNumberRows = efficientNumbers.Length;
            while (_numberRows > newNumberRows + 1) RemoveRow(_numberRows - 1);
            while (_numberRows < newNumberRows + 1) AddRow();

            for (int i = 0; i < newNumberRows; i++)
            {
                FirstColumn.SetCellNumber(i + 1, efficientNumbers[i]);
                FirstColumn.SetCellCorrect(i + 1, true);
            }
        }

        /// <summary>
        /// Same as the column-factor version, but along row 0. Three parts give four columns, with
        /// parts written at columns 1 to 3.
        /// </summary>
        private void SolveFactor1RowDecomposition()
        {
            float[] efficientNumbers;

            if (_visualMultiplication.InversedFactors)
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.ColumnNumber);
            else
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.RowNumber);


            int newNumberColumns = efficientNumbers.Length;
            while (_numberColumns > newNumberColumns + 1) RemoveColumn(_numberColumns - 1);
            while (_numberColumns < newNumberColumns + 1) AddColumnInterior();

            for (int i = 0; i < newNumberColumns; i++)
            {
                _columns[i + 1].SetCellNumber(0, efficientNumbers[i]);
                _columns[i + 1].SetCellCorrect(0, true);
            }
        }

        /// <summary>
        /// After a removal, the next row shifts into index i, so i is decremented to check that row
        /// as well. Example: parts 0,0,5 in rows 1 to 3 are reduced to one row holding 5.
        /// </summary>
        private void RemoveZeroRowCells()
        {
            for (int i = 1; i < _numberRows; i++)
            {
                if (FirstColumn.GetCellNumber(i) == 0)
                {
                    RemoveRow(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Decrements i after each removal for the same reason, so zero parts standing next to each
        /// other are all removed.
        /// </summary>
        private void RemoveZeroColumnCells()
        {
            for (int i = 1; i < _numberColumns; i++)
            {
                if (_columns[i].GetCellNumber(0) == 0)
                {
                    RemoveColumn(i);
                    i--;
                }
            }
        }

        private int CountZeroRowCells()
        {
            int j = 0;
            for (int i = 1; i < _numberRows; i++)
            {
                if (FirstColumn.GetCellNumber(i) == 0) j++;
            }

            return j;
        }

        private int CountZeroColumnCells()
        {
            int j = 0;
            for (int i = 1; i < _numberColumns; i++)
            {
                if (_columns[i].GetCellNumber(0) == 0) j++;
            }

            return j;
        }

        /// <summary>
        /// Both checks always run because each writes per-cell correctness flags. The result is
        /// true only when both axes are efficient.
        /// </summary>
        public bool CheckDecompositionEfficiency()
        {
            bool resultRows = CheckDecomposedRowEfficiency();
            bool resultColumns = CheckDecomposedColumnEfficiency();

            return resultRows && resultColumns;
        }

        /// <summary>
        /// The row-0 parts fail when there are more of them than the efficient decomposition's
        /// length minus the counted zeros, or when any part has a nonzero value below its leading
        /// digit. Example: 340 gives 340 % 100 = 40, so that part is flagged incorrect. The first
        /// part's flag is finally overwritten with the overall result, which
        /// SolveDecompositionCells reads later.
        /// </summary>
        private bool CheckDecomposedRowEfficiency()
        {
            bool result = true;

            float[] efficientNumbers;

            if (_visualMultiplication.InversedFactors)
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.ColumnNumber);
            else
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.RowNumber);

            if (_numberColumns - 1 > efficientNumbers.Length - CountZeroRowCells())
                result = false;
            for (int i = 1; i < _numberColumns; i++)
            {
                int littleDigits;
                if (CheckDecimal(_columns[i].GetCellNumber(0)))
                    littleDigits = DecimalModulus(_columns[i].GetCellNumber(0));
                else
                    littleDigits = IntegerModulus(_columns[i].GetCellNumber(0));
                // The flag is set to littleDigits == 0, so only a part with no lower digits is correct.
                _columns[i].SetCellCorrect(0, littleDigits == 0);
                if (littleDigits != 0) result = false;
            }

            _columns[1].SetCellCorrect(0, result);

            return result;
        }
        
        /// <summary>
        /// True when the value has a fractional part, because the int cast drops it.
        /// </summary>
        private bool CheckDecimal(float number) => (int) number != number;

        /// <summary>
        /// Keeps the digits below the leading one. For 300 there are 3 digits and 300 % 100 = 0.
        /// For 7 there is 1 digit and 7 % 1 = 0, so single digits always pass.
        /// </summary>
        private int IntegerModulus(float number)
        {
            int countDigits = UtilFunctions.CountDigitsOfNumber((int) number);
            return (int) number % (int) Mathf.Pow(10, countDigits - 1);
        }

        /// <summary>
        /// For a value with d decimals (counted by the validator), scales by 10^d and returns the
        /// remainder modulo 10^(d-1), which is zero only when just the leading decimal digit is
        /// nonzero.
        /// </summary>
        private int DecimalModulus(float number)
        {
            int countDecimals = _correctnessValidator.CountDecimals(number);
            return (int) ((number * Mathf.Pow(10, countDecimals)) %
                          Mathf.Pow(10, countDecimals - 1));
        }


        /// <summary>
        /// Mirror of the row check for the parts in column 0 (rows 1 onward), comparing their count
        /// against the other factor's efficient decomposition. Row 1's flag ends up holding the
        /// overall result.
        /// </summary>
        private bool CheckDecomposedColumnEfficiency()
        {
            bool result = true;

            float[] efficientNumbers;

            if (_visualMultiplication.InversedFactors)
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.RowNumber);
            else
                efficientNumbers = _correctnessValidator
                        .EfficientDecomposition(_visualMultiplication.ColumnNumber);

            if (_numberRows - 1 > efficientNumbers.Length - CountZeroColumnCells())
                result = false;

            for (int i = 1; i < _numberRows; i++)
            {
                int littleDigits;
                if (CheckDecimal(FirstColumn.GetCellNumber(i)))
                    littleDigits = DecimalModulus(FirstColumn.GetCellNumber(i));
                else
                    littleDigits = IntegerModulus(FirstColumn.GetCellNumber(i));

                FirstColumn.SetCellCorrect(i, littleDigits == 0);
                if (littleDigits != 0) result = false;
            }

            FirstColumn.SetCellCorrect(1, result);

            return result;
        }

        /// <summary>
        /// Fills in only the interior cells that are not yet correct, using the validator's product
        /// for each coordinate, and marks them correct. Cells already correct keep the learner's
        /// value.
        /// </summary>
        public void SolveInteriorCells()
        {
            for (int i = 0; i < _numberColumns; i++)
            {
                for (int j = 0; j < _numberRows; j++)
                {
                    if (!_columns[i].CheckCellType(j, Cell.Type.INTERIOR) ||
                        _columns[i].CheckCorrectCell(j)) continue;
                    float correctValue = _correctnessValidator
                            .SolveInteriorMultiplication(new Vector2Int(i, j),
                                                         _columns);
                    _columns[i].SetCellNumber(j, correctValue);
                    _columns[i].SetCellCorrect(j, true);
                }
            }
        }

        /// <summary>
        /// Recomputes the correctness flag of every interior cell by comparing its value with the
        /// validator's product for that coordinate. Values are not changed.
        /// </summary>
        public void CorrectInteriorCells()
        {
            for (int i = 0; i < _numberColumns; i++)
            {
                for (int j = 0; j < _numberRows; j++)
                {
                    if (!_columns[i].CheckCellType(j, Cell.Type.INTERIOR)) continue;
                    float correctValue = _correctnessValidator
                            .SolveInteriorMultiplication(new Vector2Int(i, j),
                                                         _columns);
                    float currentValue = _columns[i].GetCellNumber(j);
                    _columns[i].SetCellCorrect(j, currentValue == correctValue);
                }
            }
        }


        /// <summary>
        /// A partial-column cell in row j gets the sum of row j over the part columns, from column
        /// 1 up to the one before the partial column. A partial-row cell gets the sum of its
        /// column's interior cells. Cells already marked correct are skipped, and no correctness
        /// flag is set here.
        /// </summary>
        public void SolvePartialCells()
        {
            for (int i = 0; i < _numberColumns; i++)
            {
                for (int j = 0; j < _numberRows; j++)
                {
                    if (!_columns[i].CheckCellType(j, Cell.Type.PARTIAL) ||
                        _columns[i].CheckCorrectCell(j)) continue;
                    float correctValue = 0;
                    if (_columns[i].PartialColumn)
                    {
                        for (int k = 1; k < _numberColumns - 1; k++)
                        {
                            correctValue += _columns[k].GetCellNumber(j);
                        }
                    }
                    else
                        correctValue += _columns[i].GetSummatoryByType(Cell.Type.INTERIOR);

                    _columns[i].SetCellNumber(j, correctValue);
                }
            }
        }

        /// <summary>
        /// Writes the validator's product into the bottom-right cell and marks it correct. It
        /// assumes the last column's bottom row holds the final cell.
        /// </summary>
        public void SolveFinalCell()
        {
            LastColumn.SetCellNumber(_numberRows - 1,
                                     _correctnessValidator.ResultMultiplication(_columns));
            LastColumn.SetCellCorrect(_numberRows - 1, true);
        }

        /// <summary>
        /// Out-of-range coordinates are ignored, as in SetInteractableCell.
        /// </summary>
        public void SelectFeedbackCell(int column, int row, bool status)
        {
            if (_numberColumns - 1 < column) return;
            if (_numberRows - 1 < row) return;
            _columns[column].SelectFeedbackCell(row, status);
        }

        public void SelectFeedbackAddColumnButton(bool status)
                => _buttonsController.SelectFeedbackAddColumnButton(status);

        public void SelectFeedbackAddRowButton(bool status) => _buttonsController.SelectFeedbackAddRowButton(status);

        public void SelectFeedbackRemoveRowButton(bool status)
                => _buttonsController.SelectFeedbackRemoveRowButton(status);


        /// <summary>
        /// True applies the incorrect-background color to every cell of the type, and false
        /// restores the normal background.
        /// </summary>
        public void CorrectFeedbackColor(bool status, Cell.Type type)
        {
            if (status)
                SetAllCellsIncorrectBackgroundType(type);
            else
                SetAllCellsNormalBackgroundType(type);
        }

        /// <summary>
        /// Applies feedback selection to each cell of the given type. Every coordinate tested is
        /// within the grid, so none is skipped by the bounds check.
        /// </summary>
        public void SelectFeedbackAllCellsType(Cell.Type type, bool status)
        {
            for (int i = 0; i < _numberColumns; i++)
            {
                for (int j = 0; j < _numberRows; j++)
                {
                    if (_columns[i].CheckCellType(j, type)) SelectFeedbackCell(i, j, status);
                }
            }
        }

        public void ColorFeedbackCell(Vector2Int coordinate, Color color)
        {
            _columns[coordinate.x].SetCellBackgroundColor(coordinate.y, color);
        }

        /// <summary>
        /// Called by Unity when the component starts. It builds the grid only when
        /// _initializeOnStart is set, otherwise Initialize must be called from elsewhere.
        /// </summary>
        private void Start()
        {
            if (_initializeOnStart) Initialize();
        }
    }
}
