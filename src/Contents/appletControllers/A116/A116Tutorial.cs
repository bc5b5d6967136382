/*
 * Drives a scripted walkthrough of the rectangular area model for either 312 × 7 or 3.6 × 5, one
 * help text at a time. InitTutorial locks the scheme, builds the step table and shows the first
 * text, handing each step's action to the controller together with its text id. Actions that end
 * in NextTutorialStep chain straight on. The others subscribe handlers to scheme events such as
 * CellModified, CellSelected, StateTransitionAvailable and AddColumnButtonSelected, and those
 * handlers advance once the learner's input is right and then unsubscribe. _currentStep is the
 * shared cursor into _tutorialSteps, and InitPartialTutorial jumps it to the last two texts for a
 * shorter follow-up on partial products.
 */
using Contents.Widgets.RectangularMultiplicationModel;
using Core.UI.Others;
using UnityEngine;

namespace Contents.AppletControllers.A116
{
    public class A116Tutorial : MonoBehaviour
    {
        [SerializeField] private A116Controller _controller;
        [SerializeField] private TutorialVisualMultiplication _tutorialVisualMultiplication;
        /// <summary>
        /// Prefab cloned under _textBoxTransform by Step2RectangleAreaCallback; each run of that
        /// step adds a new copy.
        /// </summary>
        [SerializeField] private GameObject _rectangleAreaModel;
        [SerializeField] private Transform _textBoxTransform;

        /// <summary>
        /// Every step built here uses these defaults, so each text is passed a preBaffleWaitTime of
        /// 5 and a postBaffleWaitTime of 0.
        /// </summary>
        private const float DEFAULT_PREBAFFLE_WAIT_TIME = 5f;
        private const float DEFAULT_POSTBAFFLE_WAIT_TIME = 0f;
        
        /// <summary>
        /// The two statements taught: the integer one is 312 × 7 and the decimal one is 3.6 × 5.
        /// </summary>
        private const float FACTOR1_NATURAL = 312f;
        private const float FACTOR2_NATURAL = 7f;
        private const float FACTOR1_DECIMAL = 3.6f;
        private const float FACTOR2_DECIMAL = 5f;
        /// <summary>
        /// Additive splits of the first factor: 300 + 10 + 2 = 312 and 3 + 0.6 = 3.6. The three and
        /// two parts match the three and two checkers that the Step7 callbacks create.
        /// </summary>
        private readonly float[] DECOMPOSITON_NATURAL = new float[] { 300f, 10f, 2f };
        private readonly float[] DECOMPOSITON_DECIMAL = new float[] { 3f, 0.6f };

        /// <summary>
        /// Index into _tutorialSteps of the text currently shown. NextTutorialStep pre-increments
        /// it, so -1 means nothing has been shown yet.
        /// </summary>
        private int _currentStep;
        private TutorialStep[] _tutorialSteps;

        /// <summary>
        /// One flag per column header of the split, set when that header holds its expected part.
        /// The Step7 callbacks size it to 3 or 2, and CheckAllDecompositionCheckers reads it.
        /// </summary>
        private bool[] _decompositionCheckers;
        /// <summary>
        /// Chooses the step table and the numbers. InitPartialTutorial reads it without setting it,
        /// so it keeps the value from the last InitTutorial, or true if InitTutorial has not run.
        /// </summary>
        private bool _isIntegerTutorial = true;
        
        private RectangularMultiplicationModelScheme _rectangularMultiplicationModelScheme;

        #region External calls
        
        /// <summary>
        /// Locks every cell type, button and dragging first, so that later steps can open only the
        /// cells they teach. It then builds the table and shows entry 0, since -1 is incremented.
        /// </summary>
        public void InitTutorial(bool integer)
        {
            _isIntegerTutorial = integer;
            _currentStep = -1;
            _rectangularMultiplicationModelScheme = _controller.RectangularMultiplicationModelScheme;
            
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.DECOMPOSITION);
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.INTERIOR);
            _rectangularMultiplicationModelScheme.SetAutomaticRemoveButtonStatus(false);
            _rectangularMultiplicationModelScheme.SetAddButtonsInteractable(false);
            _rectangularMultiplicationModelScheme.SetDraggableStatus(false);

            
            // The table must exist before NextTutorialStep indexes it.
            SetTutorialSteps();
            NextTutorialStep();
            
