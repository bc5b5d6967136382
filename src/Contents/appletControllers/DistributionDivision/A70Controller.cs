/*
 * Runs one distribution-division applet as a state machine over ActivityStates, each state owned
 * by an A70StateHandler. Start builds the helpers, initializes the composer, hand and caret
 * controllers and the handlers, and then LoadStatement resets every sub-controller and enters
 * Composing. Handlers move the activity on with ChangeState, while OperationState tracks the
 * sub-step inside solving. Submit clicks go to the current handler, which chooses help, solve or
 * continue. Update shows the submit button only while the handler allows it and the UI is
 * unlocked.
 */
namespace Contents.AppletControllers.DistributionDivision {
using System.Collections.Generic;
using Animations;
using Core.EventManager;
using Core.Game.Entities.SessionsModule;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(EventManager))]
public class A70Controller : Core.Contents.Applet {
    /// <summary>
    /// ChangeState casts these values to int to look up their handlers in _stateHandlers. A value
    /// with no registered handler makes the dictionary lookup throw.
    /// </summary>
    public enum ActivityStates {
        Composing,
        SolvingOperation,
        IsDistributionFinished,
        AddingCoefficients,
        DivisionQuestions
    }

    /// <summary>
    /// Sub-steps of SolvingOperation. Setting one through ChangeOperationState also resets the
    /// current handler's help calls.
    /// </summary>
    public enum SolvingOperationStates {
        None,
        SelectingGrid,
        ResolvingCoefficient,
        MultiplyingCoefficient,
        ResolvingSubtraction,
    }

    public const float ROBOT_LERP_TIME_SECONDS = 0.2f;
    private const float ROBOT_ANIMATION_DURATION_SECONDS = 3f;
    private const float ROBOT_APPEARING_RATIO_SECONDS = 0.6f;
    public const int MAX_PARTIAL_COEFFICIENTS_ON_OPERATION = 4;

    private readonly int _alarmAnimationTrigger = Animator.StringToHash("Alarm");

    private readonly A70Pack _a70Pack = new A70Pack();
    /// <summary>
    /// Not read: the actions are recorded on MetricsHandler, and SetMetrics reads that one too.
    /// </summary>
    private readonly A70MetricsHandler _metricsHandler = new A70MetricsHandler();

    [SerializeField, Header("Dependencies")]
    private A70Dependencies _dependencies;

    [SerializeField, Header("Scene references")] 
    private GameObject _submitButtonGameObject;

    [SerializeField] private Button _widgetsButton;
    [SerializeField] private Animator _lightAnimator;

    /// <summary>
    /// A70Composer passes these parameters to every grid element it initializes.
    /// </summary>
    public readonly static DDGridElement.ElementCanvasParameters DEFAULT_ELEMENT_CANVAS_PARAMETERS = new DDGridElement.ElementCanvasParameters(6, 7, "Activity") ;
    private Dictionary<int, A70StateHandler> _stateHandlers;

    public DDOperation Division => _dependencies.OperationController.Division;
    public DDGridController Grid => _dependencies.GridController;
    public DDOperationController Operation => _dependencies.OperationController;
    public A70DistributionPanel DistributionFinishedPanel => _dependencies.DistributionFinishedPanel;
    public DDPainterController Painter => _dependencies.PainterController;
    public A70Composer Composer => _dependencies.ActivityComposer;
    public DDRobotsController Robots => _dependencies.RobotsController;
    public A70QuestionsPanel QuestionsPanel => _dependencies.QuestionsPanel;
    public A70HandController HandController => _dependencies.HandController;

    public SolvingOperationStates OperationState { get; private set; }
    public ActivityStates ActivityState { get; private set; }

    public A70StateHandler CurrentStateHandler { get; private set; }
    public A70VerticalOperationsController VerticalOperations { get; private set; }
    public A70StatementTextWithCallback StatementTextWithCallback { get; private set; }
    public A70MetricsHandler MetricsHandler { get; } = new A70MetricsHandler();

