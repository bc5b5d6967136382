/*
 * Chooses and delivers help for the area multiplication applet in two model types: concrete grids
 * that the learner builds, and an abstract mode where the learner types a decomposition into
 * signs. The constructor wires handlers for grid creation, solved and failed multiplications and
 * shown popups. These handlers record the last outcome, the operands of the grid in play and
 * whether a step increase was already requested. CheckHelpTypeNeeded reads that state whenever
 * ManageHelpRequest runs, and picks a text, a strategy demonstration, a multiplication-table hint
 * or addition help. Statement data must come through SetStatementInfo before these checks, since
 * group limits and tutorial operands are read from it. Animated tutorials run as coroutines on the
 * applet's MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using Core.UI.Components;
using Core.UI.Others;
using Utils;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMHelpController : IAMDisposable
    {
        /// <summary>
        /// Kinds of help CheckHelpTypeNeeded can return; None makes ManageHelpRequest do nothing.
        /// </summary>
        public enum HelpType
        {
            SimpleText,
            Strategy,
            MultiplicationTables,
            None,
            Addition
        }

        /// <summary>
        /// Reasons gathered by CheckHelpTypeNeeded: TooManyGroups makes OnFullGridCreated skip to
        /// the next step, and FirstIncorrectDecomposition selects the simple warning text.
        /// </summary>
        public enum StrategyErrorType
        {
            TooBigGroups,
            HardGroups,
            TooManyGroups,
            IncorrectDecompositionAndFailed,
            NonOptimalAndFailed,
            FirstIncorrectDecomposition
        }
        
        /// <summary>
        /// Text identifiers for the help component: the two tutorial texts are shown before and
        /// after the abstract tutorial animation, the two abstract strategy texts before and after
        /// the strategy animation, STRATEGY_HELP_1 opens concrete strategy help and the warning is
        /// the simple text.
        /// </summary>
        private const string TUTORIAL_1_ABSTRACT_MODE_TEXT_ID = "S964";
        private const string TUTORIAL_2_ABSTRACT_MODE_TEXT_ID = "S965";
        private const string STRATEGY_HELP_1_TEXT_ID = "S966";
        private const string STRATEGY_WARNING_ABSTRACT_TEXT_ID = "S967";
        private const string STRATEGY_HELP_ABSTRACT_1_TEXT_ID = "S968";
        private const string STRATEGY_HELP_ABSTRACT_2_TEXT_ID = "S969";
        
        private MultiplicationTablesHelpController _tablesHelpController;
        /// <summary>
        /// Operands of the single grid being multiplied, taken from the last created grid or shown
        /// popup; used for table hints and the hard-groups check.
        /// </summary>
        private AreaMultiplication_Applet.Operation _currentOperation;
        private UIHelpComponentPro _helpComponent;
        private AMRakeAnimationController _rakeController;
        private AreaMultiplication_Applet _applet;
        private MonoBehaviour _appletMonoBehaviour;
        private List<AMGridDefinition> _strategyGridSteps;
        private AreaMultiplication_Applet.Statement _currentStatement;
        /// <summary>
        /// Operands of the whole statement, used by strategy help and the tutorials, unlike
        /// _currentOperation which follows one grid.
        /// </summary>
        private AreaMultiplication_Applet.Operation _currentStatementOperation;
        private AMHelpStrategyGenerator _strategyGenerator;
        private AMController.ModelType _modelType;
        /// <summary>
        /// _wasLastMultiplicationCorrect is false from a failed multiplication until one is solved;
        /// _hasIncreasedStep limits IncreaseStepRequest to once per run of failures;
        /// _wasLastDecompositionCorrect comes from RegisterSignDecompositionFailed.
        /// </summary>
        private bool _wasLastMultiplicationCorrect;
        private bool _hasIncreasedStep;
        private bool _wasLastDecompositionCorrect;
        
        /// <summary>
        /// Set when strategy help runs and cleared only by Reset; in concrete mode it stops the
        /// popup-based condition from choosing strategy help again.
        /// </summary>
        public bool IsStrategyHelpOn { get; private set; }

        /// <summary>
        /// Starts with every last-attempt flag in its success state, so a first help request is
        /// never treated as a repeated failure.
        /// </summary>
        public AMHelpController(AreaMultiplication_Applet applet, UIHelpComponentPro helpComponent, AMRakeAnimationController rakeController, AMController.ModelType modelType)
        {
            _applet = applet;
            // The same applet is kept as a MonoBehaviour so coroutines can be started on it.
            _appletMonoBehaviour = applet;
            _helpComponent = helpComponent;
            _rakeController = rakeController;
            _modelType = modelType;

            _rakeController.Init();
            
            _tablesHelpController = new MultiplicationTablesHelpController();
            _strategyGenerator = new AMHelpStrategyGenerator();

            _wasLastMultiplicationCorrect = true;
            _wasLastDecompositionCorrect = true;
            IsStrategyHelpOn = false;
            
            _applet.AMWidget.GridGenerator.FullGridCreatedEvent.AddListener(OnFullGridCreated);
            _applet.AMWidget.GridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
            EventManager.AddListener<MultiplicationFailedEvent>(OnMultiplicationFailed);
            EventManager.AddListener<MultiplicationPopupShownEvent>(OnMultiplicationPopupShown);
        }

        /// <summary>
        /// Also removes the drag listeners that ShowAnimatedDragTutorial adds, which otherwise stay
        /// attached until the first drag starts.
        /// </summary>
        public void Dispose()
        {
            _applet.AMWidget.GridGenerator.FullGridCreatedEvent.RemoveListener(OnFullGridCreated);
            EventManager.RemoveListener<MultiplicationFailedEvent>(OnMultiplicationFailed);
            _applet.AMWidget.GridGenerator.MultiplicationSolvedEvent.RemoveListener(OnMultiplicationSolved);
            EventManager.RemoveListener<MultiplicationPopupShownEvent>(OnMultiplicationPopupShown);

            _applet.AMWidget.GridGenerator.EmptyElementDragStartedEvent.RemoveListener(EmptyElementDragStartedEvent);
            _applet.AMWidget.GridGenerator.EmptyElementDragFinishedEvent.RemoveListener(OnEmptyElementDragFinished);
        }

        /// <summary>
        /// Needed for each statement before help is requested, since strategy help, the tutorials
        /// and the too-many-groups limits read these values.
        /// </summary>
        public void SetStatementInfo(AreaMultiplication_Applet.Statement currentStatementInfo, AreaMultiplication_Applet.Operation currentStatementOperation)
        {
            _currentStatement = currentStatementInfo;
            _currentStatementOperation = currentStatementOperation;
        }

        public void ManageHelpRequest()
        {
            // Only the help type is used here; the error list is discarded.
            HelpType helpType = CheckHelpTypeNeeded(out _);
            switch (helpType)
            {
                case HelpType.SimpleText:
                    _helpComponent.ShowHelpText(STRATEGY_WARNING_ABSTRACT_TEXT_ID);
                    break;
                case HelpType.Strategy:
                    ExecuteStrategyHelp(_currentStatementOperation);
                    break;
                case HelpType.MultiplicationTables:
                    // When the tables controller has a hint for the current grid, it is shown and
                    // the keyboard opened; otherwise the grid is answered automatically.
                    if (_tablesHelpController.GetHelpTextIdComposition(_currentOperation.operator1, _currentOperation.operator2, out var composition, MultiplicationTablesHelpController.ActivityType.A63))
                    {
                        _helpComponent.ShowHelpText(composition.TextId, composition.Parameters);
                        _applet.Keyboard.OpenAnimatedNumericKeyboard();
                    }
                    else
                    {
                        // Ten erase presses clear a typed answer of up to ten characters, so the
                        // product replaces it; for 6×7 the field then holds "42" before
                        // submitting.
                        for (int i = 0; i < 10; i++)
                        {
                            _applet.Keyboard.HandleEraseLastNumberForResult();
                        }
                        _applet.Keyboard.AddNumberToTextField((_currentOperation.operator1 * _currentOperation.operator2).ToString());
            
                        EventManager.TriggerEvent(new SubmitButtonClickedEvent());
                        _applet.SetStepRequest(3);
                    }
                    break;
                case HelpType.Addition:
                    _applet.AMWidget.AdditionController.ShowNextAdditionHelp();
                    break;
                case HelpType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Defaults: origin cell (0,0), and a destination clamped to at most 5 and to the last
        /// index of each operand; a 3×8 statement gives destination (2,5).
        /// </summary>
        public void ShowAnimatedDragTutorial(Vector2? originGridCoordinates = null, Vector2? destinationGridCoordinates = null)
        {
            if (originGridCoordinates == null) originGridCoordinates = Vector2.zero;
            if (destinationGridCoordinates == null) destinationGridCoordinates = new Vector2(Mathf.Min(5, _currentStatementOperation.operator1 - 1), Mathf.Min(5, _currentStatementOperation.operator2 - 1));
            
            AMGridElement originGridElement = _applet.AMWidget.GetElement(originGridCoordinates.Value);
            Vector2 rakePosition = originGridElement.View.ThisRect.position;
            Vector2 destinationPosition = _applet.AMWidget.GetElement(destinationGridCoordinates.Value).View.ThisRect.position;
            _rakeController.StartMovementAnimation(rakePosition, destinationPosition);

            originGridElement.View.RakeView.ResetPosition();
            // These listeners stay until the learner starts a drag, which stops the rake
            // animation.
            _applet.AMWidget.GridGenerator.EmptyElementDragStartedEvent.AddListener(EmptyElementDragStartedEvent);
            _applet.AMWidget.GridGenerator.EmptyElementDragFinishedEvent.AddListener(OnEmptyElementDragFinished);
        }

        /// <summary>
        /// The second text is shown only after the animation has typed and submitted the
        /// decomposition.
        /// </summary>
        public void ShowAbstractTutorial()
        {
            _helpComponent.ShowHelpText(TUTORIAL_1_ABSTRACT_MODE_TEXT_ID);
            _appletMonoBehaviour.StartCoroutine(ShowAbstractTutorialCo(_currentStatementOperation, () =>
            {
                _helpComponent.ShowHelpText(TUTORIAL_2_ABSTRACT_MODE_TEXT_ID);
            }));
        }

        /// <summary>
        /// Restores the constructor state between statements and also clears table hint progress.
        /// </summary>
        public void Reset()
        {
            _wasLastMultiplicationCorrect = true;
            _wasLastDecompositionCorrect = true;
            _tablesHelpController.Reset();
            _hasIncreasedStep = false;
            IsStrategyHelpOn = false;
        }

        /// <summary>
        /// Stores whether the last sign decomposition was correct; the abstract check escalates to
        /// strategy help only when the current decomposition is incorrect and this is false.
        /// </summary>
        public void RegisterSignDecompositionFailed(bool wasLastDecompositionCorrect)
        {
            _wasLastDecompositionCorrect = wasLastDecompositionCorrect;
        }

        public void HideHelp()
        {
            _helpComponent.DisableHelpText();
        }
        
        /// <summary>
        /// Concrete mode only: a grid that breaks the group limits advances the applet step and is
        /// not recorded as the current operation; otherwise its width and height become the
        /// operands used for hints.
        /// </summary>
        private void OnFullGridCreated(AMFullGrid createdGrid)
        {
            if (_modelType == AMController.ModelType.Abstract) return;

            if (CheckHelpTypeNeeded(out List<StrategyErrorType> errorList, createdGrid).Equals(HelpType.Strategy) &&
                errorList.Contains(StrategyErrorType.TooManyGroups))
            {
                _applet.NextStep();
                return;
            }

            _currentOperation = new AreaMultiplication_Applet.Operation{operator1 = createdGrid.WidthValue, operator2 = createdGrid.HeightValue};
        }

        /// <summary>
        /// Outside multiplication mode it gives addition help while the statement is unsolved.
        /// Inside it, the abstract and concrete branches each rank strategy help above text or
        /// table hints. createdGrid is passed on to the too-many-groups count.
        /// </summary>
        private HelpType CheckHelpTypeNeeded(out List<StrategyErrorType> errorList, AMFullGrid createdGrid = null)
        {
            HelpType result = HelpType.None;

            errorList = new List<StrategyErrorType>();
            if (_applet.AMWidget.IsInMultiplicationMode())
            {
                if (_modelType == AMController.ModelType.Abstract)
                {
                    // A second incorrect decomposition after a failed one escalates to strategy
                    // help, while the first one only gets the warning text.
                    bool wasIncorrectAndFailedSignDecompositionLastTime = IsDecompositionIncorrect() && !_wasLastDecompositionCorrect;
                    if (wasIncorrectAndFailedSignDecompositionLastTime)
                    {
                        errorList.Add(StrategyErrorType.IncorrectDecompositionAndFailed);
                    }
                    else if(IsDecompositionIncorrect())
                    {
                        errorList.Add(StrategyErrorType.FirstIncorrectDecomposition);
                    }
            
                    bool wasNonOptimalAndFailedLastTime = IsDecompositionNonOptimal() && !_wasLastMultiplicationCorrect;
                    if (wasNonOptimalAndFailedLastTime)
                    {
                        errorList.Add(StrategyErrorType.NonOptimalAndFailed);
                    }

                    // Priority in abstract mode: strategy, then simple text, then table hints when
                    // at least one grid exists, else None.
                    if (wasIncorrectAndFailedSignDecompositionLastTime || wasNonOptimalAndFailedLastTime || AreSignsEmpty())
                    {
                        result = HelpType.Strategy;
                    }
                    else if (errorList.Contains(StrategyErrorType.FirstIncorrectDecomposition))
                    {
                        result = HelpType.SimpleText;
                    }
                    else if(_applet.AMWidget.GridGenerator.CurrentGridList.Count > 0)
                    {
                        result = HelpType.MultiplicationTables;
                    }
                }
                else
                {
                    // The too-big and hard group checks count only after a failed multiplication,
                    // while too-many-groups applies at once.
                    bool wasAnyCriteriaFailedLastTime = IsTooBigGroupsCriteriaMet() && !_wasLastMultiplicationCorrect;
                    if (wasAnyCriteriaFailedLastTime)
                    {
                        errorList.Add(StrategyErrorType.TooBigGroups);
                    }

                    bool wasHardGroupsCriteriaFailed = IsHardGroupsCriteriaMet() && !_wasLastMultiplicationCorrect;
                    if (wasHardGroupsCriteriaFailed)
                    {
                        errorList.Add(StrategyErrorType.HardGroups);
                    }

                    bool wasTooManyGroupsCriteriaFailed = IsTooManyGroupsCriteriaMet(createdGrid);
                    if (wasTooManyGroupsCriteriaFailed)
                    {
                        errorList.Add(StrategyErrorType.TooManyGroups);
                    }
            
                    // && binds tighter than ||, so the popup part reads (no popup view in use or
                    // popup hidden) and strategy help not yet shown; any one failed criterion
                    // chooses strategy regardless.
                    if (wasHardGroupsCriteriaFailed || wasTooManyGroupsCriteriaFailed || wasAnyCriteriaFailedLastTime || (!_applet.AMWidget.MultiplicationPopupController.CurrentlyUsingPopupView || !_applet.AMWidget.MultiplicationPopupController.CurrentlyUsingPopupView.IsVisible) && !IsStrategyHelpOn)
                    {
                        result = HelpType.Strategy;
                    }
                    else if(_applet.AMWidget.GridGenerator.CurrentGridList.Count > 0)
                    {
                        result = HelpType.MultiplicationTables;
                    }
                }
            }
            else if(!_applet.IsStatementSolved)
            {
                result = HelpType.Addition;
            }

            return result;
        }

        /// <summary>
        /// True when every sign is null or 0, and also when there are no signs; the loop stops at
        /// the first sign with a value, so null,0 gives true and null,7 gives false.
        /// </summary>
        private bool AreSignsEmpty()
        {
            bool areSignsEmpty = true;
            foreach (var sign in _applet.AMWidget.GetSigns())
            {
                bool isSignEmpty = sign.TextValue == null;
                bool isSignZero = sign.TextValue == 0;
                areSignsEmpty = isSignEmpty || isSignZero;
                if (!areSignsEmpty) break;
            }

            return areSignsEmpty;
        }

        /// <summary>
        /// Only on hyper step 0, and only for an operand above 10 that is not a multiple of 10: 23
        /// qualifies, while 10 and 30 do not.
        /// </summary>
        private bool IsHardGroupsCriteriaMet()
        {
            return _applet.CurrentHyperStep == 0 &&
                   (_currentOperation.operator1 > 10 && _currentOperation.operator1 % 10 != 0 ||
                    _currentOperation.operator2 > 10 && _currentOperation.operator2 % 10 != 0);
        }

        /// <summary>
        /// Counts grids sharing space in row and column alignment; the column count is compared
        /// with maxGridsInRows and the row count with maxGridsInColumns.
        /// </summary>
        private bool IsTooManyGroupsCriteriaMet(AMFullGrid createdGrid = null)
        {
            int rowGridsAmount = _applet.AMWidget.CalculateSpaceSharingGridsAmountInAlignment(createdGrid, AMGridValidator.AlignmentType.Row);
            int columnGridsAmount = _applet.AMWidget.CalculateSpaceSharingGridsAmountInAlignment(createdGrid, AMGridValidator.AlignmentType.Column);
        
            return  columnGridsAmount > _currentStatement.maxGridsInRows ||
                    rowGridsAmount > _currentStatement.maxGridsInColumns;
        }

        /// <summary>
        /// True once any current grid has a side of 10 or more that is not a multiple of 10: 12×5
        /// gives true, while 20×30 and 9×9 give false. No grids gives false.
        /// </summary>
        private bool IsTooBigGroupsCriteriaMet()
        {
            bool areAllCellsInvalid = false;
            foreach (AMFullGrid grid in _applet.AMWidget.GetCurrentGrids())
            {
                int width = grid.GridDefinition.GetWidth();
                int height = grid.GridDefinition.GetHeight();
                areAllCellsInvalid = width >= 10 && width % 10 != 0 || height >= 10 && height % 10 != 0;
                if (areAllCellsInvalid) break;
            }
            
            return areAllCellsInvalid;
        }

        /// <summary>
        /// Both checks negate the grid generator's sign validation results.
        /// </summary>
        private bool IsDecompositionIncorrect()
        {
            return !_applet.AMWidget.GridGenerator.IsSignValidationCorrect();
        }
        
        private bool IsDecompositionNonOptimal()
        {
            return !_applet.AMWidget.GridGenerator.IsSignValidationOptimal();
        }
        
        /// <summary>
        /// Only the first failure in a run requests a step increase; every failure still advances
        /// the applet step.
        /// </summary>
        private void OnMultiplicationFailed(MultiplicationFailedEvent e)
        {
            if (!_hasIncreasedStep)
            {
                _hasIncreasedStep = true;
                _applet.IncreaseStepRequest();
            }
            
            _wasLastMultiplicationCorrect = false;
            _applet.NextStep();

        }
        
        /// <summary>
        /// Clears the failure flags so the next help request starts from a clean outcome.
        /// </summary>
        private void OnMultiplicationSolved()
        {
            _wasLastMultiplicationCorrect = true;
            _applet.HelpController.HideHelp();
            _hasIncreasedStep = false;
        }

        /// <summary>
        /// Resets the applet before demonstrating. Abstract mode animates typing the decomposition
        /// into the signs. Concrete mode shows a text, closes the keyboard and disables submit,
        /// then hands the widget the ideal grid sequence to display.
        /// </summary>
        private void ExecuteStrategyHelp(AreaMultiplication_Applet.Operation operation)
        {
            _applet.ResetToBase(false);
            IsStrategyHelpOn = true;
            if (_modelType == AMController.ModelType.Abstract)
            {
                _appletMonoBehaviour.StartCoroutine(AnimatedAbstractStrategyHelp(operation));
            }
            else
            {
                _helpComponent.ShowHelpText(STRATEGY_HELP_1_TEXT_ID, null, UIBaffle.BaffleType.vertical, ()=>{ _helpComponent.DisableHelpText(); });

                _strategyGridSteps = _strategyGenerator.GeneratePerfectSequence(operation);
                _applet.AMWidget.SetStrategySteps(_strategyGridSteps);
                _applet.Keyboard.CloseAnimatedNumericKeyboard();
                _applet.SetSubmitButtonActive(false);
                _rakeController.StopMovementAnimation();
            }
        }

        /// <summary>
        /// Submit stays disabled and locked until the tutorial callback re-enables it after the
        /// animated submission.
        /// </summary>
        private IEnumerator AnimatedAbstractStrategyHelp(AreaMultiplication_Applet.Operation operation)
        {
            _applet.SetSubmitButtonActive(false);
            _applet.LockSubmitButton(true);
            
            _helpComponent.ShowHelpText(STRATEGY_HELP_ABSTRACT_1_TEXT_ID);
            yield return _appletMonoBehaviour.StartCoroutine(ShowAbstractTutorialCo(operation, () =>
            {
                _helpComponent.ShowHelpText(STRATEGY_HELP_ABSTRACT_2_TEXT_ID);

                _applet.LockSubmitButton(false);
                _applet.SetSubmitButtonActive(true);
            }));
        }

        /// <summary>
        /// One-shot: the first drag unhooks both drag listeners and stops the rake animation.
        /// </summary>
        private void EmptyElementDragStartedEvent()
        {
            _applet.AMWidget.GridGenerator.EmptyElementDragStartedEvent.RemoveListener(EmptyElementDragStartedEvent);
            _applet.AMWidget.GridGenerator.EmptyElementDragFinishedEvent.RemoveListener(OnEmptyElementDragFinished);
            _rakeController.StopMovementAnimation();
        }

        private void OnEmptyElementDragFinished()
        {
            _rakeController.DisableShadowOnAffectedElements();
        }

        /// <summary>
        /// Types each operand's nonzero place values into the signs, then submits and calls
        /// onFinishedCallback.
        /// </summary>
        private IEnumerator ShowAbstractTutorialCo(AreaMultiplication_Applet.Operation operation, System.Action onFinishedCallback)
        {
            // Waits one frame, then blocks sign input so only the animation writes values.
            yield return null;
    
            var signs = _applet.AMWidget.GetSigns();
            foreach (var sign in signs)
            {
                sign.DisableInputFieldInteraction();
            }

            yield return new WaitForSeconds(2f);
            // Signs are filled in their sorted order, each column sign taking the next place value
            // of operator1 and each row sign the next of operator2.
            signs.Sort();
            
            // Only nonzero place values are kept, most significant first: 305 gives 300 and 5.
            // Expects no more column or row signs than there are values.
            UtilFunctions.NumberDecomposition decomposedOperator1 = UtilFunctions.DecomposeNumber(operation.operator1);
            UtilFunctions.NumberDecomposition decomposedOperator2 = UtilFunctions.DecomposeNumber(operation.operator2);
            
            List<int> columnValues = new List<int>();
            if (decomposedOperator1._thousands != 0) columnValues.Add(decomposedOperator1._thousands * 1000);
            if (decomposedOperator1._hundreds != 0) columnValues.Add(decomposedOperator1._hundreds * 100);
            if (decomposedOperator1._tens != 0) columnValues.Add(decomposedOperator1._tens * 10);
            if (decomposedOperator1._units != 0) columnValues.Add(decomposedOperator1._units);
            int columnValuesI = 0;
            
            List<int> rowValues = new List<int>();
            if (decomposedOperator2._thousands != 0) rowValues.Add(decomposedOperator2._thousands * 1000);
            if (decomposedOperator2._hundreds != 0) rowValues.Add(decomposedOperator2._hundreds * 100);
            if (decomposedOperator2._tens != 0) rowValues.Add(decomposedOperator2._tens * 10);
            if (decomposedOperator2._units != 0) rowValues.Add(decomposedOperator2._units);
            int rowValuesI = 0;
            
            foreach (var sign in signs)
            {
                yield return new WaitForSeconds(1f);
                
                int numberToInput = 0;
                switch (sign.ThisPositionType)
                {
                    case AMGridSign.PositionType.Column: 
                        numberToInput = columnValues[columnValuesI];
                        columnValuesI++;
                        break;
                    case AMGridSign.PositionType.Row: 
                        numberToInput = rowValues[rowValuesI];
                        rowValuesI++;
                        break;
                }

                // Digits appear one at a time, 0.25 s apart, so 300 is shown as 3, then 30, then
                // 300.
                List<int> numberToInputList = UtilFunctions.GetIntAsList(numberToInput);
                int subTotal = 0;
                for (int i = 0; i < numberToInputList.Count; i++)
                {
                    yield return new WaitForSeconds(0.25f);
                    subTotal = subTotal * 10 + numberToInputList[i];
                    sign.SetInputFieldValue(subTotal);
                }
                
                sign.FakeInputFieldDeselected();
            }

            // The listener hides the help text on the next solved multiplication and then removes
            // itself; the callback runs right after submission, not after solving.
            _applet.OnSubmitButtonClick();
            _applet.AMWidget.GridGenerator.MultiplicationSolvedEvent.AddListener(OnFirstMultiplicationSolvedInAbstractMode);
            onFinishedCallback?.Invoke();
        }

        private void OnFirstMultiplicationSolvedInAbstractMode()
        {
            _helpComponent.DisableHelpText();
            _applet.AMWidget.GridGenerator.MultiplicationSolvedEvent.RemoveListener(OnFirstMultiplicationSolvedInAbstractMode);
        }

        /// <summary>
        /// A new popup restarts table hint progress and makes the popup grid's width and height the
        /// current operands.
        /// </summary>
        private void OnMultiplicationPopupShown(MultiplicationPopupShownEvent e)
        {
            _tablesHelpController.Reset();
            _currentOperation = new AreaMultiplication_Applet.Operation {operator1 = e.FullGrid.WidthValue, operator2 = e.FullGrid.HeightValue};
        }
    }
}
