/*
 * Drives an MRN motor applet. Start builds the helper objects and picks the variation block from
 * the numeric Variation. The first statement loads only when the block signals that it is ready.
 * Each statement is built by LoadNextStatement in a fixed order. Submitting and help lock the UI
 * and raise an animated-action start event. One-shot listeners on OnAllAnimatedActionsFinished and
 * OnVariationSolved then unlock the UI and pass the outcome to the base Applet. The UI lock state
 * and _currentInput are shared across these event callbacks.
 */
using Contents.Motors.Shared;
using Core.EventManager;
using UnityEngine;
using Utils;

namespace Contents.Motors.MRN
{
    [RequireComponent(typeof(EventManager))]
    public class MRNController : Core.Contents.Applet
    {
        [Header("MRN")]
        [SerializeField] private MRNBackgroundHandler _backgroundHandler = null;
        [SerializeField] private MRNDependencies _dependencies = null;
        [SerializeField] private InterfaceReferences _interfaceReferences = null;
        [SerializeField] private MRNInputHandler _inputHandler = null;

        private MRNVariationsManager _variationsManager;

        private MRNStatement _statementConfiguration;
        private StatementText _statementText;

        private readonly OnAnimatedActionStart _onAnimatedActionStart = new OnAnimatedActionStart();

        private UILockHandler _lockHandler;
        private MRNInput _currentInput;

        private InputLockHandler _inputLockHandler;
        private SubmitButtonClickHandler _submitButtonClickHandler;
        private SubmitButtonHandler _submitButtonHandler;

        private StepsHandler _stepsHandler;
        
        public int CurrentVariation { get; private set; }

        /// <summary>
        /// Reads the statement built by UpdateCurrentStatement, so it is valid only after a
        /// statement has been built.
        /// </summary>
        private bool IsHyperStepVariation => _statementConfiguration.StepsConfiguration.IsHyperStepConfiguration;
        /// <summary>
        /// HasButtonBeenClicked is cleared on each new statement and after each help. Help that
        /// arrives with no submit since then counts as help called by the helper.
        /// </summary>
        public bool IsHelpCalledByHelper => !_submitButtonClickHandler.HasButtonBeenClicked;
        public bool LastSubmittedResult => LastResult;
        /// <summary>
        /// Hyper-step variations compare the hyper-step counter, and the others compare the step
        /// counter. For example, with MaxSteps 2, CurrentStep 2 is the last step.
        /// </summary>
        public bool IsLastStep => IsHyperStepVariation ? CurrentHyperStep == HyperStepsCount : CurrentStep == MaxSteps;

        /// <summary>
        /// GenerateFirstStatement builds _statementConfiguration before this runs, because
        /// IsHyperStepVariation reads it to choose the load path.
        /// </summary>
        private void DetermineFirstStatementCall()
        {
            if (IsHyperStepVariation)
            {
                LoadHyperStep();
            }
            else
            {
                LoadStatement();
            }
        }

        /// <summary>
        /// Both load paths build the MRN statement first and then let the base class continue.
        /// </summary>
        protected override void LoadStatement()
        {
            LoadNextStatement();
            base.LoadStatement();
        }

        protected override void LoadHyperStep()
        {
            LoadNextStatement();
            base.LoadHyperStep();
        }

        /// <summary>
        /// The order matters. The input must be configured before GenerateVariation, because the
        /// block's OnInputConfigured stores the input that Generate writes to. The statement text
        /// comes last so it reflects the generated values.
        /// </summary>
        private void LoadNextStatement()
        {
            ResetLastStatement();
            UpdateCurrentStatement();
            ApplyInterfaceConfiguration();
            ApplyStepsConfiguration();
            ApplyBackgroundConfiguration();
            ApplyInputConfiguration();
            GenerateVariation();
            ApplyStatementText();
        }

