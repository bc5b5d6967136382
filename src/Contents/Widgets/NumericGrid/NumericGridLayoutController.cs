/*
 * Builds a grid of numbered cells and changes the cells' states for the menus and activities.
 * Awake records the singleton, collects the cells already under the layout and builds the grid.
 * Size and numbering change only through ResizeGrid, which checks the values before calling
 * LoadNumericGrid. Every change to the rules, the multiplication table or the primes re-runs
 * ApplyRules over all cells. The other methods hide numbers, make holes, ask questions, apply
 * masks and circles and colour snakes, and snake drawing is reported through three events that
 * carry the cell index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Contents.Widgets.NumericGrid
{
    /// <summary>
    /// Builds the numeric grid (rows x columns of cells numbered from the first number by the
    /// offset) and applies to its cells the rules, primes, multiplication tables, circles, masks,
    /// hidden numbers and drawn snakes that the menus and activities ask for.
    /// </summary>
    public class NumericGridLayoutController : MonoBehaviour
    {
        /// <summary>
        /// Numbers from _startingNum to _endingNum, one every _offsetJump, coloured _ruleColor.
        /// </summary>
        [Serializable]
        public struct Rule
        {
            /// <summary>
            /// Rule is a struct with default equality, so IndexOf and Remove below match a rule by
            /// its field values.
            /// </summary>
            public int _startingNum;
            public int _endingNum;
            public int _offsetJump;
            public Color _ruleColor;
        }

        /// <summary>
        /// None is the numbered grid that the menus act on; Holes is the grid with random holes.
        /// </summary>
        public static class NumericGridLoaded { public const int None = 0; public const int Holes = 1; }

        public delegate void CellDelegate(int cellIndex);

        [SerializeField] private NumericGridCell _cellPrefab;
        [SerializeField] private GridLayoutGroup _gridLayout;
        /// <summary>
        /// Upper limits that ResizeGrid accepts for rows and columns.
        /// </summary>
        [SerializeField] private int _maxRows = 10;
        [SerializeField] private int _maxCols = 10;
        /// <summary>
        /// The number of cells CreateRandomHoles hides, or fewer when the grid is smaller.
        /// </summary>
        [SerializeField] private int _holesCount = 10;
        [SerializeField] private GameObject _gridCreatorMenu;
        [SerializeField] private GameObject _gridRulesMenu;
        [SerializeField] private GameObject _multiplicationTableMenu;
        [SerializeField] private GameObject _maskTrigger;

        /// <summary>
        /// Set in Awake, so the most recently awakened controller is the one Instance returns.
        /// </summary>
        private static NumericGridLayoutController _instance;

        private NumericGridCell[] _gridCells = new NumericGridCell[0];
        private int _rows = 10;
        private int _cols = 10;
        private int _firstNumber = 1;
        private int _offset = 1;
        private readonly List<Rule> _rules = new List<Rule>();
        /// <summary>
        /// Nullable, so having no table differs from having any table rule.
        /// </summary>
        private Rule? _multiplicationTable;
        /// <summary>
        /// -1 means no circle is selected.
        /// </summary>
        private int _selectedCircle = -1;
        private bool _isHiddenText;
        private bool _isHiddenUncoloredText;

        public static NumericGridLayoutController Instance => _instance;

        public NumericGridCell[] GridCells => _gridCells;
        public int GridCollumns => _cols;
        public int CurrentGridLoaded { get; set; }
        public bool BlockedDrawing { get; set; }
        public bool UseSquareOnClick { get; set; }
        public bool IsDrawingSnake { get; set; }
        public bool UsePrimeNumbers { get; private set; }
        public bool IsHiddenColors { get; private set; }

        public event CellDelegate OnFirstCellDrawn;
        public event CellDelegate OnCellDrawn;
        public event CellDelegate OnLastCellDrawn;

        private void Awake()
        {
            _instance = this;
            // Cells already placed under the grid are used before new ones are created.
            _gridCells = (_gridLayout != null ? _gridLayout.transform : transform).GetComponentsInChildren<NumericGridCell>(true);
            // Builds the grid with the default 10x10 size, numbered from 1 in steps of 1.
            LoadNumericGrid();
        }

        #region Grid

        /// <summary>
        /// Creates the cells missing for the current size, hides the extra ones and numbers them.
        /// </summary>
        public void LoadNumericGrid()
        {
            int count = _rows * _cols;
            var cells = new List<NumericGridCell>(_gridCells);
            Transform parent = _gridLayout != null ? _gridLayout.transform : transform;
            while (cells.Count < count)
            {
                // Creates cells only while there are fewer than rows*cols.
                NumericGridCell cell = Instantiate(_cellPrefab, parent);
                cell.gameObject.SetActive(true);
                cells.Add(cell);
            }
            // Cells beyond rows*cols are deactivated and are not kept in _gridCells.
            for (int i = 0; i < cells.Count; i++) cells[i].gameObject.SetActive(i < count);
            _gridCells = cells.GetRange(0, count).ToArray();

            if (_gridLayout != null)
            {
                // A fixed column count makes the layout wrap after _cols cells, so index i is at
                // row i / _cols and column i % _cols.
                _gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                _gridLayout.constraintCount = _cols;
            }

            for (int i = 0; i < _gridCells.Length; i++)
            {
                // Cells are numbered row by row. For a first number of 5 and an offset of 3 the
                // values are 5, 8, 11 and so on.
                _gridCells[i]._targetValue = _firstNumber + i * _offset;
                ClearCell(_gridCells[i]);
            }
            // Runs after numbering so the squares are worked out again for the new numbers.
            ApplyRules();
        }

        /// <summary>
        /// Each of these changes one value and passes the current values for the rest.
        /// </summary>
        public void RowModified(int rows) => ResizeGrid(rows, _cols, _firstNumber, _offset);
        public void ColModified(int cols) => ResizeGrid(_rows, cols, _firstNumber, _offset);
        public void FirstNumModified(int firstNumber) => ResizeGrid(_rows, _cols, firstNumber, _offset);
        public void OffsetModified(int offset) => ResizeGrid(_rows, _cols, _firstNumber, offset);

        /// <summary>
        /// The grid is rebuilt only when the sizes fit and the last number stays under 1000;
        /// otherwise the creator menu marks the wrong fields.
        /// </summary>
        private void ResizeGrid(int rows, int cols, int firstNumber, int offset)
        {
            // The last cell holds firstNumber + (rows*cols - 1) * offset. A 10x10 grid from 1 with
            // an offset of 10 ends at 991 and is accepted; with an offset of 11 it ends at 1090
            // and is refused.
            bool validNumbers = firstNumber > 0 && offset > 0 && firstNumber + (rows * cols - 1) * offset < 1000;
            bool valid = rows > 0 && rows <= _maxRows && cols > 0 && cols <= _maxCols && validNumbers;
            // The menu is told the limits and whether the numbers are valid on every call, before
            // the check below.
            if (GridCreatorMenu.Instance != null)
                GridCreatorMenu.Instance.WrongInputManager(cols, _maxCols, rows, _maxRows, validNumbers);
            // Invalid input stores nothing and leaves the grid as it is.
            if (!valid) return;

            _rows = rows;
            _cols = cols;
            _firstNumber = firstNumber;
            _offset = offset;
            LoadNumericGrid();
        }

        public void SwapGrids()
        {
            // Switches between the two grid kinds. SoftReset runs before the holes are made, so
            // they start on a cleared grid.
            CurrentGridLoaded = CurrentGridLoaded == NumericGridLoaded.None ? NumericGridLoaded.Holes : NumericGridLoaded.None;
            SoftReset();
            if (CurrentGridLoaded == NumericGridLoaded.Holes) CreateRandomHoles();
        }

        /// <summary>
        /// Hides the numbers of random cells for the player to fill in.
        /// </summary>
        public void CreateRandomHoles()
        {
            foreach (NumericGridCell cell in _gridCells)
            {
                // Shows every number and clears the colours first, so holes from an earlier call
                // don't remain.
                cell.ChangeState(NumericGridCell.CellState.ShowText);
                cell.ChangeState(NumericGridCell.CellState.NoColors);
            }
            var free = new List<NumericGridCell>(_gridCells);
            for (int i = 0; i < _holesCount && free.Count > 0; i++)
            {
                // Draws cells without putting them back, so no cell is picked twice.
                int index = Random.Range(0, free.Count);
                free[index].ChangeState(NumericGridCell.CellState.HideTextUncolored);
                free.RemoveAt(index);
            }
        }

        /// <summary>
        /// Hides the number of one more marked cell (or, with no marked cell left, of any shown
        /// cell) for the player to answer.
        /// </summary>
        public void IterateInterrogation()
        {
            var marked = new List<NumericGridCell>();
            var unmarked = new List<NumericGridCell>();
            foreach (NumericGridCell cell in _gridCells)
            {
                // Skips cells whose number is already hidden and cells already answered correctly.
                // Masked cells are counted as neither marked nor unmarked.
                if (cell.TextState != NumericGridCell.CellState.ShowText || cell.CorrectnessState is CorrectCellStateHandler) continue;
                if (cell.AestheticState is UnmarkedStateHandler) unmarked.Add(cell);
                else if (!(cell.AestheticState is MaskedStateHandler)) marked.Add(cell);
            }
            // Marked cells come first and are hidden with HideText; only when none are left is an
            // unmarked cell hidden with HideTextUncolored. If no cell qualifies, nothing changes.
            if (marked.Count > 0)
                marked[Random.Range(0, marked.Count)].ChangeState(NumericGridCell.CellState.HideText);
            else if (unmarked.Count > 0)
                unmarked[Random.Range(0, unmarked.Count)].ChangeState(NumericGridCell.CellState.HideTextUncolored);
        }

        /// <summary>
        /// Clears marks, answers and hidden numbers but keeps the grid, its rules and menus.
        /// </summary>
        public void SoftReset()
        {
            // Clears the toggle flags so the next toggle starts again by hiding.
            _isHiddenText = _isHiddenUncoloredText = false;
            IsHiddenColors = false;
            foreach (NumericGridCell cell in _gridCells) ClearCell(cell);
            ApplyRules();
        }

        public void ResetWidget()
        {
            _rules.Clear();
            _multiplicationTable = null;
            UsePrimeNumbers = false;
            _selectedCircle = -1;
            // Goes back to the default grid values directly, without passing through ResizeGrid;
            // CurrentGridLoaded and the drawing flags are left as they are.
            _rows = 10;
            _cols = 10;
            _firstNumber = 1;
            _offset = 1;
            if (GridCreatorMenu.Instance != null) GridCreatorMenu.Instance.ResetMenu();
            if (RulesCreatorMenu.Instance != null) RulesCreatorMenu.Instance.ResetMenu();
            if (GridMultiplicationTables.Instance != null) GridMultiplicationTables.Instance.ResetButtons();
            if (CircleButtonsManager.Instance != null) CircleButtonsManager.Instance.ResetButtons();
            SetActive(_gridCreatorMenu, false);
            SetActive(_gridRulesMenu, false);
            SetActive(_multiplicationTableMenu, false);
            _isHiddenText = _isHiddenUncoloredText = false;
            IsHiddenColors = false;
            LoadNumericGrid();
        }

        private void ClearCell(NumericGridCell cell)
        {
            cell.BlockedCell = false;
            cell._isHelpCell = cell._isHelpMark = false;
            // Clears colours, shows the number and sets the cell neutral, which undoes holes,
            // squares and answers alike.
            cell.ChangeState(NumericGridCell.CellState.NoColors);
            cell.ChangeState(NumericGridCell.CellState.ShowText);
            cell.ChangeState(NumericGridCell.CellState.Neutral);
        }

        #endregion

        #region Menus and toggles

        public void ToggleGridCreatorMenu()
        {
            SetActive(_gridRulesMenu, false);
            // Opening either menu closes the other, and each menu opens if closed and closes if
            // open.
            SetActive(_gridCreatorMenu, _gridCreatorMenu != null && !_gridCreatorMenu.activeSelf);
        }

        public void ToggleGridRulesMenu()
        {
            SetActive(_gridCreatorMenu, false);
            SetActive(_gridRulesMenu, _gridRulesMenu != null && !_gridRulesMenu.activeSelf);
        }

        public void ToggleMultiplicationTable()
        {
            SetActive(_multiplicationTableMenu, _multiplicationTableMenu != null && !_multiplicationTableMenu.activeSelf);
        }

        public void ToggleTextHideShow()
        {
            _isHiddenText = !_isHiddenText;
            foreach (NumericGridCell cell in _gridCells)
                cell.ChangeState(_isHiddenText ? NumericGridCell.CellState.HideText : NumericGridCell.CellState.ShowText);
        }

        public void ToggleUncoloredTextHideShow()
        {
            _isHiddenUncoloredText = !_isHiddenUncoloredText;
            foreach (NumericGridCell cell in _gridCells)
            {
                // Hiding applies to every cell, but showing only restores cells hidden this way,
                // so cells hidden with HideText stay hidden.
                if (_isHiddenUncoloredText) cell.ChangeState(NumericGridCell.CellState.HideTextUncolored);
                else if (cell.TextState == NumericGridCell.CellState.HideTextUncolored) cell.ChangeState(NumericGridCell.CellState.ShowText);
            }
        }

        public void ToggleColorsHideShow()
        {
            // The flag is set after the colours are hidden and cleared before they are restored.
            if (!IsHiddenColors)
            {
                foreach (NumericGridCell cell in _gridCells) cell.HideColors();
                IsHiddenColors = true;
            }
            else
            {
                IsHiddenColors = false;
                foreach (NumericGridCell cell in _gridCells) cell.RestoreColors();
            }
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target != null) target.SetActive(active);
        }

        #endregion

        #region Rules, primes and multiplication tables

        public void NewRule(Rule rule)
        {
            _rules.Add(rule);
            ApplyRules();
        }

        public void ModifyExistingRule(Rule newRule, Rule oldRule)
        {
            // Matches by value, so with two equal rules only the first is replaced. A rule that
            // isn't found is added instead.
            int index = _rules.IndexOf(oldRule);
            if (index >= 0) _rules[index] = newRule;
            else _rules.Add(newRule);
            ApplyRules();
        }

        public void DeleteExistingRule(Rule rule)
        {
            // Removes only the first rule equal to the given one.
            _rules.Remove(rule);
            ApplyRules();
        }

        public void AddMultiplicationTable(Rule table)
        {
            _multiplicationTable = table;
            ApplyRules();
        }

        public void RemoveMultiplicationTable()
        {
            _multiplicationTable = null;
            ApplyRules();
        }

        public void TogglePrimes(bool usePrimes)
        {
            UsePrimeNumbers = usePrimes;
            ApplyRules();
        }

        public bool CheckForPrime(int number)
        {
            // Trial division up to the square root: 91 fails at i = 7, while 97 passes every i up
            // to 9. Numbers under 2 are never prime.
            if (number < 2) return false;
            for (int i = 2; i * i <= number; i++)
                if (number % i == 0) return false;
            return true;
        }

        /// <summary>
        /// Squares every cell that a rule, the multiplication table or the primes select; the
        /// others lose their square (cells keep their circles).
        /// </summary>
        private void ApplyRules()
        {
            // Works on a copy so the table is never added to _rules itself; the table goes last.
            var rules = new List<Rule>(_rules);
            if (_multiplicationTable != null) rules.Add(_multiplicationTable.Value);
            // An empty set (not null) lets cells that no longer qualify lose their square.
            Rule[] ruleSet = rules.ToArray();
            foreach (NumericGridCell cell in _gridCells)
                cell.ChangeState(NumericGridCell.CellState.Square, ruleSet);
        }

        #endregion

        #region Circles and masks

        public void SelectCircle(int index)
        {
            // Choosing the selected circle again deselects it.
            _selectedCircle = _selectedCircle == index ? -1 : index;
        }

        /// <summary>
        /// True with the selected circle's colour (taken from its button image) when one is
        /// selected.
        /// </summary>
        public bool ApplyCircle(out Color? color)
        {
            color = null;
            if (_selectedCircle < 0 || CircleButtonsManager.Instance == null) return false;
            // The colour is read from the button image on each call, so it follows any change to
            // that image.
            color = CircleButtonsManager.Instance.CircleImages[_selectedCircle].color;
            return true;
        }

        public void ActivateMaskTrigger() => SetActive(_maskTrigger, true);
        public void DisableMaskTrigger() => SetActive(_maskTrigger, false);

        public void ApplyMask(CellMaskBase mask, int originCellIndex)
        {
            // An origin outside the grid does nothing.
            if (originCellIndex < 0 || originCellIndex >= _gridCells.Length) return;
            Vector2 origin = mask.TransformTo2D(originCellIndex, _cols);
            // The mask decides from the origin and the grid size which cells it covers. Covered
            // cells become Masked, and the others are left unchanged.
            for (int i = 0; i < _gridCells.Length; i++)
                if (mask.IsAfected(i, _rows, _cols, origin))
                    _gridCells[i].ChangeState(NumericGridCell.CellState.Masked);
        }

        #endregion

        #region Snakes

        /// <summary>
        /// The event gets -1 for a cell that isn't in the current grid.
        /// </summary>
        public void FirstCellSelected(NumericGridCell cell) => OnFirstCellDrawn?.Invoke(Array.IndexOf(_gridCells, cell));
        public void CellSelected(NumericGridCell cell) => OnCellDrawn?.Invoke(Array.IndexOf(_gridCells, cell));
        public void LastCellSelected(NumericGridCell cell) => OnLastCellDrawn?.Invoke(Array.IndexOf(_gridCells, cell));

        public void ApplySnake(int[] cells, Color color)
        {
            foreach (int index in cells)
                _gridCells[index].ChangeState(NumericGridCell.CellState.ForceSquare, null, color, true);
        }

        public void ResetCellsBlock()
        {
            // Unblocks every cell in the grid.
            foreach (NumericGridCell cell in _gridCells) cell.BlockedCell = false;
        }

        public void UpdateCellsCurrentColor(Color color)
        {
            // Sets the same colour on every cell.
            foreach (NumericGridCell cell in _gridCells) cell.SetCellColor(color);
        }

        #endregion
    }
}
