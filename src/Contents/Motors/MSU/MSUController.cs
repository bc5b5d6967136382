/*
 * Runs one multiple-choice exercise inside the Applet flow. Start builds the helper objects,
 * registers listeners, holds the transition panel and asks the variations manager to initialize.
 * The manager's callback builds the first statement, loads it and resumes the panel. Loading a
 * statement resets the previous one, builds an MSUStatement from the variations manager, applies
 * interface, steps and background, instantiates the buttons, gets the correct id and sets the
 * text. A button press submits at once, and the UI stays locked until an
 * OnAllAnimatedActionsFinished event arrives. A correct or last-step answer solves the statement;
 * a wrong one triggers button help.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using Contents.UI.Others;
using Core.Contents;
using Core.EventManager;
using Core.UI.TutorialHand;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    public class MSUController : Applet
    {
        /// <summary>
        /// Marks that no button has been pressed since the last reset or help.
        /// </summary>
        private const int UNSELECTED_INDEX=-1;
        
        [Header("MSU")]
        [SerializeField] private MSUBackgroundHandler _backgroundHandler;
        [SerializeField] private MSUButtonHandler _buttonsHandler;
        [SerializeField] private MSUDependencies _dependencies;
        [SerializeField] private InterfaceReferences _interfaceReferences;
        [SerializeField] private TutorialHandController _handController;
        
        [Header("Others")]
        [SerializeField] private Button _pauseButton;
        [SerializeField] private Button _widgetsButton;

        private MSUVariationsManager _variationsManager;
        private MSUStatement _statementConfiguration;
        
        private StatementText _statementText;

        private UILockHandler _lockHandler;
        private StepsHandler _stepsHandler;
        private MSUTutorial _tutorial;
        
        private TransitionPanelHandler _transitionPanelHandler;

        private readonly OnVariationSolved _onVariationSolvedEvent = new OnVariationSolved();
        /// <summary>
        /// Holds the copy returned by the buttons handler. OnButtonStartedAnimation removes
        /// entries, so EnabledButtons counts only buttons that have not started an animation.
        /// </summary>
        public List<MSUButton> CurrentButtons { get; private set; }
        
        public int CurrentVariation { get; private set; }
        public int CorrectId { get; private set; }
        
        public int EnabledButtons => CurrentButtons.Count;

        public int LastPressedButtonIndex { get; private set; }

        public MSUHelpController HelpController { get; private set; }

        private bool IsHyperStepVariation { get; set; }
        /// <summary>
        /// On the last step a wrong answer still solves the statement. In Steps mode with MaxSteps
        /// 3, CurrentStep 3 gives true; in the other mode the hyper step counter is compared with
        /// HyperStepsCount.
        /// </summary>
        private bool IsLastStep => _statementConfiguration.StepsConfiguration.CompositionType == StepsConfiguration.StepsCompositionType.Steps
            ? CurrentStep == MaxSteps
            : CurrentHyperStep == HyperStepsCount;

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
            
            // Important! this must be called after loading all statements
            _tutorial.StartTutorial(CurrentButtons.Find(x => x.Id == CorrectId));
        }

        /// <summary>
        /// The new statement is fully built before the base class runs its own loading step.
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
        /// Order matters here. The old buttons are destroyed before the new configuration is read,
        /// and the configuration exists before anything is applied. The statement text is set last,
        /// once the buttons and CorrectId exist.
        /// </summary>
        private void LoadNextStatement()
        {
            ResetLastStatement();
            UpdateCurrentStatement();
            
            ApplyInterfaceConfiguration();
            ApplyStepsConfiguration();
            ApplyBackgroundConfiguration();

            GenerateVariation();
            
            ApplyStatementText();
        }
        
        private void ResetLastStatement()
        {
            _variationsManager.ResetVariation();
            _buttonsHandler.DestroyButtons();
            ResetSelectedButton();
            
            _lockHandler.Restart();
        }

        private void UpdateCurrentStatement()
        {
            _statementConfiguration = new MSUStatement(
                interfaceConfiguration: _variationsManager.ConfigureInterface(),
                buttonsConfiguration: _variationsManager.ConfigureButtons(),
                stepsConfiguration: _variationsManager.ConfigureSteps(),
                backgroundConfiguration: _variationsManager.ConfigureBackground());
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
        
        private void GenerateVariation()
        {
            var buttonsConfiguration = _statementConfiguration.ButtonsConfiguration;
            
            CurrentButtons=
                _buttonsHandler.InstantiateButtons(buttonsConfiguration.ButtonType,
                    buttonsConfiguration.TotalButtons);

            // CorrectId is the button id the variations manager marks as right.
            // OnSubmitButtonClick compares it with the pressed id.
            CorrectId = _variationsManager.GenerateVariation(CurrentButtons);
        }

        private void ApplyStatementText()
        {
            _statementText = _variationsManager.SetStatementText();
            SetStatementText(_statementText.Id, _statementText.Parameters);
        }

        /// <summary>
        /// When the helper calls this, the UI is locked and a one-shot listener unlocks it once all
        /// animated actions finish. In every case the selection is cleared, so the pressed id
        /// becomes -1.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            if (calledByHelper)
            {
                LockUI();
                OnAllAnimatedElementsFinishedUnlock();
                _variationsManager.ButtonsHelp(true);
            }
            
            _variationsManager.Help(calledByHelper);
            ResetSelectedButton();
            
            base.HelpAction(calledByHelper);
        }

        private void ResetSelectedButton()
        {
            LastPressedButtonIndex = UNSELECTED_INDEX;
        }
        
        private void OnButtonPressed(OnButtonPressed eventData)
        {
            // Presses made while the UI is locked, for example during a result animation, are
            // dropped.
            if(UI.IsLocked) return;
            
            LastPressedButtonIndex = eventData.Button.Id;
            EventManager.TriggerEvent(new OnUsedButtonPress(eventData.Button));
            OnSubmitButtonClick();
        }

        /// <summary>
        /// The one-shot listener is registered before the solve or help animations are started.
        /// Both base.OnSubmitButtonClick and the unlock wait for that finish event. A correct
        /// press, or any press on the last step, solves the statement; otherwise ButtonsHelp(false)
        /// runs.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LockUI();
            
            OnAllAnimatedElementsFinishedSubmitListener();
            LastResult = CorrectId == LastPressedButtonIndex;

            if (LastResult || IsLastStep)
            {
                EventManager.TriggerEvent(_onVariationSolvedEvent);
                HelpController.SolveStatement();
            }
            else
            {
                _variationsManager.ButtonsHelp(false);
            }
        }

        private void OnAllAnimatedElementsFinishedSubmitListener()
        {
            EventManager.AddListenerOnce<OnAllAnimatedActionsFinished>(OnAllAnimatedElementsFinishedSubmitResult);
        }

        private void OnAllAnimatedElementsFinishedSubmitResult(OnAllAnimatedActionsFinished eventData)
        {
            UnLockUI();
            base.OnSubmitButtonClick();
        }
        
        /// <summary>
        /// Listens for the same event as the submit listener but only unlocks the UI, without
        /// calling the base submit.
        /// </summary>
        private void OnAllAnimatedElementsFinishedUnlock()
        {
            EventManager.AddListenerOnce<OnAllAnimatedActionsFinished>(OnAllAnimatedElementsFinishedUnlock);
        }
        
        private void OnAllAnimatedElementsFinishedUnlock(OnAllAnimatedActionsFinished eventData)
        {
            UnLockUI();
        }

        /// <summary>
        /// AddListeners must follow InitializeScripts because it subscribes
        /// _tutorial.ForceTutorialEnd. The panel is held before the first-variation setup and is
        /// resumed once that setup reports back through OnFirstStatementInitialized.
        /// </summary>
        private void Start()
        {
            IsMotor = true;
            IsAutoGeneratedStatements = true;
            InitializeScripts();
            GenerateDevtoolVariations();
            AddListeners();
            OnInit();
            
            HoldTransitionPanel();
            InitializeFirstVariation();
        }

        private void HoldTransitionPanel()
        {
            _transitionPanelHandler.PauseAnimation();
        }
        
        private void ResumeTransitionPanel()
        {
            _transitionPanelHandler.ResumeAnimation();
        }

        private void InitializeFirstVariation()
        {
            // Variation must be an integer string; otherwise int.Parse throws FormatException.
            CurrentVariation = int.Parse(Variation);
            _variationsManager.InitializeVariation(OnFirstStatementInitialized);
        }

        private void OnFirstStatementInitialized()
        {
            UpdateCurrentStatement();
            DetermineFirstStatementCall();
            ResumeTransitionPanel();
        }

        /// <summary>
        /// The lock handler is disposed before the base class tears down.
        /// </summary>
        protected override void OnDestroy()
        {
            _lockHandler.Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// Creates the plain C# helpers, several of which take this controller. It also initializes
        /// both scene handlers so their lookups exist before the first statement.
        /// </summary>
        private void InitializeScripts()
        {
            _variationsManager = new MSUVariationsManager(_dependencies);
            HelpController=new MSUHelpController(this);
            _lockHandler = new UILockHandler();
            _stepsHandler = new StepsHandler(this);
            _tutorial = new MSUTutorial(this, _handController);
            _transitionPanelHandler = new TransitionPanelHandler(this.UI.TransitionPanelController,this);
            
            _backgroundHandler.Init();
            _buttonsHandler.Init();
        }

        private void AddListeners()
        {
            EventManager.AddListener<OnButtonPressed>(this.OnButtonPressed);
            EventManager.AddListener<OnButtonStartedAnimation>(this.OnButtonStartedAnimation);
            _pauseButton.onClick.AddListener(_tutorial.ForceTutorialEnd);
            _widgetsButton.onClick.AddListener(_tutorial.ForceTutorialEnd);
        }

        private void OnButtonStartedAnimation(OnButtonStartedAnimation eventData)
        {
            // Keeps CurrentButtons, which MSUHelpController reads live, limited to buttons that
            // have not started an animation.
            CurrentButtons.Remove(eventData.Button);
        }

        private void GenerateDevtoolVariations()
        {
            // Debug.isDebugBuild is true in the editor and in development builds, so devtool
            // variations are added only there.
            if(!Debug.isDebugBuild) return;
            
            var devtoolIds=_variationsManager.GetDevtoolVariationIds();
                
            foreach (var devtoolId in devtoolIds)
            {
                Variations.Add(devtoolId);
            }
        }
    }
}
