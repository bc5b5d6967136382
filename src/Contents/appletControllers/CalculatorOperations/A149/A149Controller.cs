/*
 * Runs a calculator exercise in which the learner must reach every target result in a generated
 * statement, optionally within a key-press budget. LoadStatement resets state, starts a
 * per-statement timeout coroutine, builds the statement and then subscribes CheckOperation to
 * saved calculator operations and UpdateKeyPresses to screen updates. Each saved operation goes to
 * the validator together with the targets, the used indices and the operations already accepted. A
 * match is written to its page entry and its index is added to _usedResultIndex. That index count,
 * or the max-time flag, decides whether the submit button shows, and help logs a random valid
 * operation through the same path.
 */
using Core.Game.Entities.SessionsModule;
using Core.Others;
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using Core.UI.TutorialHand;
using TMPro;
using UnityEngine;
using Contents.Widgets.Calculator;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.CalculatorOperations.A149
{
    public class A149Controller : Applet
    {
        [SerializeField] private Calculator _calculator;
        [SerializeField] private PageResults _pageResults;
        [SerializeField] private TextMeshProUGUI _pageLogsCounter;
        [SerializeField] private CalculatorKeysManager _calculatorKeysManager;
        [SerializeField] private Animator _pageLogsCounterAnimator;
        [SerializeField] private TutorialHandController _handController;

        /// <summary>
        /// Trigger names passed to Animator.SetTrigger, so they must match trigger parameters in
        /// the counter's and the log entries' animator controllers.
        /// </summary>
        private const string MAX_PRESSES_TRIGGER = "MaxPresses";
        private const string REPEATED_OPERATION_TRIGGER = "RepeatedOperation";

        private const int HELPS_COMPOSITION = 1;
        private const int STEPS_COMPOSITION = 1;
        /// <summary>
        /// Seconds given to the timeout coroutine instead of the activity's maximum duration once
        /// IsMaxTimeExceeded is true.
        /// </summary>
        private const float SESSION_EXTRA_TIME = 30f;

        private A149StatementGenerator _statementGenerator = new A149StatementGenerator();
        private A149OperationValidator _operationValidator = new A149OperationValidator();
        private CalculatorOutputManager _calculatorOutput;
        private A149Statement _currentStatement;

        private bool _maxPressedAnimationPlaying;
        /// <summary>
        /// Indices into OperationsResults already matched; comparing its count with
        /// OperationsResults.Count decides completion, submit visibility and LastResult.
        /// </summary>
        private List<int> _usedResultIndex = new List<int>();
        /// <summary>
        /// Operations accepted so far, handed to the validator alongside the used indices on every
        /// check.
        /// </summary>
        private List<Operation> _registeredOperations = new List<Operation>();
        /// <summary>
        /// Compressed string of the operations already saved in the current calculator chain, used
        /// as the prefix when counting key presses; it is emptied when the output manager holds no
        /// operations.
        /// </summary>
        private string _storedOperation = string.Empty;

        /// <summary>
        /// Read once when the component is constructed, so the current activity must already be set
        /// at that point.
        /// </summary>
        private readonly float _sessionTime = SessionController.CurrentActivity.max_duration;

        private TutorialHandAnimation _handAnimation;
        private A149MetricsHandler _metricsHandler = new A149MetricsHandler();
        /// <summary>
        /// Kept so ResetStatement can stop the previous timeout before InitialSettings starts a new
        /// one.
        /// </summary>
        private Coroutine _timerCoroutine;

        #region AppletMethods

        /// <summary>
        /// InitialSettings must run first because it clears the page and lists and stops the old
        /// timer, and InitializeStatementText needs the statement that CreateStatement stores.
        /// </summary>
        protected override void LoadStatement()
        {
            InitialSettings();
            CreateStatement();
            InitializeStatementText(CurrentPack);
            base.LoadStatement();
        }

        /// <summary>
        /// The logged operation counts as a help metric rather than a correct one; the submit state
        /// is rechecked because the help may complete the last result.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            GetRandomUnusedOperation();
            _metricsHandler.TriggerAction(A149Metrics.MetricAction.HelpOperation);
            CheckSubmitButtonState();
            base.HelpAction(calledByHelper);
        }

        /// <summary>
        /// LastResult is true only when every result was matched, and each unmatched result adds
        /// one RemainingAnswer metric; for example, 5 results with 3 used trigger it twice.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LastResult = _usedResultIndex.Count == _currentStatement.OperationsResults.Count;
            var remainingOps = _currentStatement.OperationsResults.Count - _usedResultIndex.Count;

            for (var i = 0; i < remainingOps; i++)
            {
                _metricsHandler.TriggerAction(A149Metrics.MetricAction.RemainingAnswer);
            }

            base.OnSubmitButtonClick();
        }

        protected override UserAppletMetrics SetMetrics(UserAppletMetrics metric)
        {
            return _metricsHandler.CreateMetricsDictionary(metric);
        }

        #endregion

        private void Start()
        {
            OnInit();
            LoadStatement();
        }

        /// <summary>
        /// The counter is shown only for a positive key-press limit and starts at the full budget;
        /// UpdateKeyPresses then counts down from it.
        /// </summary>
        private void CreateStatement()
        {
            _statementGenerator.GenerateStatement(_calculatorKeysManager, _pageResults, CurrentPack);
            _currentStatement = _statementGenerator.CurrentStatement;

            if (_currentStatement.MaxKeyPresses > 0)
            {
                _pageLogsCounter.gameObject.SetActive(true);
                _pageLogsCounter.text = _currentStatement.MaxKeyPresses.ToString();
            }
            else
            {
                _pageLogsCounter.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Pack 0 passes the number of target results as a text parameter; every pack from 2 upward
        /// shares the last text.
        /// </summary>
        private void InitializeStatementText(int currentPack)
        {
            if (currentPack == 0)
            {
                SetStatementText("C360", new[] { _currentStatement.OperationsResults.Count.ToString() });
            }
            else if (currentPack == 1)
            {
                SetStatementText("S4944");
            }
            else
            {
                SetStatementText("S4945");
            }
        }

        private void InitialSettings()
        {
            // The output manager and the compositions are created only once, on the first
            // statement; later statements reuse the same manager and only re-subscribe.
            if (IsFirstStatement && _calculatorOutput == null)
            {
                ChangeHelpsComposition(HELPS_COMPOSITION);
                ChangeStepComposition(STEPS_COMPOSITION);
                _calculatorOutput = new CalculatorOutputManager();
                _calculatorOutput.SetCalculator(_calculator);
            }

            ResetStatement();
            // For example, once the maximum time is exceeded, each following statement gets 30
            // seconds instead of the activity duration.
            var currentStatementTime = IsMaxTimeExceeded ? SESSION_EXTRA_TIME : _sessionTime;
            _timerCoroutine = StartCoroutine(SessionTimeOutTimer(currentStatementTime));
            InitialSubscriptions();
        }

        /// <summary>
        /// Unsubscribe runs before InitialSubscriptions re-adds the listeners, so handlers do not
        /// stack across statements.
        /// </summary>
        private void ResetStatement()
        {
            _calculator.ACButtonPressed();
            _usedResultIndex.Clear();
            _pageResults.ClearPage();
            Unsubscribe();
            SubmitButton.gameObject.SetActive(false);
            _registeredOperations.Clear();
            _storedOperation = string.Empty;

            if (_timerCoroutine != null)
            {
                StopCoroutine(_timerCoroutine);
            }
        }

        private void InitialSubscriptions()
        {
            _calculatorOutput?.OnSaveOperation.AddListener(CheckOperation);
            _calculator.OnScreenUpdated.AddListener(UpdateKeyPresses);
        }

        private void Unsubscribe()
        {
            // RemoveAllListeners drops every OnSaveOperation listener, not only CheckOperation.
            _calculatorOutput?.OnSaveOperation.RemoveAllListeners();
            _calculator.OnScreenUpdated.RemoveListener(UpdateKeyPresses);
        }

        /// <summary>
        /// The validator returns an index and an operation. A non-null operation is a new match,
        /// and it is logged and counted. A null operation with a real index plays the
        /// repeated-operation animation on that result's page entry, and NOT_FOUND_INDEX gives no
        /// feedback.
        /// </summary>
        private void CheckOperation()
        {
            (int operationIndex, Operation validOperation) =
                _operationValidator.ValidateCalculatorOutput(
                    _currentStatement.IntResults,
                    _usedResultIndex,
                    _registeredOperations,
                    _currentStatement.MaxKeyPresses,
                    _calculatorOutput.Operations
                );

            if (validOperation != null)
            {
                UpdateOperationLog((operationIndex, validOperation));
                CheckSubmitButtonState();
                _metricsHandler.TriggerAction(A149Metrics.MetricAction.CorrectOperation);
            }
            else
            {
                if (operationIndex != A149OperationValidator.NOT_FOUND_INDEX)
                {
                    RepeatedOperationAnimation(_pageResults.InstantiatedEntries[operationIndex].gameObject);
                }
            }
        }

        /// <summary>
        /// The entry text is the target's string, then " = ", then the operation, with * and /
        /// shown as x and ÷. Pressing AC afterwards clears the calculator, so the next attempt
        /// starts a new chain.
        /// </summary>
        private void UpdateOperationLog((int operationIndex, Operation validOperation) validOperation)
        {
            var index = validOperation.operationIndex;
            var operation = validOperation.validOperation;
            var operationResult = _currentStatement.OperationsResults[index].OperationString + " = " +
                                  operation.OperationString;
            operationResult = ReplaceCalculatorOperators(operationResult, false);
            _pageResults.UpdateLogEntry(index, operationResult);
            _registeredOperations.Add(operation);
            _usedResultIndex.Add(index);
            _calculator.ACButtonPressed();
        }

        /// <summary>
        /// Key presses are measured as the character length of the whole chained expression,
        /// without spaces or parentheses. For example, with a limit of 8, a stored prefix of 3*4
        /// and a screen of 12+5 whose first operator is '+', the counted text is 3*4+5, which is 5
        /// characters, so 3 remain.
        /// </summary>
        private void UpdateKeyPresses()
        {
            if (_currentStatement.MaxKeyPresses == A149Statement.INFINITE_PRESSES_ID)
            {
                return;
            }

            if (_calculatorOutput.Operations.Count == 0)
            {
                _storedOperation = string.Empty;
            }

            var screenOperation = _calculator.operationText.text;

            screenOperation = ReplaceCalculatorOperators(screenOperation, true);
            screenOperation = screenOperation.Replace(" ", "");
            string compressedOperation;
            // An '=' on screen means the chain has been saved, so the compressed operations
            // replace the screen text and become the new stored prefix.
            if (screenOperation.Contains("="))
            {
                compressedOperation = _operationValidator
                    .CompressOperations(_calculatorOutput.Operations).OperationString;
                screenOperation = _storedOperation = compressedOperation;
            }
            else
            {
                if (_calculatorOutput.Operations.Count > 0)
                {
                    // The prefix is compressed once per chain and reused until the output manager
                    // empties.
                    if (_storedOperation == string.Empty)
                    {
                        compressedOperation = _operationValidator.CompressOperations(_calculatorOutput.Operations)
                            .OperationString;
                        _storedOperation = compressedOperation;
                    }

                    // Drops the running result shown before the first operator, because that value
                    // is already represented by the stored prefix.
                    screenOperation = screenOperation.Remove(
                        0,
                        screenOperation.IndexOfAny(Calculator.AVAILABLE_OPERATORS)
                    );
                    screenOperation = _storedOperation + screenOperation;
                }
            }

            screenOperation = screenOperation.Replace("(", "");
            screenOperation = screenOperation.Replace(")", "");

            var remainingKeyPresses = _currentStatement.MaxKeyPresses - screenOperation.Length;
            // The counter never shows a negative number; going over the budget plays the
            // animation, which clears the calculator one second later.
            _pageLogsCounter.text = remainingKeyPresses > 0 ? remainingKeyPresses.ToString() : "0";

            if (remainingKeyPresses < 0)
            {
                // The flag stops each further screen update from starting overlapping animations
                // while one is still running.
                if (!_maxPressedAnimationPlaying)
                {
                    StartCoroutine(MaxPressedKeyAnimation());
                }
            }
        }

        /// <summary>
        /// True converts the display symbols x and ÷ into * and /, and false converts them back for
        /// the page log.
        /// </summary>
        private string ReplaceCalculatorOperators(string operation, bool toCalculatorFormat)
        {
            string replacedOperation;

            if (toCalculatorFormat)
            {
                replacedOperation = operation.Replace("x", "*");
                replacedOperation = replacedOperation.Replace("÷", "/");
            }
            else
            {
                replacedOperation = operation.Replace("*", "x");
                replacedOperation = replacedOperation.Replace("/", "÷");
            }

            return replacedOperation;
        }

        /// <summary>
        /// Draws possible operations at random until one passes validation, so at least one of them
        /// must still be valid whenever help is used.
        /// </summary>
        private void GetRandomUnusedOperation()
        {
            Operation operation;
            (int operationIndex, Operation validOperation) validatedOperation;

            do
            {
                operation = _currentStatement.PossibleOperations[
                    Random.Range(0, _currentStatement.PossibleOperations.Count)
                ];

                validatedOperation = _operationValidator.ValidateOperation(
                    operation,
                    _currentStatement.IntResults,
                    _usedResultIndex,
                    _registeredOperations,
                    _currentStatement.MaxKeyPresses
                );
            } while (validatedOperation.validOperation == null);

            UpdateOperationLog(validatedOperation);
        }

        private void RepeatedOperationAnimation(GameObject operationTransform)
        {
            operationTransform.GetComponent<Animator>().SetTrigger(REPEATED_OPERATION_TRIGGER);
        }

        private IEnumerator MaxPressedKeyAnimation()
        {
            _maxPressedAnimationPlaying = true;
            _pageLogsCounterAnimator.SetTrigger(MAX_PRESSES_TRIGGER);
            yield return new WaitForSeconds(1);
            _calculator.ACButtonPressed();
            _maxPressedAnimationPlaying = false;
        }

        /// <summary>
        /// When the timer ends, setting CurrentStep to MaxSteps makes this the statement's final
        /// step; the submit state is rechecked and the tutorial hand points at the button.
        /// </summary>
        private IEnumerator SessionTimeOutTimer(float time)
        {
            yield return new WaitForSeconds(time);
            CurrentStep = MaxSteps;
            CheckSubmitButtonState();
            HandAnimation(SubmitButton.transform);
        }

        private void HandAnimation(Transform target)
        {
            // The target's world position is converted into the hand controller's local space
            // before it is used as the click destination.
            var destinationPosition = _handController.transform.InverseTransformPoint(target.transform.position);
            _handAnimation = _handController.ClickAnimation(destinationPosition);
        }

        private void CheckSubmitButtonState()
        {
            // The button is visible when every result is matched or when the maximum time is
            // exceeded, whichever comes first.
            SubmitButton.gameObject.SetActive(_usedResultIndex.Count == _currentStatement.OperationsResults.Count ||
                                              IsMaxTimeExceeded);
        }
    }
}
