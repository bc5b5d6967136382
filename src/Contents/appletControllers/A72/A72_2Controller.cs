/*
 * A multiplication exercise: every multiple of a hidden value from 2 to 9 is marked on a 10x10
 * numeric grid, and the learner picks the button showing that value. Start wires the buttons and
 * the UI lock events, then LateStart loads the first statement. Each statement draws an unused
 * value, marks its multiples and, when CurrentPack is 1, keeps only a random 5x5 window of the
 * grid visible; help in that pack widens it to 6x6. Submitting compares the selected button's
 * value with the hidden one and flashes red or green through coroutines, and a wrong answer on the
 * last step also reveals the correct button before advancing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Widgets.NumericGrid;
using Core.UI.Others;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A72
{
    public class A72_2Controller : Core.Contents.Applet
    {
        /// <summary>
        /// Each entry pairs a button and its images with the value it stands for; Index is assigned
        /// in Start from list order.
        /// </summary>
        [SerializeField] private List<ButtonParameters> _multiplicationButtons;
        
        private Widgets.NumericGrid.NumericGridLayoutController _numericGridController;
        
        /// <summary>
        /// Values not yet asked; refilled with 2..9 once empty, so each of the eight values comes
        /// up once per cycle.
        /// </summary>
        private List<int> _remainingMultipliers = new List<int>();

        /// <summary>
        /// The grid is 10 cells per row and 100 cells in all, so a cell index is row * 10 + column.
        /// </summary>
        private readonly int MAX_VALUE_PER_ROW = 10;
        private readonly int MIN_GRID_MULTIPLIER = 2;
        private readonly int MAX_GRID_MULTIPLIER = 9;
        private readonly int INITIAL_SUBGRID = 5;
        private readonly int HELP_SUBGRID = 6;
        private readonly int MAX_GRID_AMOUNT = 100;

        private readonly Color SELECTED_BUTTON_COLOR = new Color32(255, 192, 97, 255);
        private readonly Color MARKED_CELLS_COLOR = new Color32(140, 204, 250, 255);
        private readonly Color TUTORIAL_COLOR = new Color32(192, 104, 229, 255);

        private readonly Color ERROR_COLOR = Color.red;
        private readonly Color CORRECT_COLOR = Color.green;
        private readonly Color DEFAULT_COLOR = Color.white;
        private readonly Color HIDEN_COLOR = new Color32(156, 156, 156, 255);

        private readonly int TUTORIAL_ANIMATION_CICLES = 3;
        
        /// <summary>
        /// Top-left index of the visible window in pack 1, kept so help can enlarge the window from
        /// the same corner.
        /// </summary>
        private int _subgridStartingIndex;

        private readonly float ERROR_DISPLAY_WAIT_TIME = 1.5f;
        private readonly float CORRECT_DISPLAY_WAIT_TIME = 3f;

        ButtonParameters _pressedButton;
        /// <summary>
        /// Hidden multiplier of the current statement; the answer is correct when the selected
        /// button's ButtonValue equals it.
        /// </summary>
        int _result;

        void Start()
        {
            OnInit();
            SubmitButton.gameObject.SetActive(false);

            _numericGridController = Widgets.NumericGrid.NumericGridLayoutController.Instance;
            _numericGridController.UseSquareOnClick = false;
            _numericGridController.BlockedDrawing = true;

            // Multiplication buttons are disabled whenever the UI locks, including during the
            // feedback and tutorial coroutines.
            UI.OnLockEvent += () => LockMultiplicationButtons();
            UI.OnUnlockEvent += () => UnlockMultiplicationButtons();

            int buttonIndex = 0;
            foreach (var button in _multiplicationButtons)
            {
                button.Index = buttonIndex;
                // The lambda reads Index from the captured entry, so each listener reports its own
                // button's position.
                button.ButtonScript.onClick.AddListener(() => OnButtonClicked(button.Index));
                buttonIndex++;
            }
            // The first LoadStatement runs at the end of the frame rather than inside Start.
            StartCoroutine(LateStart());
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();

            SetStatementText("S4431", null);
            ResetStatement();
            GenerateStatement();

            // The flashing tutorial plays only on the first statement.
            if (IsFirstStatement)
                StartCoroutine(TutorialAnimation());
        }

        public override void OnSubmitButtonClick()
        {
            // The submit button is visible only while _pressedButton is set, so a selection exists
            // here.
            LastResult = _result == _pressedButton.ButtonValue;

            // The coroutine colours the button at once and resets it after its wait.
            StartCoroutine(SelectedValueCorrection(_pressedButton));

            // A correct answer clears all cells and redraws the marks, which also removes the
            // pack-1 hiding.
            if (LastResult)
            {
                CellsToDefault();
                DrawNumericGrid();
            }
            
            // ShowResult calls base.OnSubmitButtonClick itself after its delays, so returning here
            // keeps the step from advancing twice.
            if(!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ShowResult());
                return;
            }

            base.OnSubmitButtonClick();
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // Pack 0 gets a text hint; pack 1 instead redraws and grows the window from 5x5 to 6x6
            // at the same start. A 5x5 start has column and row at most 4, so 6 cells still end by
            // column and row 9.
            if (CurrentStep == 1 && CurrentPack == 0)
                SetHelpText("S4430", null, UIBaffle.BaffleType.vertical, true, null, 0f, 0f);

            else if(CurrentStep == 1 && CurrentPack == 1)
            {
                CellsToDefault();
                DrawNumericGrid();
                AmpliateSubgrid(_subgridStartingIndex, HELP_SUBGRID);
            }

            base.HelpAction(calledByHelper);
        }

        void ResetStatement()
        {
            CellsToDefault();
            ResetButtonsColor();
            _pressedButton = null;
            SubmitButton.gameObject.SetActive(false);
        }

        void GenerateStatement()
        {
            if (_remainingMultipliers.Count == 0)
            {
                for (int i = MIN_GRID_MULTIPLIER; i <= MAX_GRID_MULTIPLIER; i++)
                {
                    _remainingMultipliers.Add(i);
                }
            }

            ChangeHelpsComposition(1);
            ChangeStepComposition(1);

            // Random.Range with int arguments excludes the upper bound, so every remaining entry
            // can be picked.
            int number = Random.Range(0, _remainingMultipliers.Count);
            _result = _remainingMultipliers[number];
            // Remove works by value, which is enough because the list holds each value once.
            _remainingMultipliers.Remove(_result);

            DrawNumericGrid();

            if (CurrentPack == 1)
                GenerateRandomSubgrid(INITIAL_SUBGRID);
        }
        
        private void DrawNumericGrid()
        {
            // Count of cells up to the largest multiple within 100: for _result 7, 100 / 7 = 14,
            // times 7 gives 98, so indices 6, 13, ..., 97 are marked (14 cells). The loop ends
            // because this total is an exact multiple of _result.
            int numberOfRows = (MAX_GRID_AMOUNT / _result) * _result;
            int currentRow = 0;

            while (currentRow != numberOfRows)
            {
                currentRow += _result;
                _numericGridController.GridCells[currentRow - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, MARKED_CELLS_COLOR, false);                
            }
        }

        private void GenerateRandomSubgrid(int subgridDimensions)
        {
            List<int> possibleStartingIndexes = ValidSubgridIndexes(subgridDimensions);
            List<int> subgridIndexes = new List<int>();

            // Picks one of the valid top-left indexes at random.
            _subgridStartingIndex = possibleStartingIndexes[Random.Range(0, possibleStartingIndexes.Count)];

            // Collects the window row by row: start 23 gives 23..27, 33..37, up to 63..67.
            for (int y = 0; y < subgridDimensions; y++)
                for (int x = 0; x < subgridDimensions; x++)
                    subgridIndexes.Add(_subgridStartingIndex + x + y * MAX_VALUE_PER_ROW);


            HideGrids(subgridIndexes);
        }

        private void HideGrids(List<int> subgridIndexes)
        {
            // Every cell outside the window becomes a grey square with its text hidden.
            for (int i = 0; i < MAX_GRID_AMOUNT; i++)
            {
                if (!subgridIndexes.Contains(i))
                {
                    _numericGridController.GridCells[i].ChangeState(NumericGridCell.CellState.ForceSquare, null, HIDEN_COLOR, true);
                    _numericGridController.GridCells[i].ChangeState(NumericGridCell.CellState.HideText);
                }
            }
        }

        /// <summary>
        /// Same window building as GenerateRandomSubgrid but from a fixed start, then hides
        /// everything else.
        /// </summary>
        private void AmpliateSubgrid(int initialIndex, int subgridDimensions)
        {
            List<int> subgridIndexes = new List<int>();

            for (int y = 0; y < subgridDimensions; y++)
                for (int x = 0; x < subgridDimensions; x++)
                    subgridIndexes.Add(initialIndex + x + y * MAX_VALUE_PER_ROW);

            HideGrids(subgridIndexes);
        }

        private List<int> ValidSubgridIndexes(int subgridDimensions)
        {
            List<int> validStartingIndexes  = new List<int>();
            // currentRow is 1-based and moves on after the last cell of each row (index 9, 19,
            // ...).
            int currentRow = 1;

            for (int index = 0; index < MAX_GRID_AMOUNT; index++)
            {
                if (ValidateSubgridIndex(subgridDimensions, currentRow, index))
                        validStartingIndexes.Add(index);

                if ((index + 1) % MAX_VALUE_PER_ROW == 0) currentRow++;
            }

            return validStartingIndexes;
        }

        private bool ValidateSubgridIndex(int subgridDimensions, int currentRow, int index)
        {
            // First test keeps the window inside the start's row: for size 5, index 4 passes (9 <
            // 10) but index 5 fails (10 < 10). Second test keeps it above the bottom: index + 50 <
            // 100. Together they allow columns and rows 0..4, 25 starts.
            return index + subgridDimensions < MAX_VALUE_PER_ROW * currentRow && index + subgridDimensions * MAX_VALUE_PER_ROW < MAX_GRID_AMOUNT;
        }

        private void OnButtonClicked(int index)
        {
            Color colorToApply;

            // Clicking the selected button deselects it; clicking another moves the selection and
            // resets the old one's colour.
            if(_pressedButton != null)
            {
                if(index == _pressedButton.Index )
                {
                    colorToApply = DEFAULT_COLOR;
                    _pressedButton = null;
                }
                else
                {
                    SetButtonColor(_pressedButton, DEFAULT_COLOR);
                    colorToApply = SELECTED_BUTTON_COLOR;
                    _pressedButton = _multiplicationButtons[index];
                }
            }
            else
            {
                colorToApply = SELECTED_BUTTON_COLOR;
                _pressedButton = _multiplicationButtons[index];
            }

            // In the deselect case this applies DEFAULT_COLOR to the same button that was just
            // cleared.
            SetButtonColor(_multiplicationButtons[index], colorToApply);
            SubmitButtonActive();
        }

        private void SetButtonColor(ButtonParameters pressedButton, Color gridColor)
        {
            for(int i = 0; i < pressedButton.ButtonImage.Length; i++)
                pressedButton.ButtonImage[i].color = gridColor;
        }

        private void ResetButtonsColor()
        {
            foreach (var button in _multiplicationButtons)
                SetButtonColor(button, DEFAULT_COLOR);
        }

        private void ResetButtonColor(ButtonParameters buttonToReset)
        {
            SetButtonColor(buttonToReset, DEFAULT_COLOR);
        }

        void SubmitButtonActive()
        {
            // Submit is offered only while a button is selected.
            SubmitButton.gameObject.SetActive(_pressedButton != null);
        }

        void CellsToDefault()
        {
            // Sets every cell to NoColors before marks are redrawn.
            foreach (var cell in _numericGridController.GridCells)
                cell.ChangeState(NumericGridCell.CellState.NoColors);
        }

        void LockMultiplicationButtons()
        {
            foreach (var button in _multiplicationButtons)
                button.ButtonScript.enabled = false;
        }

        void UnlockMultiplicationButtons()
        {
            foreach (var button in _multiplicationButtons)
                button.ButtonScript.enabled = true;
        }

        IEnumerator LateStart()
        {
            yield return new WaitForEndOfFrame();
            LoadStatement();
        }

        IEnumerator TutorialAnimation()
        {
            LockUI();
            // Each cycle waits 0.5 s, shows purple, waits 0.5 s and resets, about 3 s for three
            // cycles with the UI locked.
            float flickerTime = 0.5f;

            for (int i = 0; i < TUTORIAL_ANIMATION_CICLES; i++)
            {
                yield return new WaitForSeconds(flickerTime);

                foreach (var button in _multiplicationButtons)
                {
                    SetButtonColor(button, TUTORIAL_COLOR);
                }

                yield return new WaitForSeconds(flickerTime);

                ResetButtonsColor();
            }

            UnLockUI();
        }

        IEnumerator ShowResult()
        {
            LockUI();
            // In pack 1 the full marked grid is shown before the answer is revealed.
            if (CurrentPack == 1)
            {
                CellsToDefault();
                DrawNumericGrid();
            }
            yield return new WaitForSeconds(ERROR_DISPLAY_WAIT_TIME);

            // After the red flash, the button whose value equals _result turns green.
            SetButtonColor(_multiplicationButtons.Find(x => x.ButtonValue == _result), CORRECT_COLOR);

            yield return new WaitForSeconds(CORRECT_DISPLAY_WAIT_TIME);
            UnLockUI();

            // Colours are cleared before the step advances.
            ResetButtonsColor();

            base.OnSubmitButtonClick();
        }

        IEnumerator SelectedValueCorrection(ButtonParameters pressedButton)
        {
            LockUI();

            // Picks the flash colour and its wait: 1.5 s for a wrong choice, 3 s for a right one.
            if (pressedButton != null)
            {
                if (pressedButton.ButtonValue != _result)
                {
                    SetButtonColor(pressedButton, ERROR_COLOR);
                    yield return new WaitForSeconds(ERROR_DISPLAY_WAIT_TIME);
                }
                else
                {
                    SetButtonColor(pressedButton, CORRECT_COLOR);
                    yield return new WaitForSeconds(CORRECT_DISPLAY_WAIT_TIME);
                }
            }

            ResetButtonColor(pressedButton);
            // Selection is cleared, which also hides the submit button through SubmitButtonActive.
            _pressedButton = null;
            SubmitButtonActive();

            UnLockUI();
        }
    }

    /// <summary>
    /// Serializable so entries of the button list can be filled in the Unity inspector.
    /// </summary>
    [Serializable]
    public class ButtonParameters
    {
        [SerializeField] private Button _buttonScript;
        [SerializeField] private Image[] _buttonImages;
        [SerializeField] private int _buttonValue;

        public Button ButtonScript { get => _buttonScript; }
        public Image[] ButtonImage { get => _buttonImages; }
        public int ButtonValue { get => _buttonValue; }
        /// <summary>
        /// Not serialized; set at Start from the entry's position in the list.
        /// </summary>
        public int Index { get; set; }
    }
}