    /// <summary>
    /// InitializeRobots indexes this array by robot position, so the divisor must not exceed its 12
    /// entries.
    /// </summary>
    public readonly Color[] RobotColors = {
        new Color(0.88f, 0.85f, 0.01f),
        new Color(0.01f, 0.84f, 0.78f),
        new Color(0.99f, 0.11f, 0.61f),
        new Color(0.01f, 0.79f, 0.34f),
        new Color(0.86f, 0.01f, 0.01f),
        new Color(0.01f, 0.62f, 0.79f),
        new Color(1.00f, 0.84f, 0.00f),
        new Color(0.00f, 1.00f, 0.82f),
        new Color(1.00f, 0.51f, 0.95f),
        new Color(0.00f, 1.00f, 0.00f),
        new Color(1.00f, 0.60f, 0.21f),
        new Color(0.83f, 0.33f, 0.84f)
    };

    /// <summary>
    /// Operation state returns to None first. Composer.Reset then recreates its animating list and
    /// drops the event listeners left by any previous composition.
    /// </summary>
    private void ResetStatement() {
        ChangeOperationState(SolvingOperationStates.None);
        Composer.Reset();
        Grid.ResetGrid();
        Operation.ResetOperation(true);
        HandController.Reset();
    }

    protected override void LoadStatement() {
        // Resetting before base.LoadStatement and ChangeState leaves the grid and operation empty
        // when the Composing handler's OnEnter runs.
        ResetStatement();
        base.LoadStatement();
        MetricsHandler.TriggerAction(A70Metric.MetricAction.ResetStatement);
        ChangeState(ActivityStates.Composing);
    }

    public override void OnSubmitButtonClick() {
        // An invalid input ignores the click entirely.
        if (!CurrentStateHandler.IsValidInput())
            return;
        switch (CurrentStateHandler.SubmitNextState()) {
            case A70StateHandler.SubmitNextStateType.Help:
                _helpController.Help();
                break;

            case A70StateHandler.SubmitNextStateType.Solve:
                // Solve is given the handler's OnSubmitButton as the action to run.
                _helpController.Solve(CurrentStateHandler.OnSubmitButton);
                break;

            case A70StateHandler.SubmitNextStateType.Continue:
                CurrentStateHandler.OnSubmitButton();
                break;
        }
    }

    public void OnStateHelpTriggered() {
        CurrentStateHandler.OnHelpCalled();
    }

    public void TriggerHelpText(string id, string[] parameters = null,
        UnityEngine.Events.UnityAction onHelpEndCallback = null) {
        // The UI stays locked from the light alarm until the baffle's wait ends, and the caller's
        // callback runs only after unlocking.
        LockUI();
        TriggerLightAnimation();
        _dependencies.HelpBaffle.SetText(id, parameters, () => {
            UnLockUI();
            onHelpEndCallback?.Invoke();
        });
    }

    public void EndStatement() {
        // Sets the result to true and records the finish before handing over to the base Applet
        // submit.
        LastResult = true;
        MetricsHandler.TriggerAction(A70Metric.MetricAction.FinishedStatement);
        base.OnSubmitButtonClick();
    }

    public void ChangeState(ActivityStates newState) {
        // A state with no registered handler throws KeyNotFoundException. A handler stored as null
        // is ignored, and re-entering the current handler does nothing, so OnExit and OnEnter
        // never run for a self-transition.
        A70StateHandler nextState = _stateHandlers[(int)newState];

        if (nextState == null) {
            return;
        }

        if (nextState == CurrentStateHandler) {
            return;
        }

        // The old handler exits before CurrentStateHandler and ActivityState change, so the new
        // handler's OnEnter already sees the new ActivityState.
        CurrentStateHandler?.OnExit();
        CurrentStateHandler = nextState;
        ActivityState = newState;
        CurrentStateHandler.OnEnter();
    }
    
    public void ChangeOperationState(SolvingOperationStates newState) {
        OperationState = newState;
        // CurrentStateHandler is still null on the first LoadStatement, which calls this through
        // ResetStatement.
        CurrentStateHandler?.ResetHelpCalls();
    }