        /// <summary>
        /// The lock, submit button and click flag are reset on every statement, including the
        /// first.
        /// </summary>
        private void ResetLastStatement()
        {
            _lockHandler.Restart();
            _submitButtonHandler.ForceInitialState();
            _submitButtonClickHandler.ResetHandler();

            // The first statement has no previous variation state or subscribed input to undo.
            if (IsFirstStatement)
                return;
            
            _variationsManager.ResetVariation();
            _inputLockHandler.UnsubscribeInputToLockEvents(_currentInput);
        }

        private void UpdateCurrentStatement()
        {
            // The argument order matches the MRNStatement constructor: interface, steps,
            // background, input.
            _statementConfiguration = new MRNStatement(_variationsManager.ConfigureInterface(), 
                _variationsManager.ConfigureSteps(), _variationsManager.ConfigureBackground(), _variationsManager.ConfigureInput());
        }

        private void ApplyInterfaceConfiguration()
        {
            _interfaceReferences.ApplyInterfaceConfiguration(_statementConfiguration.InterfaceConfiguration);
        }

        private void ApplyStepsConfiguration()
        {
            _stepsHandler.ApplyStepsConfiguration(_statementConfiguration.StepsConfiguration);
        }

        private void ApplyBackgroundConfiguration()
        {
            _backgroundHandler.SetAndPaintBackground(_statementConfiguration.BackgroundConfiguration);
        }

        private void ApplyInputConfiguration()
        {
            // GetInput enables the chosen input and disables the others. The new input is
            // subscribed to lock events here, and ResetLastStatement unsubscribes it at the next
            // statement.
            _currentInput = _inputHandler.GetInput(_statementConfiguration.InputType);
            _variationsManager.OnInputConfigured(_currentInput);
            _inputLockHandler.SubscribeInputToLockEvents(_currentInput);
        }

        private void GenerateVariation()
        {
            _variationsManager.GenerateVariation();
        }

        private void ApplyStatementText()
        {
            _statementText = _variationsManager.SetStatementText();
            SetStatementText(_statementText.Id, _statementText.Parameters);
        }

        /// <summary>
        /// The unlock listener is registered before the variation's Help raises the finish event.
        /// The click flag is then cleared so a later help with no submit counts as help called by
        /// the helper.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            OnAllAnimatedElementsFinishedUnlock();
            LockInterfaceAndStartLockHandler();
            _variationsManager.Help(calledByHelper);
            _submitButtonClickHandler.ResetHandler();
            base.HelpAction(calledByHelper);
        }

        /// <summary>
        /// On a correct answer, the solve path is queued and the lock handler is forced to finish
        /// at once. EvaluateInput, which would end the started action, is not called in that case.
        /// On a wrong answer, the listener is registered first and EvaluateInput then plays the
        /// incorrect animation that raises the finish event.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            _submitButtonClickHandler.OnButtonClicked();
            LockInterfaceAndStartLockHandler();
            LastResult = _variationsManager.IsInputCorrect();
            
            if (LastResult)
            {
                ListenerToOnAllAnimatedElementsFinishedSolve();
                _lockHandler.ForceAnimatedActionsFinished();
                return;
            }
            
            // A wrong answer on the last step still goes through Solve, so the correct result is
            // shown before submitting. On earlier steps, the wrong result is submitted directly.
            if (IsLastStep)
            {
                ListenerToOnAllAnimatedElementsFinishedSolve();
            }
            else
            {
                ListenerToAllElementsFinishedSubmitResult();
            }
            
