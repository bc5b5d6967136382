/*
 * Drives a three-stage rectangular multiplication exercise on a grid widget: the student first
 * fills decomposition cells, then interior products, then partial sums and the final result.
 * LoadHyperStep and OnSubmitButtonClick branch on CurrentHyperStep (0, 1, 2), so both methods must
 * handle the same stage in step. HelpAction follows the same stages, with a guided mode that
 * selects the next correct cell after each right answer. The scheme's events (CellModified,
 * CellSelected, CellDeselected, StateTransitionAvailable) lock and unlock the submit button and
 * move the guided help forward. Factor and PackData structs draw random operands for each pack,
 * naturals for packs 0–4 and decimals for packs 5–10.
 */
using Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Tools;
using Contents.Widgets.RectangularMultiplicationModel;
using Core.Contents;
using Core.ManipulativeZone;
using Core.UI.Components;
using Core.UI.Others;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A116
{
    /// <summary>
    /// Applet for the multiplication grid. The numbered CurrentPack picks the operand generator,
    /// and the fields below carry selection, tutorial and help-subscription state between hyper
    /// steps.
    /// </summary>
    [HelpURL("https://docs.example/A116Controller")]
    public class A116Controller : Applet
    {
        #region Variables

        /// <summary>
        /// The grid widget. Every stage transition, correction, solve and highlight in this class
        /// goes through it.
        /// </summary>
        [SerializeField] private RectangularMultiplicationModelScheme _rectangularMultiplicationModelScheme;
        [SerializeField] private A116Tutorial _tutorial;
        [SerializeField] private ColorFeedbackEffect _widgetsButtonColorFeedback;
        /// <summary>
        /// Natural-number operand generators keyed by pack 0–4. Their Count is also used as the
        /// boundary between natural and decimal packs.
        /// </summary>
        private readonly Dictionary<int, PackDataInteger> _packDataNaturals;
        /// <summary>
        /// Decimal operand generators keyed by pack 5–10. Any pack not in either dictionary makes
        /// the indexer throw in GenerateStatementNumbers.
        /// </summary>
        private readonly Dictionary<int, PackDataDecimal> _packDataDecimals;
        private float _rowNumber;
        private float _columnNumber;
        /// <summary>
        /// True from a submit click until the next HelpAction or LoadHyperStep. Help uses it to
        /// tell an error after submitting apart from a plain help request.
        /// </summary>
        private bool _submitClicked;
        private readonly MultiplicationTablesHelpController _multiplicationTablesHelpController;
        /// <summary>
        /// Packs in which the partial-sum tutorial may run, once, in HandlePartialTutorial.
        /// </summary>
        private const int PARTIAL_TUTORIAL_NATURAL_PACK = 2;
        private const int PARTIAL_TUTORIAL_DECIMAL_PACK = 7;
        /// <summary>
        /// Cell highlighted by the partial/final guided process. Its neighbours are unhighlighted
        /// before the next cell is chosen. It is reset to null for each new statement.
        /// </summary>
        private ICell _lastSelectedCell;
        /// <summary>
        /// Interior cell whose headers are currently highlighted by interior help. It starts at
        /// (0,0), so the first deselect targets the corner cell.
        /// </summary>
        private Vector2Int _lastSelectedCoordinate;
        private bool _partialTutorialUsed;
        /// <summary>
        /// Interior cells the student changed before deselecting them. Created fresh each time
        /// interior guided help starts, before ColorCorrectCallback is subscribed.
        /// </summary>
        private Queue<Cell> _modifiedInteriorCells;
        /// <summary>
        /// Guards against adding the DisableHelp status handler more than once. EnableHelp clears
        /// it when removing the handler.
        /// </summary>
        private bool _disableHelpSubscrived;

        // Test Variables
        [Header("Test")]
        public bool _spawnTutorial;
        public bool _automaticWidgetTest;
        private readonly List<int> _packsWithTutorial;
        public RectangularMultiplicationModelScheme RectangularMultiplicationModelScheme => _rectangularMultiplicationModelScheme;
        /// <summary>
        /// True for packs 0, 1, 5 and 6, the ones listed in the constructor.
        /// </summary>
        private bool DoesPackNeedTutorial => _packsWithTutorial.Contains(CurrentPack);

        #endregion

        #region Private Methods

        /// <summary>
        /// Opening tutorial path used by Start instead of LoadNewStatement. It hides the
        /// multiplication visual and adds one row before handing control to the tutorial.
        /// </summary>
        private void InitTutorial()
        {
            // If the bottom button is not locked yet, lock it
            if (!UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Lock();
            }

            // Disables multiplication visual
            _rectangularMultiplicationModelScheme.SetVisualMultiplicationStatus(false);
            // Adds a single row
            _rectangularMultiplicationModelScheme.OnAddRowButtonClick();

            // Initialize the tutorial
            _tutorial.InitTutorial(CurrentPack < _packDataNaturals.Count);
        }

        /// <summary>
        /// Starts a fresh exercise: shows the statement text, builds the grid statement, turns help
        /// back on, and listens for stage completion from the scheme.
        /// </summary>
        public void LoadNewStatement()
        {
            SetStatementText("S5082", null);
            CreateStatement();
            EnableHelp();
            SetTransitionCallback();
        }
        /// <summary>
        /// Called on entering each hyper step. Submit is locked and the result flag cleared, so the
        /// student must complete the new stage before submitting.
        /// </summary>
        protected override void LoadHyperStep()
        {
            base.LoadHyperStep();
            // Check if the bottom button is locked and locks it if it is not
            if (!UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Lock();
            }

            _submitClicked = false;
            
            // Cleared here because TransitionAvailable sets it again only when the scheme reports
            // the stage complete.
            LastResult = false;
            switch (CurrentHyperStep)
            {
                // Stage 0 rebuilds the grid from scratch and draws new operands.
                case 0:
                    _rectangularMultiplicationModelScheme.Reinitialize();
                    CreateStatement();
                    break;
                // Stage 1 and stage 2 first close out the previous stage, solving it if the
                // student's answer was wrong.
                case 1:
                    DecompositionTransition();
                    break;
                case 2:
                    InteriorTransition();
                    break;
            }
        }
        /// <summary>
        /// Gives feedback for the current stage when submit is pressed. Stage 2 either finishes the
        /// exercise on a correct result or, on a wrong first attempt, reveals the full solution.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            // Kept true until the next HelpAction, so help triggered after this click runs its
            // error branch.
            _submitClicked = true;
            base.OnSubmitButtonClick();
            switch (CurrentHyperStep)
            {
                case 0:
                    // Stage 0: removal buttons are disabled before correcting so the checked
                    // layout cannot change. Wrong decomposition cells are then emptied for the
                    // student to refill.
                    _rectangularMultiplicationModelScheme.SetRemoveColumnButtonsStatus(false);
                    _rectangularMultiplicationModelScheme.SetRemoveRowButtonsStatus(false);
                    _rectangularMultiplicationModelScheme.CorrectDecompositionCells();
                    _rectangularMultiplicationModelScheme.CorrectFeedbackColor(true, Cell.Type.DECOMPOSITION);
                    _rectangularMultiplicationModelScheme.EmptyIncorrectCellsType(Cell.Type.DECOMPOSITION);
                    break;
                case 1:
                    // Interior feedback is coloured only on step 1. Original colours are restored
                    // first so earlier highlights do not mix with the correctness colours.
                    if (CurrentStep == 1)
                    {
                        _rectangularMultiplicationModelScheme.SetOriginalColorsType(Cell.Type.INTERIOR);
                        _rectangularMultiplicationModelScheme.SelectFeedbackAllCellsType(Cell.Type.DECOMPOSITION, false);
                        _rectangularMultiplicationModelScheme.CorrectFeedbackColor(true, Cell.Type.INTERIOR);
                    }
                    break;
                case 2:
                    _rectangularMultiplicationModelScheme.CorrectFeedbackColor(true, Cell.Type.PARTIAL);
                    _rectangularMultiplicationModelScheme.CorrectFeedbackColor(true, Cell.Type.FINAL);
                    // LastResult was set by TransitionAvailable when the scheme judged the stage.
                    if (LastResult)
                    {
                        FinalTransition();
                    }
                    else
                    {
                        // On a wrong first attempt the final and partial cells are solved and the
                        // result shown. Both CellModified handlers are removed so later edits
                        // neither re-lock submit nor advance guided help.
                        if (CurrentStep == 1)
                        {
                            _rectangularMultiplicationModelScheme.SolveFinalCell();
                            _rectangularMultiplicationModelScheme.SolvePartialCells();
                            _rectangularMultiplicationModelScheme.SetVisualMultiplicationPartialSum();
                            var finalCell = _rectangularMultiplicationModelScheme.FinalCellCoordinate;
                            _rectangularMultiplicationModelScheme.SetVisualMultiplicationResult(_rectangularMultiplicationModelScheme.GetCellNumber(finalCell.x, finalCell.y));
                            _rectangularMultiplicationModelScheme.SetVisualMultiplicationResultStatus(true);
                            _rectangularMultiplicationModelScheme.CellModified -= CellModifiedCallback;
                            _rectangularMultiplicationModelScheme.CellModified -= GuidedProcessModifiedCell;
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Widget Interaction

        /// <summary>
        /// Prepares the grid for a new statement: enables the multiplication visual, re-enables add
        /// and auto-remove buttons, subscribes CellModifiedCallback for submit locking, and sets
        /// the two operands.
        /// </summary>
        private void CreateStatement()
        {
            // Disable multiplication visual tutorial on hypothesis matrix
            _tutorial.SetTutorialVisualMultiplicationStatus(false);
            // Enable multiplication visual on widget
            _rectangularMultiplicationModelScheme.SetVisualMultiplicationStatus(true);
            _rectangularMultiplicationModelScheme.SetVisualMultiplicationResultStatus(false);
            _rectangularMultiplicationModelScheme.SetAutomaticRemoveButtonStatus(true);
            _rectangularMultiplicationModelScheme.SetAddButtonsStatus(true);
            // Enables the transition in the hypothesis matrix
            _rectangularMultiplicationModelScheme.CellModified += CellModifiedCallback;
            // Sets the two numbers
            GenerateStatementNumbers();
            _rectangularMultiplicationModelScheme.SetStatement(_rowNumber, _columnNumber);
            _lastSelectedCell = null;
            // If the manipulative zone is open just closed
            OnWidgetClose();
            if (!UI.ManipulativeZoneButton.IsLocked)
            {
                UI.ManipulativeZoneButton.Lock();
            }
            // Selection is deferred to the end of the frame through a coroutine, presumably so the
            // grid built by SetStatement exists first.
            StartCoroutine(_rectangularMultiplicationModelScheme.ManualSelectEmptyTypeEndFrame(Cell.Type.DECOMPOSITION));
        }

        /// <summary>
        /// Draws both operands from the current pack's generator into _rowNumber and _columnNumber.
        /// </summary>
        private void GenerateStatementNumbers()
        {
            float number1, number2;
            // With five natural entries, packs 0–4 take this branch and packs 5–10 the decimal
            // one.
            if (CurrentPack < _packDataNaturals.Count)
            {
                // The dictionary returns a copy of the struct. Generate's changes to its unit
                // affect tempData only, so the stored entry produces fresh values on every
                // statement.
                var tempData = _packDataNaturals[CurrentPack];
                number1 = tempData.Factor1;
                number2 = tempData.Factor2;
            }
            else
            {
                var tempData = _packDataDecimals[CurrentPack];
                number1 = tempData.Factor1;
                number2 = tempData.Factor2;
            }
            _rowNumber = number1;
            _columnNumber = number2;
        }

        /// <summary>
        /// Closes the decomposition stage on entering stage 1. A wrong answer is replaced by the
        /// solution, so the interior stage always starts from a correct decomposition.
        /// </summary>
        private void DecompositionTransition()
        {
            // Solves all decomposition cells
            if (!LastResult)
            {
                _rectangularMultiplicationModelScheme.SolveDecompositionCells();
            }

            // Bottom emoji appears
            _rectangularMultiplicationModelScheme.StateSuccess();
            // Disables the ability to click on cells
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.DECOMPOSITION);
            // Disable row and column remove
            _rectangularMultiplicationModelScheme.SetRemoveColumnButtonsStatus(false);
            _rectangularMultiplicationModelScheme.SetRemoveRowButtonsStatus(false);
            // Adding rows or columns is also disabled, fixing the grid shape for the rest of the
            // exercise.
            _rectangularMultiplicationModelScheme.SetAddButtonsStatus(false);
            // A little hacky, but I set them back to normal fuff color to use it when in interior state
            _rectangularMultiplicationModelScheme.SetOriginalColorsType(Cell.Type.DECOMPOSITION);
            // Disable Widget Helper
            DisableHelp();
        }

        /// <summary>
        /// Closes the interior stage on entering stage 2, solving it if wrong. It then drops the
        /// interior guided-help handlers and decides whether the partial-sum tutorial runs.
        /// </summary>
        private void InteriorTransition()
        {
            // Solves interior cells
            if (!LastResult)
            {
                _rectangularMultiplicationModelScheme.SolveInteriorCells();
            }
            _rectangularMultiplicationModelScheme.SelectFeedbackAllCellsType(Cell.Type.DECOMPOSITION, false);
            // Set interior cells interactable false.
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.INTERIOR);
            // Sets the text colors correctly
            _rectangularMultiplicationModelScheme.CorrectAllCellsTextOfType(Cell.Type.INTERIOR);
            
            _rectangularMultiplicationModelScheme.CorrectFeedbackColor(false, Cell.Type.INTERIOR);
            
            // Bottom done emoji appears
            _rectangularMultiplicationModelScheme.StateSuccess();
            
            // Disable Selected Callbacks and enable help
            _rectangularMultiplicationModelScheme.CellSelected -= InteriorSelectionFeedback;
            _rectangularMultiplicationModelScheme.CellDeselected -= ColorCorrectCallback;
            // Help is enabled before HandlePartialTutorial, which may disable it again when the
            // tutorial starts.
            EnableHelp();
            HandlePartialTutorial();
        }

        /// <summary>
        /// Finishes a correctly answered exercise: fills the partial cells, shows the sum and
        /// result, marks the final cell green and stops reacting to edits.
        /// </summary>
        private void FinalTransition()
        {
            // Solves the partial cells
            _rectangularMultiplicationModelScheme.SolvePartialCells();
            // Sets the visual multiplication partial sum
            _rectangularMultiplicationModelScheme.SetVisualMultiplicationPartialSum();
            // Sets the visual multiplication result
            _rectangularMultiplicationModelScheme.SetVisualMultiplicationResultStatus(true);
            // Colors the final cell green
            _rectangularMultiplicationModelScheme.ColorFeedbackCell(_rectangularMultiplicationModelScheme.FinalCellCoordinate, Color.green);
            // Disables the cell modification callback
            _rectangularMultiplicationModelScheme.CellModified -= CellModifiedCallback;
        }

        /// <summary>
        /// Called from LoadNewStatement, so the handler is added once per statement.
        /// </summary>
        private void SetTransitionCallback()
        {
            _rectangularMultiplicationModelScheme.StateTransitionAvailable += TransitionAvailable;
        }
        
        /// <summary>
        /// Scheme callback on stage completion. It stores correctness for the submit and transition
        /// logic and updates submit for the state's completed cell type.
        /// </summary>
        private void TransitionAvailable(bool correct)
        {
            LastResult = correct;
            HandleSubmitButtonUnlock(_rectangularMultiplicationModelScheme.State.CompleteCellType);
        }
        
        /// <summary>
        /// Partial cells are skipped so editing them does not toggle submit. The submit state in
        /// stage 2 therefore follows the other cell types the scheme reports.
        /// </summary>
        private void CellModifiedCallback(Cell cell)
        {
            if (cell.CellType == Cell.Type.PARTIAL)
                return;
            HandleSubmitButtonUnlock(cell.CellType);
        }
        /// <summary>
        /// Submit is unlocked exactly when every cell of the given type is filled, and locked
        /// otherwise. The IsLocked checks avoid locking or unlocking twice.
        /// </summary>
        private void HandleSubmitButtonUnlock(Cell.Type type)
        {
            if (_rectangularMultiplicationModelScheme.CheckFilledCellsOfType(type))
            {
                if (UI.SubmitButton.IsLocked)
                {
                    UI.SubmitButton.Unlock();
                }
            }
            else
            {
                if (!UI.SubmitButton.IsLocked)
                {
                    UI.SubmitButton.Lock();
                }
            }
        }
        /// <summary>
        /// Deselect handler during interior guided help. An unmodified cell has its text colour
        /// correction turned off. A modified cell is queued once, and later deselects of a queued
        /// cell do nothing.
        /// </summary>
        private void ColorCorrectCallback(Cell cell)
        {
            if (!_modifiedInteriorCells.Contains(cell))
            {
                if (!cell.WasModified)
                {
                    _rectangularMultiplicationModelScheme.SetCellsTextColorCorrection(cell.Coordinate, false);
                    return;
                }
                _modifiedInteriorCells.Enqueue(cell);   
            }
        }

        /// <summary>
        /// Routes help by stage. After dispatch _submitClicked is cleared, so a later help request
        /// without a new submit takes the normal path.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);
            switch (CurrentHyperStep)
            {
                case 0:
                    DecompositionHelp();
                    break;
                case 1:
                    // In stage 1 help acts only right after a submit.
                    if(_submitClicked)
                    {
                        InteriorErrorHelp();
                    }
                    break;
                case 2:
                    PartialFinalHelp();
                    break;
            }
            _submitClicked = false;
        }
        
        /// <summary>
        /// Turns help off and keeps it off. The status handler knocks the component back to
        /// disabled whenever it reaches showing-help or idle, so a helper that is still speaking is
        /// not cut off.
        /// </summary>
        private void DisableHelp()
        {
            if (!_disableHelpSubscrived)
            {
                HelpComponent.OnStatusChanges += DisableHelp;
                _disableHelpSubscrived = true;
                HelpComponent.CurrentState = UIHelpComponentPro.State.disabled;
            }
        }
        /// <summary>
        /// Overload attached to HelpComponent.OnStatusChanges by the method above. Only the two
        /// listed states are overridden, so any other state passes through.
        /// </summary>
        private void DisableHelp(UIHelpComponentPro.State newState)
        {
            // Necessary to allow the helper speaker, sadly cannot subscribe to helper text showed.
            if (newState == UIHelpComponentPro.State.nonSpeakingShowingHelp 
                || newState == UIHelpComponentPro.State.idle)
            {
                HelpComponent.CurrentState = UIHelpComponentPro.State.disabled;
            }
        }
        /// <summary>
        /// The status handler is removed before setting idle. Otherwise the idle change would reach
        /// the overload above and immediately disable help again.
        /// </summary>
        private void EnableHelp()
        {
            if (_disableHelpSubscrived)
            {
                HelpComponent.OnStatusChanges -= DisableHelp;
                _disableHelpSubscrived = false;
            }
            HelpComponent.CurrentState = UIHelpComponentPro.State.idle;
        }

        /// <summary>
        /// Decomposition help. Without a prior submit it first does the correction that submit
        /// would have done. Step 1 then gives a hint, and step 2 reveals the answer.
        /// </summary>
        private void DecompositionHelp()
        {
            if (!_submitClicked)
            {
                _rectangularMultiplicationModelScheme.CorrectDecompositionCells();
                _rectangularMultiplicationModelScheme.CorrectFeedbackColor(true, Cell.Type.DECOMPOSITION);
            }
            if (CurrentStep == 1){
                DecompositionHelp1();
            }else if (CurrentStep == 2){
                DecompositionHelp2();
            }
        }
        /// <summary>
        /// First help level: hint text with a vertical baffle, and CorrectFeedbackColor called with
        /// false on the decomposition cells.
        /// </summary>
        private void DecompositionHelp1()
        {
            SetHelpText("S5074", null, UIBaffle.BaffleType.vertical, true);
            _rectangularMultiplicationModelScheme.CorrectFeedbackColor(false, Cell.Type.DECOMPOSITION);
        }
        /// <summary>
        /// Second help level: solves the decomposition, locks those cells, marks the stage correct
        /// and unlocks submit so the student can move on.
        /// </summary>
        private void DecompositionHelp2()
        {
            SetHelpText("S5078", null, UIBaffle.BaffleType.horizontal, true);
            _rectangularMultiplicationModelScheme.SetRemoveColumnButtonsStatus(false);
            _rectangularMultiplicationModelScheme.SetRemoveRowButtonsStatus(false);
            _rectangularMultiplicationModelScheme.SolveDecompositionCells();
            _rectangularMultiplicationModelScheme.CorrectFeedbackColor(false, Cell.Type.DECOMPOSITION);
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.DECOMPOSITION);
            LastResult = true;
            if (UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Unlock();
            }
        }

        /// <summary>
        /// Interior help after a wrong submit. When CheckDecompositionEfficiency fails, the
        /// decomposition is solved first and then the same guided process runs.
        /// </summary>
        private void InteriorErrorHelp()
        {
            if (_rectangularMultiplicationModelScheme.CheckDecompositionEfficiency())
            {
                InteriorHelpDecompositionEfficient();
            }
            else
            {
                InteriorHelpDecompositionInefficient();
            }
        }
        /// <summary>
        /// Sets interactability of interior cells through two calls with opposite flags, then
        /// starts guided selection. Deselect tracking begins with an empty queue.
        /// </summary>
        private void InteriorHelpDecompositionEfficient()
        {
            var cellType = Cell.Type.INTERIOR;
            _rectangularMultiplicationModelScheme.SetCorrectCellsInteractable(false, cellType, true);
            _rectangularMultiplicationModelScheme.SetCorrectCellsInteractable(true, cellType, false);
            _modifiedInteriorCells = new Queue<Cell>();
            // Removing before adding keeps a single subscription when this help runs several
            // times.
            _rectangularMultiplicationModelScheme.CellDeselected -= ColorCorrectCallback;
            _rectangularMultiplicationModelScheme.CellDeselected += ColorCorrectCallback;
            // Corrects Color Text
            _rectangularMultiplicationModelScheme.CorrectAllCellsTextOfType(cellType);
            InteriorGuidedProcess();
        }
        private void InteriorHelpDecompositionInefficient()
        {
            SetHelpText("S5079", null, UIBaffle.BaffleType.horizontal, true);
            _rectangularMultiplicationModelScheme.SolveDecompositionCells();
            InteriorHelpDecompositionEfficient();
        }
        /// <summary>
        /// Selects a correct interior cell, shows its factors at once if one was found, and then
        /// follows the student's later selections.
        /// </summary>
        private void InteriorGuidedProcess()
        {
            ICell cell = _rectangularMultiplicationModelScheme.ManualSelectCorrectCellType(Cell.Type.INTERIOR, true);
            if (cell != null)
            {
                InteriorSelectionFeedback(cell.Coordinate);
            }
            _rectangularMultiplicationModelScheme.CellSelected -= InteriorSelectionFeedback;
            _rectangularMultiplicationModelScheme.CellSelected += InteriorSelectionFeedback;
        }
        /// <summary>
        /// Moves the header highlight from the previous cell to this one and shows times-table help
        /// for its two factors. Factors come from the headers: for cell (3,2) they are read at
        /// (3,0) and (0,2).
        /// </summary>
        private void InteriorSelectionFeedback(Vector2Int coordinate)
        {
            SelectMultiplicationCells(_lastSelectedCoordinate, false);
            SelectMultiplicationCells(coordinate, true);
            _lastSelectedCoordinate = coordinate;
            var number1 = _rectangularMultiplicationModelScheme.GetCellNumber(coordinate.x, 0);
            var number2 = _rectangularMultiplicationModelScheme.GetCellNumber(0, coordinate.y);
            if (CheckInteger(number1, number2))
            {
                MultiplicationIntegerHelp(number1, number2);
            }
            else
            {
                MultiplicationDecimalHelp(number1, number2);
            }
        }
        
        /// <summary>
        /// True only if both values have no fractional part. For example 4 and 7 are true, while
        /// 0.4 and 7 are false.
        /// </summary>
        private bool CheckInteger(float number1, float number2)
        {
            return number1 == (int)number1 && number2 == (int)number2;
        }
        /// <summary>
        /// Step 1 of the times-table helper is requested with activity type A63. Text is shown only
        /// when the helper returns data for this pair.
        /// </summary>
        private void MultiplicationIntegerHelp(float number1, float number2)
        {
            _multiplicationTablesHelpController.CurrentStep = 1;
            if (_multiplicationTablesHelpController.GetHelpTextIdComposition(number1, number2, out var helpData, MultiplicationTablesHelpController.ActivityType.A63))
            {
                HelpComponent.ShowHelpText(helpData.TextId, helpData.Parameters);
            }
        }
        private void MultiplicationDecimalHelp(float number1, float number2)
        {
        }
        /// <summary>
        /// Highlights or clears the two header cells of the cell at the given coordinate: (x,0) and
        /// (0,y).
        /// </summary>
        private void SelectMultiplicationCells(Vector2Int coordinate, bool status)
        {
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(coordinate.x, 0, status);
            _rectangularMultiplicationModelScheme.SelectFeedbackCell(0, coordinate.y, status);
        }
        /// <summary>
        /// Runs the partial-sum tutorial at most once per controller instance, only in packs 2 and
        /// 7, and only when the grid has more than one row and more than one column.
        /// </summary>
        private void HandlePartialTutorial()
        {
            // If it is not the correct pack, return with no tutorial
            if (CurrentPack != PARTIAL_TUTORIAL_NATURAL_PACK
                && CurrentPack != PARTIAL_TUTORIAL_DECIMAL_PACK) return;
            
            // If it was already used return
            if (_partialTutorialUsed) return;

            // If the matrix is a line or a column return, no need
            if (_rectangularMultiplicationModelScheme.IsOnlyOneColumn || _rectangularMultiplicationModelScheme.IsOnlyOneRow) return;
            
            // Now the student proved that he is capable of understanding
            _partialTutorialUsed = true;
            
            // Start tutorial
            _tutorial.InitPartialTutorial();
            DisableHelp();
        }
        /// <summary>
        /// Stage-2 help. On a multi-row, multi-column grid with every partial cell still empty, the
        /// scheme goes back to the partial-sum state and the tutorial runs. Otherwise wrong partial
        /// and final cells are emptied and guided help runs, error or normal depending on whether
        /// submit was just pressed.
        /// </summary>
        private void PartialFinalHelp()
        {
            _rectangularMultiplicationModelScheme.SetRemoveColumnButtonsStatus(false);
            _rectangularMultiplicationModelScheme.SetRemoveRowButtonsStatus(false);
            // Automatic removal is also turned off so the grid keeps its shape while help corrects
            // cells.
            _rectangularMultiplicationModelScheme.SetAutomaticRemoveButtonStatus(false);

            _rectangularMultiplicationModelScheme.CorrectFeedbackColor(false, Cell.Type.PARTIAL);
            _rectangularMultiplicationModelScheme.CorrectFeedbackColor(false, Cell.Type.FINAL);
            if (!_rectangularMultiplicationModelScheme.IsOnlyOneColumn && !_rectangularMultiplicationModelScheme.IsOnlyOneRow
                && _rectangularMultiplicationModelScheme.CheckAllEmptyCellsOfType(Cell.Type.PARTIAL))
            {
                DisableHelp();
                _rectangularMultiplicationModelScheme.ReturnUntilStateType(Contents.Widgets.RectangularMultiplicationModel.State.StateType.PARTIAL_SUM);
                _tutorial.InitPartialTutorial();
            }
            else if(_submitClicked)
            {
                _rectangularMultiplicationModelScheme.EmptyIncorrectCellsType(Cell.Type.PARTIAL);
                _rectangularMultiplicationModelScheme.EmptyIncorrectCellsType(Cell.Type.FINAL);
                PartialFinalErrorHelp();
            }
            else
            {
                _rectangularMultiplicationModelScheme.EmptyIncorrectCellsType(Cell.Type.PARTIAL);
                _rectangularMultiplicationModelScheme.EmptyIncorrectCellsType(Cell.Type.FINAL);
                PartialFinalNormalHelp();
            }
        }
        /// <summary>
        /// Guided help with explanatory text. Cells stay editable so the student fills each
        /// selected cell.
        /// </summary>
        private void PartialFinalNormalHelp()
        {
            SetHelpText("S5080", null, UIBaffle.BaffleType.horizontal, true);
            NextPartialFinalGuidedProcess();
            _rectangularMultiplicationModelScheme.CellModified -= GuidedProcessModifiedCell;
            _rectangularMultiplicationModelScheme.CellModified += GuidedProcessModifiedCell;
        }
        /// <summary>
        /// Guided help after a wrong submit. All partial and final cells are locked first, and the
        /// guided process decides what the student may edit next.
        /// </summary>
        private void PartialFinalErrorHelp()
        {
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.PARTIAL);
            _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.FINAL);
            NextPartialFinalGuidedProcess();
            _rectangularMultiplicationModelScheme.CellModified -= GuidedProcessModifiedCell;
            _rectangularMultiplicationModelScheme.CellModified += GuidedProcessModifiedCell;
        }
        /// <summary>
        /// Moves guided help to the next cell: the first correct partial cell, then the final cell.
        /// When neither remains, the process stops listening for edits.
        /// </summary>
        private void NextPartialFinalGuidedProcess()
        {
            // Clears the highlight around the cell guided last time before choosing the next one.
            if (_lastSelectedCell != null)
            {
                PartialFinalSelectionFeedback(_lastSelectedCell.Coordinate, false, _lastSelectedCell.CellType);
            }

            // Tries to solve partial
            var nextCell = _rectangularMultiplicationModelScheme.ManualSelectCorrectCellType(Cell.Type.PARTIAL, true);
            // If it is possible to help with partial
            if (nextCell != null)
            {
                SetHelpText("S5080", null, UIBaffle.BaffleType.horizontal, true);
            }
            else // Tries to solve final
            {
                nextCell = _rectangularMultiplicationModelScheme.ManualSelectCorrectCellType(Cell.Type.FINAL, true);
                if (nextCell != null) // If it works show the partial sum
                {
                    SetHelpText("S5081", null, UIBaffle.BaffleType.horizontal, true);
                    _rectangularMultiplicationModelScheme.SetVisualMultiplicationPartialSum();
                    // Unlocks the widget to show to student
                    if (UI.ManipulativeZoneButton.IsLocked)
                    {
                        UI.ManipulativeZoneButton.Unlock();
                    }
                    _widgetsButtonColorFeedback.LoopToColor(_widgetsButtonColorFeedback.FeedbackImages);
                }
                else // Unsubscribes the event
                {
                    // Partial Final is completed or there was some internal issue
                    _rectangularMultiplicationModelScheme.CellModified -= GuidedProcessModifiedCell;
                    return;
                }
            }

            // Set lastSelected cell
            _lastSelectedCell = nextCell;
            PartialFinalSelectionFeedback(_lastSelectedCell.Coordinate, true, _lastSelectedCell.CellType);
        }
        
        /// <summary>
        /// Advances guided help only on a correct entry. The correct cell is locked so it cannot be
        /// changed after counting.
        /// </summary>
        private void GuidedProcessModifiedCell(Cell cell)
        {
            if (cell.Correct)
            {
                cell.SetInteractable(false);
                NextPartialFinalGuidedProcess();
            }
        }
        
        /// <summary>
        /// Highlights what feeds the selected cell: interior cells for a partial cell, partial
        /// cells for the final cell. For the final cell the partial cells are also locked.
        /// </summary>
        private void PartialFinalSelectionFeedback(Vector2Int coordinate, bool status, Cell.Type cellType)
        {
            if (cellType == Cell.Type.PARTIAL)
            {
                SelectCellsType(coordinate, status, Cell.Type.INTERIOR);
            }else if (cellType == Cell.Type.FINAL)
            {
                SelectCellsType(coordinate, status, Cell.Type.PARTIAL);
                _rectangularMultiplicationModelScheme.SetCellsInteractable(false, Cell.Type.PARTIAL);
            }
        }
        /// <summary>
        /// Highlights the line of cells leading to the coordinate, skipping header index 0. If the
        /// left neighbour has the type, cells (1..x-1, y) are used. Otherwise, if the upper
        /// neighbour has it, cells (x, 1..y-1) are used. For (3,2) with a matching left neighbour
        /// this selects (1,2) and (2,2).
        /// </summary>
        private void SelectCellsType(Vector2Int coordinate, bool status, Cell.Type type)
        {
            if(_rectangularMultiplicationModelScheme.GetCellType(coordinate.x - 1, coordinate.y) == type){
                for (int i = 1; i < coordinate.x; i++)
                {
                    _rectangularMultiplicationModelScheme.SelectFeedbackCell(i, coordinate.y, status);
                }
            }else if (_rectangularMultiplicationModelScheme.GetCellType(coordinate.x, coordinate.y - 1) == type)
            {
                for (int i = 1; i < coordinate.y; i++)
                {
                    _rectangularMultiplicationModelScheme.SelectFeedbackCell(coordinate.x, i, status);
                }
            }
        }
        /// <summary>
        /// Handler for the manipulative zone opening: it always shows the numeric line widget.
        /// </summary>
        private void InstantiateNumericLine()
        {
            UI.ManipulativeZoneController.SelectWidget(ManipulativeZoneController.WidgetTypes.NumericLine);
        }
        /// <summary>
        /// Runs when the manipulative zone closes and from CreateStatement. It acts only when the
        /// button colour feedback has stored original colours, restoring them and setting
        /// interactability of correct partial and final cells.
        /// </summary>
        private void OnWidgetClose()
        {
            if (_widgetsButtonColorFeedback.OriginalColors != null)
            {
                _rectangularMultiplicationModelScheme.SetCorrectCellsInteractable(true, Cell.Type.PARTIAL, false);
                _rectangularMultiplicationModelScheme.SetCorrectCellsInteractable(true, Cell.Type.FINAL, false);
                _widgetsButtonColorFeedback.ToColorDirect(_widgetsButtonColorFeedback.FeedbackImages, _widgetsButtonColorFeedback.OriginalColors);
            }
        }

        /// <summary>
        /// Handler for UI.OnUnlockEvent. Each time the event fires, submit is locked again if it
        /// was open.
        /// </summary>
        private void UI_OnUnlockEvent()
        {
            // If the bottom button is not locked yet, lock it
            if (!UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Lock();
            }
        }

        #endregion

        #region Starts/Inits

        /// <summary>
        /// Unity entry point. Locks both bottom buttons, initializes the grid with automatic
        /// transitions off, then starts the tutorial, the automatic widget test or a normal
        /// statement.
        /// </summary>
        private void Start()
        {
            OnInit();
            
            // Initializes Bottom Button
            if (!UI.ManipulativeZoneButton.IsLocked)
            {
                UI.ManipulativeZoneButton.Lock();
            }
            if (!UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Lock();
            }
            // The manipulative-zone button is shown but stays locked until guided help reaches the
            // final cell.
            UI.ManipulativeZoneButton.gameObject.SetActive(true);
            // Initialize the schemes
            _rectangularMultiplicationModelScheme.AutomaticTransition = false;
            _rectangularMultiplicationModelScheme.Initialize();
            
            // The tutorial runs only for packs listed in _packsWithTutorial. Help is disabled
            // before it starts so the helper stays silent during it.
            if (_spawnTutorial && DoesPackNeedTutorial)
            {
                DisableHelp();
                InitTutorial();
            }
            else
            {
                if (_automaticWidgetTest)
                {
                    // Test mode lets the scheme move between states without submit and creates no
                    // statement.
                    _rectangularMultiplicationModelScheme.AutomaticTransition = true;
                    _tutorial.SetTutorialVisualMultiplicationStatus(false);
                }
                else
                {
                    LoadNewStatement();
                }
            }
            // Modify the bottom button when the widget is closed
            UI.OnUnlockEvent += UI_OnUnlockEvent;    
            // Add the events
            UI.ManipulativeZoneController.Opened += InstantiateNumericLine;
            UI.ManipulativeZoneController.Closed += OnWidgetClose;
        }
        
        /// <summary>
        /// Builds the pack tables in the constructor so the readonly fields are set before any
        /// Unity callback. Keys 0–4 must stay contiguous because the natural/decimal split compares
        /// CurrentPack with the natural count.
        /// </summary>
        public A116Controller()
        {
            _packDataNaturals = new Dictionary<int, PackDataInteger>()
            {
                [0] = new PackDataInteger(new Factor(new Vector2Int(2,9), 1), new Factor(new Vector2Int(1,9), 10)),      // 2d.x1d
                [1] = new PackDataInteger(new Factor(new Vector2Int(2,9), 1), new Factor(new Vector2Int(1,9), 100)),     // 2d.x1dd
                [2] = new PackDataInteger(new Factor(new Vector2Int(1,9), 10), new Factor(new Vector2Int(1,9), 10)),     // 1dd.x1d
                [3] = new PackDataInteger(new Factor(new Vector2Int(1,9), 100), new Factor(new Vector2Int(1,9), 10)),    // 1ddd.x1d
                [4] = new PackDataInteger(new Factor(new Vector2Int(1,9), 100), new Factor(new Vector2Int(1,9), 100)),   // 1ddd.x1dd
            };
            _packDataDecimals = new Dictionary<int, PackDataDecimal>()
            {
                [5] = new PackDataDecimal(new Vector2Int(0,9), new Vector2Int(2,9), new Vector2Int(1,9), new Vector2Int(0,0), 10, 1),     // 1.0x2d.x0.1d
                [6] = new PackDataDecimal(new Vector2Int(0,9), new Vector2Int(2,9), new Vector2Int(1,99), new Vector2Int(0,0), 100, 1),     // 1.00x2d.x0.1dd
                [7] = new PackDataDecimal(new Vector2Int(0,9), new Vector2Int(0,9), new Vector2Int(1,9), 10),     // 1.0x2d.x1.01d
                [8] = new PackDataDecimal(new Vector2Int(10,99), new Vector2Int(10,99), new Vector2Int(1,9), 10),     // 2d.0x2d.x0.1d
                [9] = new PackDataDecimal(new Vector2Int(10,99), new Vector2Int(0,99), new Vector2Int(1,9), new Vector2Int(1,99), 10, 100),     // 2d.x1.0d
                [10] = new PackDataDecimal(new Vector2Int(0,9), new Vector2Int(0,9), new Vector2Int(1,99), 100),     // 1.00x1.00dd
            };
            _multiplicationTablesHelpController = new MultiplicationTablesHelpController();
            // Default for a serialized public field.
            _spawnTutorial = true;
            // Packs whose first statement starts with the decomposition tutorial.
            _packsWithTutorial = new List<int>()
            {
                0, // Natural Decomposition
                1,
                5, // Decimal Decomposition
                6
            };
        }
        #endregion
        /// <summary>
        /// Natural-pack generator. Each read of Factor1 or Factor2 draws a new random value.
        /// </summary>
        private struct PackDataInteger
        {
            private Factor _factor1;
            private Factor _factor2;
            
            public PackDataInteger(Factor factor1, Factor factor2)
            {
                _factor1 = factor1;
                _factor2 = factor2;
            }
            public float Factor1 => _factor1.Generate();
            public float Factor2 => _factor2.Generate();
        }

        /// <summary>
        /// Builds a natural number digit by digit from the highest place down. Random.Range with
        /// ints excludes its upper bound, so range (1,9) gives digits 1 to 8.
        /// </summary>
        private struct Factor
        {
            private Vector2Int _range;
            private int _unit;
            
            public Factor(Vector2Int range, int unit)
            {
                _range = range;
                _unit = unit;
            }
            /// <summary>
            /// Adds one random digit per place, dividing the unit by 10 after each. With range
            /// (1,9) and unit 10, the first pass adds, say, 4×10, the unit becomes 1, the second
            /// pass adds 7, and the unit becomes 0, ending the loop at 47. A unit below 1 still
            /// runs one pass.
            /// </summary>
            public float Generate()
            {
                var number = 0f;
                do
                {
                    number += UnityEngine.Random.Range(_range.x, _range.y) * _unit;
                    _unit /= 10;
                }while (_unit >= 1);
                return number;
            }
        }

        /// <summary>
        /// Decimal-pack generator. Each factor is a random integer part plus a random numerator
        /// over a divisor, with both ranges inclusive through the +1 on the upper bound.
        /// </summary>
        private struct PackDataDecimal
        {
            private Vector2Int _factor1IntegerRange;
            private Vector2Int _factor2IntegerRange;
            private Vector2Int _factor1DecimalRange;
            private Vector2Int _factor2DecimalRange;
            private readonly int _factor1Decimals;
            private readonly int _factor2Decimals;

            /// <summary>
            /// Shorter form: factor 2 reuses factor 1's decimal range and divisor, so both operands
            /// have the same number of decimal places.
            /// </summary>
            public PackDataDecimal(Vector2Int factor1IntegerRange, Vector2Int factor2IntegerRange, Vector2Int factor1DecimalRange, 
                int factor1Decimals)
            {
                _factor1IntegerRange = factor1IntegerRange;
                _factor2IntegerRange = factor2IntegerRange;
                _factor1DecimalRange = factor1DecimalRange;
                _factor2DecimalRange = factor1DecimalRange;
                _factor1Decimals = factor1Decimals;
                _factor2Decimals = factor1Decimals;
            }

            public PackDataDecimal(Vector2Int factor1IntegerRange, Vector2Int factor2IntegerRange, Vector2Int factor1DecimalRange, 
                Vector2Int factor2DecimalRange, int factor1Decimals, int factor2Decimals)
            {
                _factor1IntegerRange = factor1IntegerRange;
                _factor2IntegerRange = factor2IntegerRange;
                _factor1DecimalRange = factor1DecimalRange;
                _factor2DecimalRange = factor2DecimalRange;
                _factor1Decimals = factor1Decimals;
                _factor2Decimals = factor2Decimals;
            }

            /// <summary>
            /// Example for pack 5: integer part 3 from 0–9 plus 4 from 1–9 over 10 gives 3.4.
            /// Factor 2 there uses decimal range (0,0) over 1, so it is always a whole number from
            /// 2 to 9.
            /// </summary>
            public float Factor1 => UnityEngine.Random.Range(_factor1IntegerRange.x, _factor1IntegerRange.y + 1) +
                (float)UnityEngine.Random.Range(_factor1DecimalRange.x, _factor1DecimalRange.y + 1) / _factor1Decimals;
            public float Factor2 => UnityEngine.Random.Range(_factor2IntegerRange.x, _factor2IntegerRange.y + 1) +
                (float)UnityEngine.Random.Range(_factor2DecimalRange.x, _factor2DecimalRange.y + 1) / _factor2Decimals;
        }
    }
}