    protected override UserAppletMetrics SetMetrics(UserAppletMetrics metric) {
        return MetricsHandler.CreateMetricsDictionary(metric);
    }

    public void TriggerLightAnimation() {
        _lightAnimator.SetTrigger(_alarmAnimationTrigger);
    }

    public void SetOperationControllerValues() {
        // Each call draws a fresh random division from A70Pack. The operation is then shown
        // without a remainder line and with empty operands.
        DDOperation division = _a70Pack.GenerateRandomDivision();

        Operation.InitializeValues(division, new DDOperand.InputParameters(3, false, 3));
        Operation.SetRemainderLine(false);
        Operation.SetEmptyOperationOperands();
    }

    public void InitializeRobots(EventManager.EventDelegate<RobotOnMiddleLerpEvent> onRobotOnMiddleLerpEvent,
        UnityEngine.Events.UnityAction onAllRobotsFinished) {
        EventManager.AddListener(onRobotOnMiddleLerpEvent);

        // One robot per unit of the divisor, numbered from 1. Divisor 4 gives robots 1 to 4 with
        // the first four colours.
        DDRobotsController.RobotData[] robotDatum = new DDRobotsController.RobotData[Operation.Division.Divisor];
        for (int i = 0; i < robotDatum.Length; i++)
            robotDatum[i] = new DDRobotsController.RobotData(i + 1, RobotColors[i]);

        Robots.InitializeRobots(robotDatum, ROBOT_ANIMATION_DURATION_SECONDS, onAllRobotsFinished);
        Robots.StartRobotAnimations(ROBOT_APPEARING_RATIO_SECONDS);
    }

    private void Start() {
        OnInit();

        _helpController = new A70HelpController(this);
        VerticalOperations = new A70VerticalOperationsController(UI.ManipulativeZoneController, _widgetsButton);
        StatementTextWithCallback = new A70StatementTextWithCallback(this, StatementTextComponent);

        // Handlers must exist before LoadStatement enters Composing, and the hand controller gets
        // its controller reference before any state can use it.
        Composer.Initialize();
        HandController.Initialize(this);
        InitializeCaretController();
        InitializeStateHandlers();
        LoadStatement();
    }

    private bool _isSubmitButtonStateActive;

    private void Update() {
        // CurrentStateHandler is already set here, because Start runs LoadStatement before the
        // first Update.
        _isSubmitButtonStateActive = CurrentStateHandler.IsSubmitButtonActive() && !UI.IsLocked;

        // SetActive is called only when the state changes, not every frame.
        if (_submitButtonGameObject.activeSelf != _isSubmitButtonStateActive)
            _submitButtonGameObject.SetActive(_isSubmitButtonStateActive);
    }

    private A70HelpController _helpController;
    private OperacionsVerticals.OperacionsVeticalsGlobal_Controller _verticalOperationsGlobalController;
    private VerticalOpsManager _verticalOperations;

    protected override void OnDestroy() {
        _helpController.Dispose();
        _caretController.Dispose();
    }

    /// <summary>
    /// Keys are the int values of ActivityStates, and each of the five states gets a handler.
    /// </summary>
    private void InitializeStateHandlers() {
        _stateHandlers = new Dictionary<int, A70StateHandler>
        {
            [(int)ActivityStates.Composing] = new A70ComposingState(this),
            [(int)ActivityStates.SolvingOperation] = new A70SolvingOperationState(this),
            [(int)ActivityStates.IsDistributionFinished] = new A70DistributionFinishedState(this),
            [(int)ActivityStates.AddingCoefficients] = new A70AddingCoefficientsState(this),
            [(int)ActivityStates.DivisionQuestions] = new A70DivisionQuestionState(this),
        };
    }

    private A70CaretController _caretController;

    private void InitializeCaretController() {
        _caretController = new A70CaretController(this);
        _caretController.Initialize();
    }
}
}