            // Writes the factors and the split to both the labels and the scheme. The
            // decomposition checks later compare entered cells against these labels.
            SetTutorialVisualMultiplicationNumbers();
        }

        /// <summary>
        /// Each start index is one below the "S5062" entry of its table, so the following
        /// NextTutorialStep lands on that entry: 11 + 1 = 12 in the integer table and 10 + 1 = 11
        /// in the decimal one. That entry has no action, and OnPartialStateTransition later moves
        /// on to "S5063".
        /// </summary>
        public void InitPartialTutorial()
        {
            _currentStep = _isIntegerTutorial ? 11 : 10;
            _rectangularMultiplicationModelScheme = _controller.RectangularMultiplicationModelScheme;

            SetTutorialSteps();
            // Hooks the partial-run handlers before the text is requested.
            Step1Partial();
            NextTutorialStep();
        }

        #endregion

        #region A116 Tutorial

        /// <summary>
        /// The decimal table drops Step6AddButtonsCallback and uses
        /// Step7DecompositionDecimalCallback instead, so it is one entry shorter and every later
        /// index is one lower.
        /// </summary>
        private void SetTutorialSteps()
        {
            if (_isIntegerTutorial)
            {
                // Entries 10, 12 and 13 carry no action, so event handlers move past them. For
                // example, OnFinalTransition moves from 10 ("S5060") to 11, whose action ends the
                // main run.
                _tutorialSteps = new[]
                {
                    new TutorialStep("S5050", Step2RectangleAreaCallback),
                    new TutorialStep("S5051", Step3Callback),
                    new TutorialStep("S5052", Step4Base10StrategyCallback),
                    new TutorialStep("S5053", Step5DecompositionHelpCallback),
                    new TutorialStep("S5054", Step6AddButtonsCallback),
                    new TutorialStep("S5055", Step7DecompositionIntegerColumnCallback),
                    new TutorialStep("S5056", Step8DecompositionRowCallback),
                    new TutorialStep("S5057", Step9RemoveRow),
                    new TutorialStep("S5058", Step10InteriorCells),
                    new TutorialStep("S5059", Step11FinalSum),
                    new TutorialStep("S5060", null),
                    new TutorialStep("S5061", Step13TutorialEnd),
                    new TutorialStep("S5062", null),
                    new TutorialStep("S5063", null)
                };
            }
            else
            {
                // Entry 9 ("S5060") is reached from Step11FinalSum, and entry 10 ends the run with
                // its own text id.
                _tutorialSteps = new[]
                {
                    new TutorialStep("S5050", Step2RectangleAreaCallback),
                    new TutorialStep("S5051", Step3Callback),
                    new TutorialStep("S5052", Step4Base10StrategyCallback),
                    new TutorialStep("S5053", Step5DecompositionHelpCallback),
                    new TutorialStep("S5054", Step7DecompositionDecimalCallback),
                    new TutorialStep("S5056", Step8DecompositionRowCallback),
                    new TutorialStep("S5057", Step9RemoveRow),
                    new TutorialStep("S5058", Step10InteriorCells),
                    new TutorialStep("S5059", Step11FinalSum),
                    new TutorialStep("S5060", null),
                    new TutorialStep("S5163", Step13TutorialEnd),
                    new TutorialStep("S5062", null),
                    new TutorialStep("S5063", null)
                };
            }
        }

        /// <summary>
        /// Has no bounds check, so a call past the last entry throws IndexOutOfRangeException.
        /// </summary>
        public void NextTutorialStep()
        {
            _currentStep++;
            SetHelpComponentText(_tutorialSteps[_currentStep]);
        }

        /// <summary>
        /// Hands the step's action to the controller as its callback. A null action is passed
        /// through unchanged.
        /// </summary>
        private void SetHelpComponentText(TutorialStep tutorialStep) => _controller.SetHelpText(tutorialStep.Id, callback: tutorialStep.Action, preBaffleWaitTime: tutorialStep.PreBaffleWaitTime, postBaffleWaitTime: tutorialStep.PostBaffleWaitTime);

        /// <summary>
        /// Columns are x and rows are y: row 0 holds the headers of the first factor and column 0
        /// the headers of the second. This step shows the area picture and highlights the 2 × 2
        /// interior block (1..2, 1..2), then chains on.
        /// </summary>
        private void Step2RectangleAreaCallback()
        {
            _textBoxTransform.gameObject.SetActive(true);
            Instantiate(_rectangleAreaModel, _textBoxTransform);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 1, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 2, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 1, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 2, true);
            NextTutorialStep();
        }

        /// <summary>
        /// Reverses the previous step by hiding the text box and clearing the same four highlights.
        /// The cloned picture stays as a child of the hidden box.
        /// </summary>
        private void Step3Callback()
        {
            _textBoxTransform.gameObject.SetActive(false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 1, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 2, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 1, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 2, false);
            NextTutorialStep();
        }

        /// <summary>
        /// Shows the sum line for the first factor and bolds that factor, then chains on.
        /// </summary>
        private void Step4Base10StrategyCallback()
        {
            _tutorialVisualMultiplication.SetDecompositionSumStatus(true);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextBold(0, true);
            NextTutorialStep();
        }

        /// <summary>
        /// Points at the first two column headers, (1,0) and (2,0), and emphasises all three split
        /// labels. Label 2 is styled in the decimal run too, where it is hidden.
        /// </summary>
        private void Step5DecompositionHelpCallback()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 0, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 0, true);
            _tutorialVisualMultiplication.SetDecompositionNumberTextBold(0, true);
            _tutorialVisualMultiplication.SetDecompositionNumberTextBold(1, true);
            _tutorialVisualMultiplication.SetDecompositionNumberTextBold(2, true);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(0, _tutorialVisualMultiplication.SelectedColor);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(1, _tutorialVisualMultiplication.SelectedColor);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(2, _tutorialVisualMultiplication.SelectedColor);
            NextTutorialStep();
        }

        /// <summary>
        /// Runs in the integer run only. It moves the highlights from the headers to the add-column
        /// and add-row buttons and returns the split labels to the normal colour.
        /// </summary>
        private void Step6AddButtonsCallback()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 0, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 0, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackAddColumnButton(true);
            _rectangularMultiplicationModelScheme.SelectFeedbackAddRowButton(true);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(0, _tutorialVisualMultiplication.NormalColor);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(1, _tutorialVisualMultiplication.NormalColor);
            _tutorialVisualMultiplication.SetDecompositionNumberTextColor(2, _tutorialVisualMultiplication.NormalColor);
            NextTutorialStep();
        }

        /// <summary>
        /// Opens headers (1,0) and (2,0) and the add-column button, which is needed because 312 has
        /// three parts and a third header (3,0) must be added. This step does not advance; the
        /// three CellModified checks do, through CheckAllDecompositionCheckers, once every part is
        /// entered.
        /// </summary>
        private void Step7DecompositionIntegerColumnCallback()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 0, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 0, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackAddColumnButton(false);
            _rectangularMultiplicationModelScheme.SelectFeedbackAddRowButton(false);

            _rectangularMultiplicationModelScheme.SetInteractableCell(1, 0, true);
            _rectangularMultiplicationModelScheme.SetInteractableCell(2, 0, true);
            _rectangularMultiplicationModelScheme.SetAddColumnButtonInteractable(true);

            _rectangularMultiplicationModelScheme.AddColumnButtonSelected += OnAddColumnButtonSelected;
            // Clears a cell's highlight as soon as the learner selects it.
            _rectangularMultiplicationModelScheme.CellSelected += DeselectFeedbackAfterSelection;
            // Must be created before the checks are hooked, because each check writes into it.
            _decompositionCheckers = new[] { false, false, false };
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck0;
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck1;
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck2;
        }

        /// <summary>
        /// 3.6 splits into 3 and 0.6, which fit the two existing headers. So no button is opened
        /// and only two checks are hooked.
        /// </summary>
        private void Step7DecompositionDecimalCallback()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 0, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 0, true);

            _rectangularMultiplicationModelScheme.SetInteractableCell(1, 0, true);
            _rectangularMultiplicationModelScheme.SetInteractableCell(2, 0, true);

            _rectangularMultiplicationModelScheme.CellSelected += DeselectFeedbackAfterSelection;
            _decompositionCheckers = new[] { false, false };
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck0;
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck1;
        }

        /// <summary>
        /// Runs once. It highlights the new header (3,0), disables the button so that no fourth
        /// column can be added, and unsubscribes itself.
        /// </summary>
        private void OnAddColumnButtonSelected()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(3, 0, true);
            _rectangularMultiplicationModelScheme.SetAddColumnButtonInteractable(false);
            _rectangularMultiplicationModelScheme.AddColumnButtonSelected -= OnAddColumnButtonSelected;
        }

        /// <summary>
        /// Opens the row header (0,1) for the second factor. DecompositionCellCheck3, hooked
        /// earlier by CheckAllDecompositionCheckers, checks what is typed there.
        /// </summary>
        private void Step8DecompositionRowCallback()
        {
            _rectangularMultiplicationModelScheme.SetInteractableCell(0, 1, true);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable += OnDecompositionTransition;
        }
        
        /// <summary>
        /// Selects the row-2 header and shows the remove-row buttons, pointing at them. It clears
        /// the row-2 highlights set by DecompositionCellCheck3 and returns both factor labels to
        /// the normal colour; it does not advance the step itself.
        /// </summary>
        private void Step9RemoveRow()
        {
            _rectangularMultiplicationModelScheme.ManualSelectCell(0, 2);

            _rectangularMultiplicationModelScheme.SetRemoveRowButtonsStatus(true);
            
            _rectangularMultiplicationModelScheme.SelectFeedbackRemoveRowButton(true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(0, 2, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 2, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 2, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(3, 2, false);

            _tutorialVisualMultiplication.SetMultiplicationNumberTextColor(0, _tutorialVisualMultiplication.NormalColor);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextColor(1, _tutorialVisualMultiplication.NormalColor);
        }

        /// <summary>
        /// Opens and highlights the three interior cells of row 1 under the column headers.
        /// OnInteriorMultiplicationTransition advances once the scheme reports a correct state.
        /// </summary>
        private void Step10InteriorCells()
        {
            _rectangularMultiplicationModelScheme.SetInteractableCell(1, 1, true);
            _rectangularMultiplicationModelScheme.SetInteractableCell(2, 1, true);
            _rectangularMultiplicationModelScheme.SetInteractableCell(3, 1, true);

            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 1, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 1, true);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(3, 1, true);

            _rectangularMultiplicationModelScheme.StateTransitionAvailable += OnInteriorMultiplicationTransition;
        }

        /// <summary>
        /// Uses the final cell's position as supplied by the scheme, then moves straight on to the
        /// action-less "S5060" text. OnFinalTransition advances past that text when the sum is
        /// right.
        /// </summary>
        private void Step11FinalSum()
        {
            var finalCellCoordinate = _rectangularMultiplicationModelScheme.FinalCellCoordinate;
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(finalCellCoordinate.x, finalCellCoordinate.y, true);
            _rectangularMultiplicationModelScheme.SetInteractableCell(finalCellCoordinate.x, finalCellCoordinate.y, true);

            _rectangularMultiplicationModelScheme.StateTransitionAvailable += OnFinalTransition;
            NextTutorialStep();
        }

        /// <summary>
        /// At this point _currentStep is 11 in the integer run and 10 in the decimal run, the same
        /// values that InitPartialTutorial assigns.
        /// </summary>
        private void Step13TutorialEnd()
        {
            _rectangularMultiplicationModelScheme.Reinitialize();
            _controller.LoadNewStatement();
        }

        #endregion

        #region Tutorial Steps

        /// <summary>
        /// Highlights every partial-product cell and hooks the partial-run handlers. Automatic
        /// removal stays off until OnFinalStateTransition turns it back on.
        /// </summary>
        private void Step1Partial()
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackAllCellsType(Cell.Type.PARTIAL, true);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable += OnPartialStateTransition;
            _rectangularMultiplicationModelScheme.CellModified += OnPartialCellModified;
            _rectangularMultiplicationModelScheme.CellSelected += DeselectFeedbackAfterSelection;
            _rectangularMultiplicationModelScheme.SetAutomaticRemoveButtonStatus(false);
        }

        /// <summary>
        /// Swaps the transition handler so that the next transition runs OnFinalStateTransition
        /// rather than this step again.
        /// </summary>
        private void Step2Partial()
        {
            var finalCellCoordinate = _rectangularMultiplicationModelScheme.FinalCellCoordinate;
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(finalCellCoordinate.x, finalCellCoordinate.y, true);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable -= OnPartialStateTransition;
            _rectangularMultiplicationModelScheme.StateTransitionAvailable += OnFinalStateTransition;
        }

        #endregion

        #region Main Functions

        /// <summary>
        /// Advances whether or not the transition is correct, unlike the main-run handlers, which
        /// ignore incorrect transitions.
        /// </summary>
        private void OnPartialStateTransition(bool correct)
        {
            Step2Partial();
            NextTutorialStep();
        }

        /// <summary>
        /// Locks a partial cell once its entry is correct, so that it can no longer be changed.
        /// Wrong entries stay editable.
        /// </summary>
        private void OnPartialCellModified(Cell cell)
        {
            if (!cell.Correct)
                return;

            cell.SetInteractable(false);
        }
        
        /// <summary>
        /// Ends the partial run and does not call NextTutorialStep, so "S5063" stays the last text
        /// shown.
        /// </summary>
        private void OnFinalStateTransition(bool correct)
        {
            _rectangularMultiplicationModelScheme.SetAutomaticRemoveButtonStatus(true);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable -= OnFinalStateTransition;
            _rectangularMultiplicationModelScheme.CellSelected -= DeselectFeedbackAfterSelection;
            _rectangularMultiplicationModelScheme.CellModified -= OnPartialCellModified;
        }

        /// <summary>
        /// Accepts an entry only if it equals split part `number` and sits in header (number + 1,
        /// 0). For example, in the integer run typing 10 into (2,0) matches part 1, while 10 in
        /// (3,0) or 2 in (2,0) returns false and changes nothing. The expected value is parsed back
        /// from the label text, and returning true tells the caller to unsubscribe.
        /// </summary>
        private bool DecompositionCellCheck(int number, float value, Vector2Int coordinate)
        {
            if (value == _tutorialVisualMultiplication.GetDecompositionValue(number) && coordinate == new Vector2Int(number + 1, 0))
            {
                _decompositionCheckers[number] = true;
                _tutorialVisualMultiplication.SetDecompositionNumberTextBold(number, false);
                _tutorialVisualMultiplication.SetDecompositionNumberTextColor(number, _tutorialVisualMultiplication.FinishedColor);
                _rectangularMultiplicationModelScheme.SetInteractableCell(number + 1, 0, false);
                CheckAllDecompositionCheckers();
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Each wrapper binds one part index, because CellModified handlers receive only the cell.
        /// Each wrapper removes itself after its first match, so later edits cannot trigger it
        /// again.
        /// </summary>
        private void DecompositionCellCheck0(Cell cell)
        {
            if(DecompositionCellCheck(0, cell.GetNumber(), cell.Coordinate))
                _rectangularMultiplicationModelScheme.CellModified -= DecompositionCellCheck0;
        }

        private void DecompositionCellCheck1(Cell cell)
        {
            if(DecompositionCellCheck(1, cell.GetNumber(), cell.Coordinate))
                _rectangularMultiplicationModelScheme.CellModified -= DecompositionCellCheck1;
        }

        private void DecompositionCellCheck2(Cell cell)
        {
            if(DecompositionCellCheck(2, cell.GetNumber(), cell.Coordinate))
                _rectangularMultiplicationModelScheme.CellModified -= DecompositionCellCheck2;
        }

        /// <summary>
        /// Accepts the second factor only in the row header (0, 1).
        /// </summary>
        private void DecompositionCellCheck3(Cell cell)
        {
            // On success it finishes the second factor's label, locks (0,1) and highlights row 2
            // in columns 0 to 3 for Step9RemoveRow, then unsubscribes and advances.
            if (cell.GetNumber() == _tutorialVisualMultiplication.GetMultiplicationValue(1) &&
                cell.Coordinate == new Vector2Int(0, 1))
            {
                _tutorialVisualMultiplication.SetMultiplicationNumberTextBold(1, false);
                _tutorialVisualMultiplication.SetMultiplicationNumberTextColor(1, _tutorialVisualMultiplication.FinishedColor);
                _rectangularMultiplicationModelScheme.SetInteractableCell(0, 1, false);

                _rectangularMultiplicationModelScheme.SelectFeedbackCell(0, 2, true);
                _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 2, true);
                _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 2, true);
                _rectangularMultiplicationModelScheme.SelectFeedbackCell(3, 2, true);
                _rectangularMultiplicationModelScheme.CellModified -= DecompositionCellCheck3;
                NextTutorialStep();
            }
        }

        /// <summary>
        /// Returns until every flag is true, so only the check that completes the split continues.
        /// It then moves highlight, bold and the selected colour from the first factor to the
        /// second, hooks DecompositionCellCheck3 and advances to the row step.
        /// </summary>
        private void CheckAllDecompositionCheckers()
        {
            foreach (var decompositionChecker in _decompositionCheckers)
                if (!decompositionChecker)
                    return;

            _rectangularMultiplicationModelScheme.SelectFeedbackCell(0, 1, true);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextColor(0, _tutorialVisualMultiplication.FinishedColor);
            _tutorialVisualMultiplication.SetDecompositionSumStatus(false);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextBold(0, false);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextBold(1, true);
            _tutorialVisualMultiplication.SetMultiplicationNumberTextColor(1, _tutorialVisualMultiplication.SelectedColor);
            _rectangularMultiplicationModelScheme.CellModified += DecompositionCellCheck3;
            NextTutorialStep();
        }

        /// <summary>
        /// Shared by the main and partial runs, and unsubscribed at the end of each.
        /// </summary>
        private void DeselectFeedbackAfterSelection(Vector2Int coordinate) => _rectangularMultiplicationModelScheme.SelectFeedbackCell(coordinate.x, coordinate.y, false);

        /// <summary>
        /// Incorrect transitions are ignored, so the learner can retry and the handler stays
        /// subscribed until a correct one arrives.
        /// </summary>
        private void OnDecompositionTransition(bool correct)
        {
            if (!correct) return;

            _rectangularMultiplicationModelScheme.StateSuccess();
            _rectangularMultiplicationModelScheme.SetInteractableCell(1, 1, false);
            _rectangularMultiplicationModelScheme.SetInteractableCell(2, 1, false);
            _rectangularMultiplicationModelScheme.SetInteractableCell(3, 1, false);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable -= OnDecompositionTransition;
            NextTutorialStep();
        }

        /// <summary>
        /// Besides the three interior cells, it also locks (4,1) and the final cell and drops the
        /// last selection. Step11FinalSum then reopens only the final cell.
        /// </summary>
        private void OnInteriorMultiplicationTransition(bool correct)
        {
            if (!correct) return;

            _rectangularMultiplicationModelScheme.SetInteractableCell(1, 1, false);
            _rectangularMultiplicationModelScheme.SetInteractableCell(2, 1, false);
            _rectangularMultiplicationModelScheme.SetInteractableCell(3, 1, false);
            _rectangularMultiplicationModelScheme.SetInteractableCell(4, 1, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(1, 1, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(2, 1, false);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(3, 1, false);
            _rectangularMultiplicationModelScheme.StateSuccess();
            _rectangularMultiplicationModelScheme.ManualDeselectLastCell();
            var finalCellCoordinate = _rectangularMultiplicationModelScheme.FinalCellCoordinate;
            _rectangularMultiplicationModelScheme.SetInteractableCell(finalCellCoordinate.x, finalCellCoordinate.y, false);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable -= OnInteriorMultiplicationTransition;
            NextTutorialStep();
        }

        /// <summary>
        /// Colours the final cell green and locks it, drops both remaining handlers, and advances
        /// to the entry whose action ends the main run.
        /// </summary>
        private void OnFinalTransition(bool correct)
        {
            if (!correct) return;

            var finalCellCoordinate = _rectangularMultiplicationModelScheme.FinalCellCoordinate;
            _rectangularMultiplicationModelScheme.SetInteractableCell(finalCellCoordinate.x, finalCellCoordinate.y, false);
            _rectangularMultiplicationModelScheme.ColorFeedbackCell(finalCellCoordinate, Color.green);
            _rectangularMultiplicationModelScheme.StateTransitionAvailable -= OnFinalTransition;
            _rectangularMultiplicationModelScheme.CellSelected -= DeselectFeedbackAfterSelection;
            NextTutorialStep();
        }
        #endregion

        #region Set Tutorial Visual Multiplication

        public void SetTutorialVisualMultiplicationStatus(bool status) => _tutorialVisualMultiplication.gameObject.SetActive(status);

        /// <summary>
        /// Gives the labels and the scheme the same factors. In the decimal run it hides the third
        /// split group, because only two labels are filled.
        /// </summary>
        private void SetTutorialVisualMultiplicationNumbers()
        {
            if (_isIntegerTutorial)
            {
                _tutorialVisualMultiplication.SetMultiplicationNumbers(FACTOR1_NATURAL, FACTOR2_NATURAL);
                _rectangularMultiplicationModelScheme.SetStatement(FACTOR1_NATURAL, FACTOR2_NATURAL);
                _tutorialVisualMultiplication.SetDecompositionNumbers(DECOMPOSITON_NATURAL);
            }
            else
            {
                _tutorialVisualMultiplication.SetMultiplicationNumbers(FACTOR1_DECIMAL, FACTOR2_DECIMAL);
                _rectangularMultiplicationModelScheme.SetStatement(FACTOR1_DECIMAL, FACTOR2_DECIMAL);
                _tutorialVisualMultiplication.SetDecompositionNumbers(DECOMPOSITON_DECIMAL);
                _tutorialVisualMultiplication.ThirdDecompositionStatus(false);
            }
        }

        #endregion

        /// <summary>
        /// Immutable record of a help text id, the action passed as its callback, and the two wait
        /// times.
        /// </summary>
        private struct TutorialStep
        {
            private readonly string _textid;
            private readonly System.Action _action;
            private readonly float _preBaffleWaitTime;
            private readonly float _postBaffleWaitTime;

            /// <summary>
            /// Wait times default to the class constants, and the tables here never override them.
            /// </summary>
            public TutorialStep(string id, System.Action action, float preBaffleWaitTime = A116Tutorial.DEFAULT_PREBAFFLE_WAIT_TIME, float postBaffleWaitTime = A116Tutorial.DEFAULT_POSTBAFFLE_WAIT_TIME)
            {
                _textid = id;
                _action = action;
                _preBaffleWaitTime = preBaffleWaitTime;
                _postBaffleWaitTime = postBaffleWaitTime;
            }
            
            public string Id => _textid;
            public System.Action Action => _action;
            public float PreBaffleWaitTime => _preBaffleWaitTime;
            public float PostBaffleWaitTime => _postBaffleWaitTime;
        }
    }
}
