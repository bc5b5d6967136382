/*
 * Runs a quiz-style applet. The learner picks an operation from a set of panels and answers it in
 * a final-question panel. Each pick is checked against a chain of operation categories:
 * Calculator, Write and Mental. Start fixes the hyper-step layout. LoadHyperStep builds or
 * advances the statement for each hyper step, checks the previous pick through CheckStrategy,
 * moves _currentOperationType along NextOperation and clears per-question state. Picking a panel
 * reaches SelectQuestion, opening the manipulative zone reaches InstantiateGadgetOnOpenWidgetZone,
 * and submitting runs ResultCoroutine, which fills _metricsDictionary for SetMetrics. Selection,
 * help counters and widget references are shared by these handlers and reset together in
 * LoadHyperStep and BackToOperationSelection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Widgets.Calculator.Options;
using Contents.Widgets.NumericLine;
using Core;
using Core.Game.Entities.SessionsModule;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Configuration;
using static Core.ManipulativeZone.UIWidgetsComponent;
using Core.UI.Others;
using OperacionsVerticals;
using OperacionsVerticals.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.A102
{
    /// <summary>
    /// Preguntas millonario
    /// </summary>
    public class A102Controller : Core.Contents.Applet
    {
        /// <summary>
        /// One generated statement: the operations placed on the panels, a MissingOperations
        /// category and whether a tutorial may open it.
        /// </summary>
        public struct Statement
        {
            /// <summary>
            /// GenerateStatement consumes these in order, one per visible panel, so there must be
            /// at least as many entries as panels left active.
            /// </summary>
            public A102StatementGenerator.Operation[] Operations;
            /// <summary>
            /// Any value other than None hides panels 2 and 3 in GenerateStatement and makes Start
            /// size the hyper steps by Operations.Length instead of six.
            /// </summary>
            public A102StatementGenerator.OperationType MissingOperations;
            /// <summary>
            /// Honored only on hyper step 0 while _activeTutorial is still set; see LoadHyperStep.
            /// </summary>
            public bool HasTutorial;
        }

        /// <summary>
        /// Indexed directly with CurrentPack when a Write question opens the zone, so it needs an
        /// entry for every pack index that can reach that branch.
        /// </summary>
        [Header("PackInfos"), SerializeField] 
        YearType[] _yearType;
        /// <summary>
        /// In InstantiateGadgetOnOpenWidgetZone only Second, Third and Fourth place a widget; Fifth
        /// and Sixth fall to the default case and place nothing.
        /// </summary>
        enum YearType
        {
            Second,
            Third,
            Fourth,
            Fifth,
            Sixth
        }

        /// <summary>
        /// Keys of _metricsDictionary. Select* entries score how a panel was chosen, Correct*
        /// entries how it was solved, and IncorrectOperation counts questions lost on the last
        /// attempt.
        /// </summary>
        enum MetricType
        {
            SelectCalculatorNoHelp,
            SelectCalculatorHelp,
            SelectWriteNoHelp,
            SelectWriteHelp,
            SelectMentalNoHelp,
            SelectIncorrect,
            CorrectCalcultorFirst,
            CorrectCalcultorSecond,
            CorrectWriteFirst,
            CorrectWriteSecond,
            CorrectMentalFirst,
            CorrectMentalSecond,
            IncorrectOperation,
            PlusValue
        }

        /// <summary>
        /// Animator bool on _lightAnimator: set true by SelectQuestion and false by
        /// BackToOperationSelection and LoadHyperStep.
        /// </summary>
        private const string QUESTION = "Question";
        
        /// <summary>
        /// Float value that ranges from 0 to 1 and defines the chance that a widget will be instantiated
        /// </summary>
        /// <seealso cref="Random.value"/>
        private const float WIDGET_CHANCE = 0.5f;

        #region Activity references

        /// <summary>
        /// Container of the selectable panels; hidden while one question is answered, shown again
        /// to choose another.
        /// </summary>
        [Header("Activity References"), SerializeField]
        GameObject _operationsParent;

        /// <summary>
        /// Panel indexes double as question ids: GenerateStatement passes each index to
        /// SetOperation, and SelectQuestion indexes this array with the id it receives.
        /// </summary>
        [SerializeField]
        MillionaireQuestionPanel[] _operationsArray;

        /// <summary>
        /// Panel where the chosen operation is answered; its BackButton is hidden whenever
        /// returning to the list is not allowed, such as after submitting or while strategy
        /// feedback plays.
        /// </summary>
        [SerializeField]
        FinalQuestionPanel _finalQuestion;

        /// <summary>
        /// Builds the operations for each pack and statement; its Statement result is stored in
        /// _currentOperationStatement.
        /// </summary>
        [SerializeField]
        A102StatementGenerator _statementGenerator;

        /// <summary>
        /// Head of the category chain; ResetStatement walks it to reset every category and
        /// LoadHyperStep follows NextOperation to advance.
        /// </summary>
        [SerializeField]
        MillionaireOperationCategory _firstOperationType;

        /// <summary>
        /// Prefab for the operation label that SetManipulativeZoneText places beside an opened
        /// widget.
        /// </summary>
        [SerializeField]
        private GameObject _widgetTextPrefab;

        [SerializeField]
        private Animator _lightAnimator;

        /// <summary>
        /// Hand pointing at the manipulative-zone button, shown by WidgetButtonHandAfterSelection
        /// one second after a non-Mental selection.
        /// </summary>
        [SerializeField]
        private GameObject _tutorialHand;

        /// <summary>
        /// Hand shown ten seconds after a widget is placed and hidden again when the zone starts
        /// closing.
        /// </summary>
        [SerializeField]
        private GameObject _closeWidgetMenuHand;

        /// <summary>
        /// Drives the first-question tutorial; its TutorialPlaying flag blocks submitting and
        /// statement rebuilding while it runs.
        /// </summary>
        [SerializeField]
        private A102TutorialController _tutorialController;

        [SerializeField]
        private GameObject _verticalOpsManagerPrefab;

        /// <summary>
        /// Prefab that HelpCoroutine instantiates inside the numeric-line widget for a second-step
        /// help.
        /// </summary>
        [SerializeField]
        private GameObject _numericLineHelpObject;
        
        /// <summary>
        /// HelpAction invokes this button's click listeners to open the widget zone for the
        /// learner.
        /// </summary>
        [SerializeField]
        private Button _widgetsButton;


        #endregion

        #region Tutorial fields

        /// <summary>
        /// When set, hyper step 0 of a statement with HasTutorial plays the tutorial; LoadHyperStep
        /// clears it after starting, so it plays once per controller instance.
        /// </summary>
        [Header("Tutorial"),SerializeField]
        private bool _activeTutorial;

        /// <summary>
        /// Start fills this from InitializePack; GenerateStatement later replaces it with each new
        /// statement.
        /// </summary>
        private A102Controller.Statement _currentOperationStatement;

        /// <summary>
        /// Index into _operationsArray of the chosen panel; LoadHyperStep sets it to -1 until the
        /// next SelectQuestion.
        /// </summary>
        private int _selectedOperation;

        /// <summary>
        /// Help presses before a panel is chosen; non-zero moves the selection score to the "with
        /// help" counters.
        /// </summary>
        private int _firstStepHelps;
        /// <summary>
        /// Help presses after a panel is chosen; 0 scores the solution as Correct*First, anything
        /// else as Correct*Second.
        /// </summary>
        private int _secondStepHelps;

        /// <summary>
        /// Set once a numeric line or vertical operation exists for the question, so reopening the
        /// zone creates no second one; the calculator branch leaves it false.
        /// </summary>
        private bool _instantiatedWidget;
        /// <summary>
        /// True between SelectQuestion and going back or the next hyper step; HelpAction uses it to
        /// choose the help stage.
        /// </summary>
        private bool _hasSelected;

        /// <summary>
        /// CheckStrategy sets this before its first yield, so LoadHyperStep can read it right after
        /// starting the coroutine.
        /// </summary>
        private bool _strategyFound;
        /// <summary>
        /// Computed by InstantiateGadgetOnOpenWidgetZone for each opening and read by OnOpenedEM to
        /// decide whether a label is placed and whether it goes to the upper position.
        /// </summary>
        private bool _instantiateText;
        private bool _positionUp;

        #endregion

        /// <summary>
        /// Auxiliary field for storing the help coroutine before asociating it to an action.
        /// </summary>
        private IEnumerator _helpCoroutine;

        /// <summary>
        /// Auxiliary field that stores the IEnumerator of the <see cref="WidgetButtonHandAfterSelection"/> coroutine before assigning to an action.
        /// </summary>
        /// <seealso cref="WidgetButtonHandAfterSelection"/>
        private IEnumerator _helpHandCoroutine;

        #region SUB-ACTIVITY INSTANTIATED ATTRIBUTES

        /// <summary>
        /// Attribute that stores the instantiated widget text instantiated, either <see cref="VerticalOpsManager"/> or <see cref="NumericLine"/>
        /// after selecting an operation.
        /// </summary>
        private WidgetOptionalText _widgetOptionalText;

        /// <summary>
        /// Attribute that stores the type of the current operation on the statement
        /// </summary>
        private MillionaireOperationCategory _currentOperationType;

        /// <summary>
        /// Auxiliary field that hold the coroutine before association.
        /// </summary>
        /// <remarks>This field is needed to validate coroutine null several times.</remarks>
        /// <seealso cref="ActivateWidgetHandCoroutine"/>
        /// <seealso cref="DeactivateWidgetHand"/>
        private IEnumerator _activateHandWidgetZone;

        /// <summary>
        /// Attribute that stores the reference to the instantiated widget
        /// </summary>
        private Transform _instantiatedWidgetTransform;

        /// <summary>
        /// Reference to the <see cref="OperacionsVerticals"/> instance instantiated in the <see cref="_instantiatedWidgetTransform"/>
        /// </summary>
        private VerticalOpsManager _newOpManager;
        /// <summary>
        /// Reference to the <see cref="OperacionsVerticals"/> instance instantiated in the <see cref="_instantiatedWidgetTransform"/>
        /// </summary>
        private OperacionsVeticalsGlobal_Controller _operacionsVeticalsGlobalController;

        /// <summary>
        /// Reference to the numeric line help instance instantiated in the <see cref="_instantiatedWidgetTransform"/>
        /// </summary>
        private NumericLineHelp _numericLineHelp;
        
        /// <summary>
        /// Reference to the <see cref="NumericLine"/> instance instantiated in the <see cref="_instantiatedWidgetTransform"/> 
        /// </summary>
        private NumericLineController _lineController;
        #endregion

        /// <summary>
        /// Counters serialized by SetMetrics. Each starts at zero except PlusValue, which starts at
        /// 12 and is never changed in this class.
        /// </summary>
        private Dictionary<MetricType, int> _metricsDictionary = new Dictionary<MetricType, int>
        {
            { MetricType.SelectCalculatorNoHelp, 0 },
            { MetricType.SelectCalculatorHelp, 0 },
            { MetricType.SelectWriteNoHelp, 0 },
            { MetricType.SelectWriteHelp, 0 },
            { MetricType.SelectMentalNoHelp, 0 },
            { MetricType.SelectIncorrect, 0 },
            { MetricType.CorrectCalcultorFirst, 0 },
            { MetricType.CorrectCalcultorSecond, 0 },
            { MetricType.CorrectMentalFirst, 0 },
            { MetricType.CorrectMentalSecond, 0 },
            { MetricType.CorrectWriteFirst, 0 },
            { MetricType.CorrectWriteSecond, 0 },
            { MetricType.IncorrectOperation, 0 },
            { MetricType.PlusValue, 12 }
        };

        #region Unity callbacks
        /// <summary>
        /// Every subscription here is removed in OnDestroy; MillionaireQuestionPanel.OnClick is a
        /// static event and would otherwise keep calling this controller after it is destroyed.
        /// </summary>
        private void Start()
        {
            MillionaireQuestionPanel.OnClick += SelectQuestion;
            UI.ManipulativeZoneController.Opened += InstantiateGadgetOnOpenWidgetZone;
            UI.ManipulativeZoneController.CloseStarted += DeactivateWidgetHand;

            base.OnInit();

            // The generator decides from the pack whether operations are missing, and that decides
            // which hyper-step layout is chosen below.
            _currentOperationStatement = _statementGenerator.InitializePack(CurrentPack);

            if (_currentOperationStatement.MissingOperations != A102StatementGenerator.OperationType.None)
            {
                // One hyper step per generated operation; the two per-step arrays hold four
                // entries each, matching a four-operation statement.
                ChangeHyperStepsComposition(_currentOperationStatement.Operations.Length, new[] { 3, 3, 2, 2},
                                                                                          new[] { 3, 3, 2, 2});
            }
            else
            {
                // A full statement uses six hyper steps, with six-entry arrays.
                ChangeHyperStepsComposition(6, new[] { 3, 3, 3, 3, 2, 2}, new [] { 3, 3, 3, 3, 2, 2});
            }

            ManipulativeZoneController.Instance.Opened += OnOpenedEM;
            ManipulativeZoneController.Instance.SetResetButtonInteractable(false);

            // First call; on hyper step 0 it either starts the tutorial or builds the statement.
            LoadHyperStep();
        }

        private void OnDestroy()
        {
            MillionaireQuestionPanel.OnClick -= SelectQuestion;
            UI.ManipulativeZoneController.Opened -= InstantiateGadgetOnOpenWidgetZone;
            UI.ManipulativeZoneController.CloseStarted -= DeactivateWidgetHand;
            ManipulativeZoneController.Instance.Opened -= OnOpenedEM;
        }
        #endregion

        /// <summary>
        /// Receives a panel index from MillionaireQuestionPanel.OnClick, swaps the panel list for
        /// the final-question panel and focuses the input.
        /// </summary>
        private void SelectQuestion(int id)
        {
            _selectedOperation = id;
            _operationsParent.SetActive(false);
            SubmitButton.gameObject.SetActive(true);

            _finalQuestion.SetText(_operationsArray[_selectedOperation].Operation);
            // The limit is the character count of the result, so a result of 144 allows three
            // characters.
            _finalQuestion.SetMaxCharacters(_operationsArray[_selectedOperation].Operation.result.ToString().Length);

            InputField.ManualSelect();
            _hasSelected = true;

            // Statement text index 1 applies while answering; going back and the next hyper step
            // restore index 0.
            StatementTextComponent.Translator.SetImmediate(_currentOperationType.StatementID[1]);

            // Mental questions get no timed help text and no hand toward the widget button;
            // InstantiateGadgetOnOpenWidgetZone places no widget for them.
            if (_currentOperationType.OperationType != A102StatementGenerator.OperationType.Mental)
            {
                // Kept in a field so going back, submitting or opening the zone can stop it before
                // its text appears.
                _helpCoroutine = HelperAfterStatementText();
                StartCoroutine(_helpCoroutine);

                _helpHandCoroutine = WidgetButtonHandAfterSelection(1f);
                StartCoroutine(_helpHandCoroutine);
            }

            _lightAnimator.SetBool(QUESTION, true);
        }

        /// <summary>
        /// Undoes SelectQuestion and anything placed in the zone. The help counters are not reset,
        /// so helps taken before going back still count in the metrics.
        /// </summary>
        public void BackToOperationSelection()
        {
            _operationsParent.SetActive(true);
            SubmitButton.gameObject.SetActive(false);

            if (InputField.IsFocused)
            {
                InputField.Deselect();
            }

            _hasSelected = false;
            _finalQuestion.ResetPanel();

            // Stops pending help and hand so neither appears on the selection screen.
            if (_helpCoroutine != null)
            {
                StopCoroutine(_helpCoroutine);
                _helpCoroutine = null;
            }

            if (_helpHandCoroutine != null)
            {
                StopCoroutine(_helpHandCoroutine);
                _helpHandCoroutine = null;
            }

            _tutorialHand.SetActive(false);
            InputField.Text = string.Empty;

            // The handler is removed before the reference is cleared below, so a later
            // instantiation event cannot reach a discarded operation.
            if (_newOpManager != null)
            {
                _newOpManager.OnOperationInstantiated -= SubscribeToInstantiatedVerticalOperation;
            }

            // Clears the zone and resets its configuration to one built from WidgetsInputs(false),
            // as LoadHyperStep also does.
            ManipulativeZoneController.Instance.ClearAllWidgets();
            ManipulativeZoneController.Instance.SetActivityWidgetsConfiguration(
                new ActivityWidgetsConfiguration(new WidgetsInputs(false)));

            if (_widgetOptionalText != null)
            {
                Destroy(_widgetOptionalText.gameObject);
            }

            _widgetOptionalText = null;

            if (_numericLineHelp != null)
            {
                Destroy(_numericLineHelp.gameObject);
            }

            // Clearing these lets the next zone opening create a fresh widget.
            _instantiatedWidget = false;
            _newOpManager = null;
            _lineController = null;
            _operacionsVeticalsGlobalController = null;

            HelpComponent.DisableHelpText();

            StatementTextComponent.Translator.SetImmediate(_currentOperationType.StatementID[0]);

            // The zone button stays locked until WidgetButtonHandAfterSelection unlocks it after a
            // non-Mental selection.
            if (!UI.ManipulativeZoneButton.IsLocked)
                UI.ManipulativeZoneButton.Lock();

            _lightAnimator.SetBool(QUESTION, false);
        }

        /// <summary>
        /// Resets all cells of the statement panel.
        /// </summary>
        /// <param name="lockOptions">If true, all options are visually locked</param>
        /// <remarks>
        /// This method does not reset the color for the operations that aren't active.
        /// </remarks>
        void ResetStatement(bool lockOptions = false)
        {
            // lockOptions is forwarded to every panel's reset.
            for (int i = 0; i < _operationsArray.Length; i++)
            {
                _operationsArray[i].ResetPanel(lockOptions);
            }

            // Resets each category from the head through NextOperation, then points back at the
            // head. The chain must end in null for the loop to stop.
            _currentOperationType = _firstOperationType;

            while (_currentOperationType != null)
            {
                _currentOperationType.ResetType();
                _currentOperationType = _currentOperationType.NextOperation;
            }

            _currentOperationType = _firstOperationType;

            _newOpManager = null;

            // Clearing the final-question panel is deferred to the end of the frame.
            StartCoroutine(FinalOperationDeactive());
        }

        /// <summary>
        /// Override of the base step loader; Start makes the first call. On hyper step 0 it sets up
        /// the statement, on later steps it scores the previous choice and advances the category,
        /// and on every step it clears per-question state.
        /// </summary>
        protected override void LoadHyperStep()
        {
            #region HyperStep Conditions

            base.LoadHyperStep();

            // Tutorial path: panels are reset locked, a statement is generated and the tutorial
            // coroutine drives the first question. Clearing _activeTutorial stops it from starting
            // again.
            if (_currentOperationStatement.HasTutorial && CurrentHyperStep == 0 && _activeTutorial)
            {
                ResetStatement(true);
                GenerateStatement();

                StartCoroutine(FinalOperationDeactive());

                StartCoroutine(_tutorialController.TutorialCoroutine(HelpComponent, _currentOperationType));
                _activeTutorial = false;
            }
            else if (CurrentHyperStep == 0)
            {
                // Regular start: packs above 1 ignore the tutorial flag, and nothing is rebuilt
                // while the tutorial is still playing.
                if (!_activeTutorial || CurrentPack > 1)
                {
                    if (!_tutorialController.TutorialPlaying)
                    {
                        ResetStatement();
                        GenerateStatement();

                        // Starts the first category, re-enables all option buttons through the
                        // tutorial controller and hides that controller.
                        _currentOperationType.StartOperation();
                        _tutorialController.EnableAllOperationButtons();
                        _tutorialController.gameObject.SetActive(false);
                    }
                }
            }

            if (!IsPaused)
            {
                // Integer values of the expected category and of the chosen panel's type, compared
                // by CheckStrategy.
                int currentType = (int) _currentOperationType.OperationType;
                int selectedOperationType = (int) _operationsArray[_selectedOperation].Operation.type;

                if (CurrentHyperStep != 0)
                {
                    // StartCoroutine runs CheckStrategy up to its first yield at once, so
                    // _strategyFound is set (and a matching pick has already started the next
                    // category) before the lines below run.
                    StartCoroutine(CheckStrategy(currentType, selectedOperationType));
                }


                // Without strategy feedback, the final-question panel and the help are cleared
                // now; with feedback, CheckStrategy clears them after its message.
                if (!_strategyFound && !_tutorialController.TutorialPlaying)
                {
                    StartCoroutine(FinalOperationDeactive());

                    HelpComponent.DisableHelpText();
                }

                if (CurrentHyperStep != 0)
                {
                    // The answered category is marked resolved and its sprite goes on the chosen
                    // panel. The pointer then moves to the next category, skipping inactive game
                    // objects; null means the chain is finished.
                    _currentOperationType.MarkResolved();

                    _operationsArray[_selectedOperation].SetTypeImage(_currentOperationType.Sprite);

                    do
                    {
                        _currentOperationType = _currentOperationType.NextOperation;
                    } while (_currentOperationType != null && !_currentOperationType.gameObject.activeSelf);
                }

                if (!_tutorialController.TutorialPlaying)
                {
                    // Shows the new category's first statement text unless the tutorial controls
                    // the text.
                    SetStatementText(_currentOperationType.StatementID[0]);
                }
            }

            #endregion

            // Per-question state is reset on every hyper step, the first included.
            _selectedOperation = -1;
            _hasSelected = false;

            _firstStepHelps = 0;
            _secondStepHelps = 0;

            _tutorialHand.SetActive(false);

            // The back button stays hidden during strategy feedback; CheckStrategy shows it again
            // when the feedback ends.
            if (!_strategyFound)
            {
                _finalQuestion.BackButton.gameObject.SetActive(true);
            }

            if (_newOpManager != null)
            {
                _newOpManager.OnOperationInstantiated -= SubscribeToInstantiatedVerticalOperation;
            }

            // A calculator still toggled on is clicked once more to switch it off before the
            // widgets are cleared.
            var commonOptions = ManipulativeZoneController.Instance.GetCommonOptions();

            if (commonOptions != null)
            {
                var calculatorOption = commonOptions.Find(x => x is CalculatorOpenOption) as CalculatorOpenOption;
                
                if (calculatorOption !=null && calculatorOption.IsToggleOn)
                {
                    calculatorOption.OnClick();
                }
            }

            // Same clearing as BackToOperationSelection, so each hyper step starts with an empty
            // zone and no label or numeric-line help.
            ManipulativeZoneController.Instance.ClearAllWidgets();
            ManipulativeZoneController.Instance.SetActivityWidgetsConfiguration(
                new ActivityWidgetsConfiguration(new WidgetsInputs(false)));

            if (_widgetOptionalText != null)
            {
                Destroy(_widgetOptionalText.gameObject);
            }

            _widgetOptionalText = null;

            if (_numericLineHelp != null)
            {
                Destroy(_numericLineHelp.gameObject);
            }

            _instantiatedWidget = false;
            _newOpManager = null;
            _lineController = null;
            _operacionsVeticalsGlobalController = null;

            if (InputField.IsFocused)
            {
                InputField.Deselect();
            }

            if (!UI.ManipulativeZoneButton.IsLocked) 
                UI.ManipulativeZoneButton.Lock();

            _lightAnimator.SetBool(QUESTION, false);
        }

        /// <summary>
        /// Ignored while the tutorial plays. The input is evaluated once and the back button hidden
        /// so the question cannot be abandoned; scoring and the base submit happen in
        /// ResultCoroutine.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            if (_tutorialController.TutorialPlaying) return;

            if(_helpCoroutine!=null) StopCoroutine(_helpCoroutine);

            if (InputField.IsFocused)
                InputField.Deselect();

            LastResult = IsInputOk();
            _finalQuestion.BackButton.gameObject.SetActive(false);

            StartCoroutine(ResultCoroutine());
        }

        /// <summary>
        /// Two help stages. Before a panel is chosen, the first press shows a hint, and any later
        /// press (or the first one for Mental) picks a panel through MarkCorrectOption. After
        /// choosing, presses open the widget zone and the first also starts HelpCoroutine.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            if (!_hasSelected)
            {
                if (_firstStepHelps < 1)
                {
                    if (_currentOperationType.OperationType != A102StatementGenerator.OperationType.Mental)
                    {
                        HelpComponent.ShowHelpText(_currentOperationType.HelpTextID[0], null, UIBaffle.BaffleType.horizontal);
                        _firstStepHelps++;
                    }
                    else
                    {
                        // Choosing the panel for the learner also hides the back button, so that
                        // choice cannot be undone.
                        MarkCorrectOption(_currentOperationType.OperationType);
                        _finalQuestion.BackButton.gameObject.SetActive(false);
                        _firstStepHelps++;
                    }
                }
                else
                {
                    MarkCorrectOption(_currentOperationType.OperationType);
                    _finalQuestion.BackButton.gameObject.SetActive(false);
                    _firstStepHelps++;
                }
            }
            else
            {
                // Mental questions have no widget, so the widget button is not pressed for them.
                if(_currentOperationType.OperationType != A102StatementGenerator.OperationType.Mental)
                _widgetsButton.onClick.Invoke();

                if (_secondStepHelps < 1  && _currentOperationType.OperationType != A102StatementGenerator.OperationType.Mental)
                {
                    StartCoroutine(HelpCoroutine());
                }

                // Counted even when nothing is shown, so any help after selection moves the
                // solution score to the Correct*Second counters.
                _secondStepHelps++;
            }

            base.HelpAction(calledByHelper);
        }

        protected override UserAppletMetrics SetMetrics(UserAppletMetrics metric)
        {
            // Appends each counter followed by a dash, after any text already in metric.metric;
            // the position of each value follows the dictionary's enumeration order.
            foreach (var metricID in _metricsDictionary)
            {
                metric.metric += $"{metricID.Value}-";
            }

            // Drops the trailing dash; with fourteen counters the string always ends in one here.
            metric.metric = metric.metric.Remove(metric.metric.Length - 1);

            return metric;
        }

        /// <summary>
        /// Second-step help, one second after the request: enables B10 on a vertical operation, or
        /// adds the numeric-line help when a numeric line is open.
        /// </summary>
        private IEnumerator HelpCoroutine()
        {
            yield return new WaitForSeconds(1f);

            // SwitchB10 is called here only when IsB10Enabled is false, while
            // SubscribeToInstantiatedVerticalOperation calls it only when it is true.
            if (_operacionsVeticalsGlobalController!=null && !_newOpManager.IsB10Enabled)
            {
                _operacionsVeticalsGlobalController.SwitchB10();
            }

            if (_lineController != null)
            {
                // The help object goes under the numeric-line widget and gets both operands, a
                // third argument of 0, and whether the sign is Sum.
                _numericLineHelp = _numericLineHelpObject.InstantiateAndGet<NumericLineHelp>(_instantiatedWidgetTransform);

                var selectedOperation = _operationsArray[_selectedOperation];
                var isPlusOperator = selectedOperation.Operation.operationSign == A102StatementGenerator.OperationSign.Sum;
                _numericLineHelp.SetHelpVariables(selectedOperation.Operation.operandA, selectedOperation.Operation.operandB, 0, isPlusOperator);
            }

        }


        /// <summary>
        /// Perform the final operation, validating and applying metrics, followed by the animation for the final output.
        /// </summary>
        /// <remarks>
        /// It assigns the result of the operation to the input field, validates it if in the last step,
        /// applies score and locks the UI while the final operation result coroutine executes.
        /// </remarks>
        /// <seealso cref="FinalQuestionPanel.CorrectAnswer"/>
        /// <seealso cref="FinalQuestionPanel.IncorrectAnswer"/>
        private IEnumerator ResultCoroutine()
        {
            // Input is blocked during the 0.8-second answer animation.
            UI.Lock();

            if (LastResult)
            {
                
                StartCoroutine(_finalQuestion.CorrectAnswer());
                _operationsArray[_selectedOperation].CorrectAnswer();

                // The selection score compares the category expected now with the chosen panel's
                // type. A match counts as with or without help according to _firstStepHelps; a
                // mismatch counts as SelectIncorrect. The solution score then uses
                // _secondStepHelps.
                switch (_currentOperationType.OperationType)
                {
                    case (A102StatementGenerator.OperationType.Calculator):
                        
                        if(_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                        {
                            if(_firstStepHelps != 0)
                            {
                                _metricsDictionary[MetricType.SelectCalculatorHelp]++;
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectCalculatorNoHelp]++;
                            }
                        }
                        else
                        {
                            _metricsDictionary[MetricType.SelectIncorrect]++;
                        }

                        if(_secondStepHelps != 0)
                        {
                            _metricsDictionary[MetricType.CorrectCalcultorSecond]++;
                        }
                        else
                        {
                            _metricsDictionary[MetricType.CorrectCalcultorFirst]++;
                        }
                        break;

                    case (A102StatementGenerator.OperationType.Write):
                        if (_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                        {
                            if (_firstStepHelps != 0)
                            {
                                _metricsDictionary[MetricType.SelectWriteHelp]++;
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectWriteNoHelp]++;
                            }
                        }
                        else
                        {
                            _metricsDictionary[MetricType.SelectIncorrect]++;
                        }

                        if (_secondStepHelps != 0)
                        {
                            _metricsDictionary[MetricType.CorrectWriteSecond]++;
                        }
                        else
                        {
                            _metricsDictionary[MetricType.CorrectWriteFirst]++;
                        }
                        break;

                    case (A102StatementGenerator.OperationType.Mental):

                        // For Mental, a matching pick reached with first-step help counts as
                        // SelectIncorrect; that help is MarkCorrectOption choosing the panel.
                        if (_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                        {
                            if (_firstStepHelps != 0)
                            {
                                _metricsDictionary[MetricType.SelectIncorrect]++;
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectMentalNoHelp]++;
                            }
                        }
                        else
                        {
                            _metricsDictionary[MetricType.SelectIncorrect]++;
                        }

                        if (_secondStepHelps != 0)
                        {
                            _metricsDictionary[MetricType.CorrectMentalSecond]++;
                        }
                        else
                        {
                            _metricsDictionary[MetricType.CorrectMentalFirst]++;
                        }
                        break;
                }
            }
            else
            {
                StartCoroutine(_finalQuestion.IncorrectAnswer());

                // A wrong answer is final only on the last attempt. The panel is marked incorrect,
                // the correct result is written into the input and only the selection is scored,
                // with no Correct* counter.
                if (CurrentStep == MaxSteps)
                {
                    _operationsArray[_selectedOperation].IncorrectAnswer();
                    InputField.Text = _operationsArray[_selectedOperation].Operation.result.ToString();
                    _metricsDictionary[MetricType.IncorrectOperation]++;

                    switch (_currentOperationType.OperationType)
                    {
                        case (A102StatementGenerator.OperationType.Calculator):

                            if (_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                            {
                                if (_firstStepHelps != 0)
                                {
                                    _metricsDictionary[MetricType.SelectCalculatorHelp]++;
                                }
                                else
                                {
                                    _metricsDictionary[MetricType.SelectCalculatorNoHelp]++;
                                }
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectIncorrect]++;
                            }

                            break;

                        case (A102StatementGenerator.OperationType.Write):
                            if (_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                            {
                                if (_firstStepHelps != 0)
                                {
                                    _metricsDictionary[MetricType.SelectWriteHelp]++;
                                }
                                else
                                {
                                    _metricsDictionary[MetricType.SelectWriteNoHelp]++;
                                }
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectIncorrect]++;
                            }

                            break;

                        case (A102StatementGenerator.OperationType.Mental):

                            if (_currentOperationType.OperationType == _operationsArray[_selectedOperation].Operation.type)
                            {
                                if(_firstStepHelps != 0)
                                {
                                    _metricsDictionary[MetricType.SelectIncorrect]++;
                                }
                                else
                                {
                                    _metricsDictionary[MetricType.SelectMentalNoHelp]++;
                                }
                            }
                            else
                            {
                                _metricsDictionary[MetricType.SelectIncorrect]++;
                            }                         

                            break;
                    }

                }
            }

            yield return new WaitForSeconds(0.8f);
            UI.UnLock();

            // With attempts left, a wrong input is emptied for another try; on the last attempt
            // the shown result stays.
            if (!LastResult && CurrentStep != MaxSteps)
                InputField.Text = string.Empty;

            // The base submit runs only after the animation and the unlock.
            base.OnSubmitButtonClick();

            yield return null;
        }
        /// <summary>
        /// Activates the operation buttons and deactivates the final operation panel and the next operation button
        /// </summary>
        /// <seealso cref="OnSubmitButtonClick"/>
        /// <seealso cref="ResultCoroutine"/>
        private IEnumerator FinalOperationDeactive()
        {
            // Waiting for the end of the frame runs the reset after other changes made in the same
            // frame; DeactiveFinalOperation does the same work immediately.
            yield return new WaitForEndOfFrame();

            _finalQuestion.ResetPanel();
            _operationsParent.SetActive(true);
            SubmitButton.gameObject.SetActive(false);
            InputField.Text = string.Empty;
        }

        private void DeactiveFinalOperation()
        {
            _finalQuestion.ResetPanel();
            _operationsParent.SetActive(true);
            SubmitButton.gameObject.SetActive(false);

            InputField.Text = string.Empty;
        }

        /// <summary>
        /// Checks if input field matches results in the current question
        /// </summary>
        /// <returns>True if the input field matches with the result of the current operation</returns>
        private bool IsInputOk()
        {
            if (InputField.IsFocused)
                InputField.Deselect();

            // The comparison is an exact string match against result.ToString(): for a result of
            // 45, "45" passes while "045" or "45 " fail.
            var operation = _operationsArray[_selectedOperation].Operation;

            return operation.result.ToString() == InputField.Text;
        }

        /// <summary>
        /// Generates random operations to show in the statement and sets up the required mental and substituted operations
        /// Sets only needed operations, sets the other in active false. 
        /// </summary>
        private void GenerateStatement()
        {
            #region Preparing panel cells

            // The chain head is passed so the generator can shape the statement to the categories.
            _currentOperationStatement = _statementGenerator.GenerateStatement(_firstOperationType);

            int statementIterator = 0;

            for (int i = 0; i < _operationsArray.Length; i++)
            {

                // With missing operations, panels 2 and 3 and their parents are hidden. The others
                // take operations in order, so with six panels, panels 0, 1, 4 and 5 receive
                // Operations[0] to Operations[3].
                if (i == 2 || i == 3)
                {
                    if (_currentOperationStatement.MissingOperations != A102StatementGenerator.OperationType.None)
                    {
                        _operationsArray[i].gameObject.SetActive(false);
                        _operationsArray[i].transform.parent.gameObject.SetActive(false);
                        continue;
                    }
                }

                // The panel index i becomes the id that MillionaireQuestionPanel.OnClick later
                // passes to SelectQuestion.
                _operationsArray[i].SetOperation(_currentOperationStatement.Operations[statementIterator], i);
                _operationsArray[i].transform.parent.gameObject.SetActive(true);
                _operationsArray[i].gameObject.SetActive(true);
                statementIterator++;
            }

            #endregion
        }

        /// <summary>
        /// Picks a panel for the learner: the last unsolved panel whose type matches the category,
        /// otherwise the first panel whose Operation.solved is false. At least one such panel must
        /// exist.
        /// </summary>
        private void MarkCorrectOption(A102StatementGenerator.OperationType operationType)
        {
            #region Panel correct operations

            var resolved = false;
            MillionaireQuestionPanel correctOperation = null;

            for (int i = 0; i < _operationsArray.Length; i++)
            {
                // The loop has no break, so among several matching panels the last one wins.
                if (_operationsArray[i].Operation.type == operationType && !_operationsArray[i].OperationSolved)
                {
                    correctOperation = _operationsArray[i];
                    resolved = true;
                }
            }

            if (!resolved)
            {
                correctOperation = Array.Find(_operationsArray, x => !x.Operation.solved);
            }

            correctOperation.SelectOperation();

            #endregion

        }

        /// <summary>
        /// Shows the second help text one second after the statement audio has loaded and played.
        /// Clearing the field marks the coroutine as finished for the code that stops it.
        /// </summary>
        private IEnumerator HelperAfterStatementText()
        {
            yield return new WaitUntil(() => StatementTextComponent.SoundTranslator.AreClipsLoaded);
            yield return new WaitForSeconds(StatementTextComponent.SoundTranslator.ClipsDuration + 1f);

            HelpComponent.ShowHelpText(_currentOperationType.HelpTextID[1], null, UIBaffle.BaffleType.horizontal);
            _helpCoroutine = null;
        }

        /// <summary>
        /// After the delay, shows the hand and unlocks the zone button, then clears its field the
        /// same way.
        /// </summary>
        private IEnumerator WidgetButtonHandAfterSelection(float timeToWait)
        {
            yield return new WaitForSeconds(timeToWait);

            _tutorialHand.SetActive(true);
            UI.ManipulativeZoneButton.Unlock();
            _helpHandCoroutine = null;
        }

        /// <summary>
        /// Handler for OnOperationInstantiated, run once the vertical operation exists. It adjusts
        /// its inputs and keyboard buttons and turns B10 off if it started enabled, leaving B10 for
        /// HelpCoroutine.
        /// </summary>
        private void SubscribeToInstantiatedVerticalOperation(VerticalOpsManager verticalOpsManager)
        {
            _operacionsVeticalsGlobalController.UnsubscribeToDeselectionZoneClick();
            _newOpManager.VerticalOperation.AdjustableInputsB10EnableAfterCloseWidget(AdjustableInputGridController.State.Enable);
            _newOpManager.VerticalOperation.Keyboard.LockUnlockOperationButton(false, _newOpManager.VerticalOperation.Keyboard.B10_btn);
            _newOpManager.VerticalOperation.Keyboard.LockUnlockOperationButton(false, _newOpManager.VerticalOperation.Keyboard.CommaBtn);

            if (_newOpManager.IsB10Enabled)
            {
                _operacionsVeticalsGlobalController.SwitchB10();
            }
        }

        /// <summary>
        /// Instantiates an instance of the respective widget or operation for the current operation type into the Manipulative Zone
        /// </summary>
        /// <seealso cref="IWidget"/>
        private void InstantiateGadgetOnOpenWidgetZone()
        {
            // Pending help text and hand are stopped so they do not appear once the zone is
            // already open.
            if (_helpCoroutine != null)
            {
                StopCoroutine(_helpCoroutine);
                _helpCoroutine = null;
            }

            if (_helpHandCoroutine != null)
            {
                StopCoroutine(_helpHandCoroutine);
                _helpHandCoroutine = null;
            }

            // Prevents the infinite creation of <see cref="VerticalOpsManager"/> instances
            if (_instantiatedWidget) return;

            // Reset on each opening; the branches below set them when a label should accompany the
            // widget and when it goes to the upper position.
            _instantiateText = false;
            _positionUp = false;

            switch (_currentOperationType.OperationType)
            {
                // Only the calculator is allowed. Its toggle is clicked only when off, because
                // another click would switch it off, and this matters since the branch leaves
                // _instantiatedWidget false and reruns on every opening.
                case A102StatementGenerator.OperationType.Calculator:

                    // Configure widgets available
                    var widgetConfig = new ActivityWidgetsConfiguration(new WidgetsInputs(false));
                    widgetConfig.AllowedWidgets[ManipulativeZoneController.WidgetTypes.Calculator] = true;
                    ManipulativeZoneController.Instance.SetActivityWidgetsConfiguration(widgetConfig);

                    // Turn on calculator
                    var commonOptions = ManipulativeZoneController.Instance.GetCommonOptions();

                    if (commonOptions != null)
                    {
                        var calculatorOption =  commonOptions.Find(x => x is CalculatorOpenOption) as CalculatorOpenOption;
                
                        if (calculatorOption !=null && !calculatorOption.IsToggleOn)
                        {
                            calculatorOption.OnClick();
                        }
                    }

                    _instantiatedWidgetTransform = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.Calculator).RootGameObject.transform;
                    _instantiateText = true;

                    break;
                case A102StatementGenerator.OperationType.Write:
                    // Mental categories have no case here and get no widget.
                    var yearType = _yearType[CurrentPack];
                    switch (yearType)
                    {
                        case YearType.Second:
                        case YearType.Third:
                            // Random.value lies in [0, 1], so about half the openings get a
                            // numeric line and the rest a vertical addition or subtraction.
                            if (Random.value < WIDGET_CHANCE)
                            {
                                ManipulativeZoneController.Instance.SelectWidget(ManipulativeZoneController.WidgetTypes.NumericLine);

                                _instantiatedWidgetTransform = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.NumericLine).RootGameObject.transform;
                                _lineController = _instantiatedWidgetTransform.GetComponent<NumericLineController>();
                                // A static setting, shared by every numeric line.
                                NumericLineController.NumberNodesActiveDecimals = false;
                                _instantiateText = true;
                                _positionUp = true;
                                // The first node is created a frame later in CreateFirstNode.
                                StartCoroutine(CreateFirstNode(_lineController));

                                _instantiatedWidget = true;

                            }
                            else
                            {
                                InstantiateVerticalOps();   
                            }
                        break;
                        
                        case YearType.Fourth:
                            // Fourth year: Mult and Pow use the rectangular multiplication tool,
                            // Div the division tool, each started by calling its OnEndDrag with
                            // null. Sum and Rest get InstantiateVerticalOps. If GetCurrentTools
                            // returns null, nothing is marked instantiated and the next opening
                            // tries again.
                            if (_operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Mult ||
                                _operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Pow)
                            {
                                ManipulativeZoneController.Instance.SelectWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations);

                                var toolSet = ManipulativeZoneController.Instance.GetCurrentTools();

                                if (toolSet != null)
                                {
                                    var manager = toolSet.Find(x => x is RectangularMultiplicationTool) as RectangularMultiplicationTool;
                                    manager.OnEndDrag(null);

                                    _instantiatedWidgetTransform = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations).RootGameObject.transform;
                                    _instantiatedWidget = true;
                                    _instantiateText = true;
                                    _positionUp = true;
                                }
                            }
                            else if(_operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Div)
                            {
                                ManipulativeZoneController.Instance.SelectWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations);

                                var toolSet = ManipulativeZoneController.Instance.GetCurrentTools();

                                if (toolSet != null)
                                {
                                    var manager = toolSet.Find(x => x is DivisionTool) as DivisionTool;
                                    manager.OnEndDrag(null);

                                    var verticalOpsManager = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations) as OperacionsVeticalsGlobal_Controller;
                                    _instantiatedWidgetTransform = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations).RootGameObject.transform;
                                    _instantiatedWidget = true;
                                    _instantiateText = true;
                                    _positionUp = true;
                                }
                            }
                            else if(_operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Sum ||
                                     _operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Rest)
                            {
                                InstantiateVerticalOps();
                            }

                        break;

                        default:
                            break;
                    }
                    
                    break;
            }

            // The reminder hand appears after ten seconds unless DeactivateWidgetHand stops it
            // when the zone starts closing.
            _activateHandWidgetZone = ActivateWidgetHandCoroutine();
            StartCoroutine(_activateHandWidgetZone);
        }

        /// <summary>
        /// Handler for ManipulativeZoneController.Instance.Opened; uses the flags left by
        /// InstantiateGadgetOnOpenWidgetZone.
        /// </summary>
        private void OnOpenedEM()
        {
            SetManipulativeZoneText(_instantiateText, _positionUp);
        }

        private void SetManipulativeZoneText(bool instantiateText, bool positionUp)
        {
            // One label per question: it needs a widget transform, a request for text and no
            // existing label.
            if (_instantiatedWidgetTransform && instantiateText && _widgetOptionalText == null)
            {
                // Parented beside the widget and, when positionUp is set, moved to local position
                // (500, 870, 0).
                _widgetOptionalText = Instantiate(_widgetTextPrefab, _instantiatedWidgetTransform.parent).
                    GetComponent<WidgetOptionalText>();

                if (positionUp)
                {
                    _widgetOptionalText.transform.localPosition = new Vector3(500, 870, 0);
                }

                _widgetOptionalText.gameObject.SetActive(true);

                if (_operationsArray[_selectedOperation].Operation.operationMath != A102StatementGenerator.OperationMath.Sqrt)
                {
                    // Drops the last two characters of the panel text, so a 9-character text
                    // becomes 7 characters; Sqrt operations use SetSquareRoot instead.
                    _widgetOptionalText.Text = _operationsArray[_selectedOperation].Text.text.Remove(_operationsArray[_selectedOperation].Text.text.Length - 2);
                }
                else
                {
                    _widgetOptionalText.SetSquareRoot(_operationsArray[_selectedOperation].Operation);
                }
            }
        }

        /// <summary>
        /// Opens a vertical operation with the selected operands; any sign other than Sum becomes
        /// Substraction. The menu is hidden, the operation is not draggable, and it sits at local
        /// position (200, 150, 0).
        /// </summary>
        private void InstantiateVerticalOps()
        {
            ManipulativeZoneController.Instance.SelectWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations);

            var newWidget = ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes
                .VerticalOperations);

            _instantiatedWidgetTransform = newWidget.RootGameObject.transform;
            var uiGlobalReferences = _instantiatedWidgetTransform.GetComponent<UIVerticalOperationsReferences>();

            _operacionsVeticalsGlobalController = uiGlobalReferences.VerticalOps;
            uiGlobalReferences.VerticalOpsMenu.SetActive(false);
            var parameters = new VerticalOpsManager.InitializeParameters();

            parameters._operands = new[]
                {_operationsArray[_selectedOperation].Operation.operandA, _operationsArray[_selectedOperation].Operation.operandB};

            parameters._opType = _operationsArray[_selectedOperation].Operation.operationSign == A102StatementGenerator.OperationSign.Sum? 
                VerticalOpsManager.OperationType.Addition: VerticalOpsManager.OperationType.Substraction;

            parameters._createBlock3 = true;
            parameters._showSquaredKeyboard = true;
            parameters._showWhitePanel = false;
            parameters._isDraggable = false;

            _newOpManager = _operacionsVeticalsGlobalController.NewOperation(_instantiatedWidgetTransform, parameters);

            _newOpManager.transform.localPosition = new Vector3(200, 150, 0);
            // BackToOperationSelection and LoadHyperStep remove this subscription before dropping
            // _newOpManager.
            _newOpManager.OnOperationInstantiated += SubscribeToInstantiatedVerticalOperation;

            _instantiatedWidget = true;
        }

        private IEnumerator ActivateWidgetHandCoroutine()
        {
            yield return new WaitForSeconds(10);

            _closeWidgetMenuHand.SetActive(true);
        }

        /// <summary>
        /// Runs when the zone starts closing; the field is not cleared, so a later call stops the
        /// same finished coroutine again.
        /// </summary>
        private void DeactivateWidgetHand()
        {
            if (_activateHandWidgetZone != null)
            {
                StopCoroutine(_activateHandWidgetZone);
            }
            _closeWidgetMenuHand.SetActive(false);
        }

        public void LockOptions(bool isLocked)
        {
            // Solved panels keep their interactable state; only unsolved ones follow isLocked.
            for (int i = 0; i < _operationsArray.Length; i++)
            {
                if(!_operationsArray[i].OperationSolved)
                _operationsArray[i].Button.interactable = !isLocked;
            }
        }

        /// <summary>
        /// Compares the expected category with the chosen panel's type as integers: 0 calculator, 1
        /// write, 2 mental. A match, or a correct answer from an adjacent category, moves on to the
        /// next category. A correct answer two categories away, or any wrong answer from another
        /// category, plays a strategy message and restarts a category instead.
        /// </summary>
        private IEnumerator CheckStrategy(int operationType, int selectedOperationType)
        {
            _strategyFound = false;

            if (operationType == selectedOperationType)
            {
                // Runs before LoadHyperStep advances the pointer, so NextOperation is the category
                // after the one just answered.
                _currentOperationType.NextOperation?.StartOperation();

                if (CurrentHyperStep != 0)
                {
                    StatementTextComponent.Translator.SetImmediate(_currentOperationType.NextOperation.StatementID[0]);
                }

                yield break;
            }

            if (LastResult)
            {

                int maxOperationType = Mathf.Max(operationType, selectedOperationType);
                int minOperationType = Mathf.Min(operationType, selectedOperationType);

                // With calculator (0) expected and mental (2) chosen, the difference is 2 and the
                // message plays; write (1) against either neighbor gives 1 and is accepted.
                if (maxOperationType - minOperationType > 1)
                {
                    SubmitButton.Lock();

                    _strategyFound = true;

                    LockOptions(true);

                    Keyboard.Lock();
                    var message = ShowStrategyMessage(operationType, selectedOperationType);
                    HelpComponent.ShowHelpText("C234", message, UIBaffle.BaffleType.vertical);

                    // The message stays for its audio length plus five seconds while submit,
                    // keyboard and options are locked.
                    yield return new WaitForSeconds(HelpComponent.Baffle.TargetSoundTranslator.ClipsDuration + 5f);

                    DeactiveFinalOperation();

                    // LoadHyperStep has already advanced _currentOperationType by now, so this
                    // starts the category after the answered one.
                    _currentOperationType.StartOperation();

                    if (CurrentHyperStep != 0)
                    {
                        StatementTextComponent.Translator.SetImmediate(_currentOperationType.StatementID[0]);
                    }

                    StartCoroutine(FinalOperationDeactive());

                    yield return new WaitForSeconds(.5f);

                    SubmitButton.Unlock();

                    Keyboard.Unlock();

                    _finalQuestion.BackButton.gameObject.SetActive(true);

                    LockOptions(false);
                }
                else
                {
                    _currentOperationType.NextOperation?.StartOperation();

                    if (CurrentHyperStep != 0)
                    {
                        StatementTextComponent.Translator.SetImmediate(_currentOperationType.NextOperation.StatementID[0]);
                    }

                    yield break;
                }
            }
            else
            {
                // A wrong answer from another category gets the same feedback sequence as the
                // distant-category case.
                SubmitButton.Lock();

                Keyboard.Lock();

                _strategyFound = true;

                LockOptions(true);
                var message = ShowStrategyMessage(operationType, selectedOperationType);
                HelpComponent.ShowHelpText("C234", message, UIBaffle.BaffleType.vertical);

                yield return new WaitForSeconds(HelpComponent.Baffle.TargetSoundTranslator.ClipsDuration + 5f);

                DeactiveFinalOperation();

                _currentOperationType.StartOperation();

                if (CurrentHyperStep != 0)
                {
                    StatementTextComponent.Translator.SetImmediate(_currentOperationType.StatementID[0]);
                }

                StartCoroutine(FinalOperationDeactive());

                yield return new WaitForSeconds(.5f);

                SubmitButton.Unlock();

                Keyboard.Unlock();

                _finalQuestion.BackButton.gameObject.SetActive(true);

                LockOptions(false);
            }

        }

        /// <summary>
        /// Builds two tokens for the strategy help: the first depends on whether the chosen type is
        /// below or above the expected one, the second on the expected category. For expected 1 and
        /// chosen 2 the result is "#S3734#" and "#S3735#".
        /// </summary>
        private string[] ShowStrategyMessage(int operationType, int selectedOperationType)
        {
            string[] message = { "", "" };

            if(selectedOperationType < operationType)
            {
                message[0] = "#S3733#";
            }
            else if(selectedOperationType > operationType)
            {
                message[0] = "#S3734#";
            }

            switch (operationType)
            {
                case 0: // calculator
                    message[1] = "#S3740#";
                    break;

                case 1: // write
                    message[1] = "#S3735#";
                    break;

                case 2: // mental
                    message[1] = "#S3736#";
                    break;
            }
            return message;
        }

        private IEnumerator CreateFirstNode(NumericLineController lineController)
        {
            // Waits until the end of the frame so the new numeric line exists before a node is
            // placed on it.
            yield return new WaitForEndOfFrame();

            // A Rest operation starts at FunctionalExtremes[1], any other sign at
            // FunctionalExtremes[0].
            var pos = lineController.FunctionalExtremes[_operationsArray[_selectedOperation].Operation.operationSign == 
                                                         A102StatementGenerator.OperationSign.Rest? 1:0].position;
            
            var firstNode = lineController.CreateFirstNodeManually(_operationsArray[_selectedOperation].Operation.operandA.ToString(), 
                                                                    pos, true, false);

            if (firstNode != null)
            {
                // Without the delete button the starting node cannot be removed. Its direction
                // follows the sign, and its operand field shows operandA through NumberToString
                // and is locked.
                Destroy(firstNode._controller.DeleteNodeButton.gameObject);
                firstNode._controller.ChangeTutorialDirection(_operationsArray[_selectedOperation].Operation.operationSign == 
                                                          A102StatementGenerator.OperationSign.Rest ? NumericLineController.Operator.Rest :
                                                              NumericLineController.Operator.Plus);
                firstNode._controller.InputOperandField.AttachedText.text = 
                    UtilFunctions.NumberToString(_operationsArray[_selectedOperation].Operation.operandA);
                firstNode._controller.InputOperandField.IsLocked = true;
            }
        }
    }

}