            _variationsManager.EvaluateInput();
        }
        
        private void ListenerToAllElementsFinishedSubmitResult()
        {
            // These registrations are one-shot, so each submit or help adds exactly one handler
            // for the next finish event.
            EventManager.AddListenerOnce<OnAllAnimatedActionsFinished>(OnAllAnimatedElementsFinishedSubmitResult);
        }

        private void ListenerToOnAllAnimatedElementsFinishedSolve()
        {
            EventManager.AddListenerOnce<OnAllAnimatedActionsFinished>(OnAllAnimatedElementsFinishedSolve);
        }

        /// <summary>
        /// This parameterless overload only registers the handler. The overload that takes the
        /// event argument is the handler itself.
        /// </summary>
        private void OnAllAnimatedElementsFinishedUnlock()
        {
            EventManager.AddListenerOnce<OnAllAnimatedActionsFinished>(OnAllAnimatedElementsFinishedUnlock);
        }

        /// <summary>
        /// Each lock is paired with an OnAnimatedActionStart event. The variation block later
        /// raises the matching finish event.
        /// </summary>
        private void LockInterfaceAndStartLockHandler()
        {
            LockUI();
            EventManager.TriggerEvent(_onAnimatedActionStart);
        }

        private void OnAllAnimatedElementsFinishedSubmitResult(OnAllAnimatedActionsFinished onAllAnimatedActionsFinished)
        {
            UnLockUI();
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// Listens for OnVariationSolved with AddListenerOnce, so the listener is removed after it
        /// fires.
        /// </summary>
        private void OnAllAnimatedElementsFinishedSolve(OnAllAnimatedActionsFinished onAllAnimatedActionsFinished)
        {
            // The UI is unlocked and then locked again with a new start event, so the solve
            // animation runs as its own locked action.
            UnLockUI();
            EventManager.AddListenerOnce<OnVariationSolved>(OnVariationSolvedSubmit);
            LockInterfaceAndStartLockHandler();
            _variationsManager.Solve();
        }

        private void OnVariationSolvedSubmit(OnVariationSolved onVariationSolved)
        {
            UnLockUI();
            base.OnSubmitButtonClick();
        }

        private void OnAllAnimatedElementsFinishedUnlock(OnAllAnimatedActionsFinished onAllAnimatedActionsFinished)
        {
            UnLockUI();
        }
        
        /// <summary>
        /// IsMotor and IsAutoGeneratedStatements are set, and the helpers are created, before
        /// OnInit. The devtool ids are added to Variations before OnInit as well.
        /// </summary>
        private void Start()
        {
            IsMotor = true;
            IsAutoGeneratedStatements = true;
            
            InitializeScripts();
            
            GenerateDevtoolVariations();
            
            OnInit();
            
            InitializeFirstVariation();
        }

        private void InitializeFirstVariation()
        {
            // Variation is a string id that must parse to an integer key of the variations
            // manager.
            CurrentVariation = int.Parse(Variation);
            // The block invokes GenerateFirstStatement from its OnVariationInit, so the first
            // statement waits for the block to set up.
            _variationsManager.InitializeVariation(GenerateFirstStatement);
        }

        private void GenerateFirstStatement()
        {
            UpdateCurrentStatement();
            DetermineFirstStatementCall();
        }

        private void Update()
        {
            // The submit button is shown only while the current input is filled, and this is
            // checked every frame.
            _submitButtonHandler.UpdateSubmitActiveState(_currentInput.AreInputsFilled());
        }

        private void InitializeScripts()
        {
            // The variations manager is created first so GenerateDevtoolVariations can query it in
            // Start. The SubmitButtonHandler constructor hides the button right away.
            _variationsManager = new MRNVariationsManager(_dependencies);
            _lockHandler = new UILockHandler();
            _backgroundHandler.Init();
            _inputHandler.Init();
            _inputLockHandler = new InputLockHandler(UI);
            _submitButtonClickHandler = new SubmitButtonClickHandler();
            _submitButtonHandler = new SubmitButtonHandler(SubmitButton.gameObject);
            _stepsHandler = new StepsHandler(this);
        }

        protected override void OnDestroy()
        {
            _lockHandler.Dispose();
            base.OnDestroy();
        }

        private void GenerateDevtoolVariations()
        {
            // Debug.isDebugBuild is true in the editor and in development builds, so release
            // builds list no extra variation ids.
            if (!Debug.isDebugBuild)
                return;
            
            foreach (string variation in _variationsManager.GetDevtoolVariationIds())
            {
                Variations.Add(variation);
            }
        }
    }
}
