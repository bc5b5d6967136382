/*
 * Runs the MO motor applet. At startup it builds the deck, corrector, shuffler, help, tutorial and
 * animator helpers, then loads statements. Each load tears down the previous deck and waits a
 * frame. It then applies the interface, steps, background and text configuration, generates the
 * cards and their correct positions, shuffles if required and plays the entry animation. Cards
 * reaching their slots raise OnCardsInPlaceEvent, which starts the tutorial once and afterwards
 * unlocks the UI. Submitting grades the player's left-to-right order, then plays the exit
 * animation or help feedback before handing over to the base applet.
 */
using System.Collections;
using Contents.Motors.Shared;
using Core.Contents;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOController : Applet
    {
        [Header("MO")]
        [SerializeField] private MODependencies _dependencies;
        [SerializeField] private MOResources _resources;
        [SerializeField] private InterfaceReferences _interfaceReferences;
        [SerializeField] private MOBackgroundHandler _backgroundHandler;
        
        private MOVariationsManager _variationsManager;
        private MOStatement _statement;
        private MOConfiguration _statementConfiguration;
        private StatementText _statementText;
        private UILockHandler _lockHandler;
        private StepsHandler _stepsHandler;
        
        private MOCorrector _corrector;
        private MOHelpController _helpController;
        private MOTutorial _tutorial;

        private CardsDeckHandler _cardsDeckHandler;
        private CardsDeckShuffler _cardsDeckShuffler;

        private MOAnimator _animator;
        
        public MOResources Resources => _resources;
        public int CurrentVariation { get; private set; }

        private bool IsHyperStepVariation { get; set; }
        /// <summary>
        /// With a plain steps composition the last step is CurrentStep reaching MaxSteps; otherwise
        /// it is CurrentHyperStep reaching HyperStepsCount.
        /// </summary>
        private bool IsLastStep => (_statementConfiguration.StepsConfiguration.CompositionType == 
                                    StepsConfiguration.StepsCompositionType.Steps) ? CurrentStep == MaxSteps : CurrentHyperStep == HyperStepsCount;
        
        protected override void LoadStatement()
        {
            CurrentStep = 0;
            // StartCoroutine runs LoadNextStatement up to its first yield right away, so the old
            // deck is reset before base.LoadStatement runs; the rest follows a frame later.
            StartCoroutine(LoadNextStatement());
            base.LoadStatement();
        }

        protected override void LoadHyperStep()
        {
            StartCoroutine(LoadNextStatement());
            base.LoadHyperStep();
        }
        
        private IEnumerator LoadNextStatement()
        {
            ResetLastStatement();
            // One frame passes between tearing down the previous statement and building the next.
            yield return null;

            UpdateCurrentStatementConfiguration();
            
            ApplyInterfaceConfiguration();
            ApplyStepsConfiguration();
            ApplyBackgroundConfiguration();
            ApplyStatementText();

            GenerateVariation();
            InitialAnimation();
        }

        private void ResetLastStatement()
        {
            _variationsManager.ResetVariation();
            _cardsDeckHandler.DestroyCards();
            _lockHandler.Restart();
            _dependencies.TitleBoxHandler.Reset();
            _dependencies.AnswerBoxHandler.Reset();
        }

        private void GenerateVariation()
        {
            _statement = _variationsManager.GenerateStatement();
            
            // Order matters here: the order type must be set before SetPossibleCardsOrder and the
            // shuffler use the corrector's comparer, and cards must exist before their data goes
            // to the variations manager.
            _corrector.SetOrderType(_statement.OrderType);
            
            _cardsDeckHandler.CreateCards(_statement.NumberCards);
            _dependencies.AnswerBoxHandler.SetHeight(_statement.NumberCards);
            _variationsManager.GenerateCards(_cardsDeckHandler.CreateCardsData());
            _variationsManager.GenerateTitle(_dependencies.TitleBoxHandler);
            
            // Possible positions are stored on each card before shuffling, so they stay valid when
            // the shuffle moves cards between slots.
            _corrector.SetPossibleCardsOrder(_cardsDeckHandler.Cards);

            if (_statement.ShuffleCards)
                _cardsDeckShuffler.ShuffleDeckUntilIncorrect();
            
            _cardsDeckHandler.DetectCardsTextResize();
            // Layout is rebuilt once more after text resizing, then horizontal layout is switched
            // off before the entry animation moves the cards.
            _dependencies.AnswerBoxHandler.ForceRebuildLayout();
            _dependencies.AnswerBoxHandler.SetHorizontalLayoutStatus(false);

        }

        private void InitialAnimation()
        {
            _animator.InitialAnimation();
        }

        public void FinalTransition()
        {
            _cardsDeckHandler.ColorCorrectAllCards();
            // The exit animation's end action loads the next statement, so the new deck is built
            // only after the last card has left.
            _animator.FinalAnimation(() => LoadStatement());
        }

        public void InitTutorial()
        {
            // Runs on the first OnCardsInPlaceEvent and replaces itself with UnLockUI and
            // CardsInPlaceDraggable, so the tutorial starts once and later arrivals unlock the UI
            // and enable dragging. Handlers added during an invocation run only from the next
            // invocation, because a delegate's invocation list is fixed when it is invoked.
            OnCardsInPlaceEvent -= InitTutorial;
            OnCardsInPlaceEvent += UnLockUI;
            OnCardsInPlaceEvent += CardsInPlaceDraggable;
            _tutorial.InitTutorial();
        }

        private void CardsInPlaceDraggable()
        {
            _cardsDeckHandler.DraggableStatusAllCards(true);
            _cardsDeckHandler.BlockAllMarkedCards();
        }

        private delegate void OnCardsInPlace();
        private event OnCardsInPlace OnCardsInPlaceEvent;
        /// <summary>
        /// Passed to the animator as the callback for the last card of the entry animation.
        /// </summary>
        public void CardsInPlaceAction() => OnCardsInPlaceEvent?.Invoke();

        public override void OnSubmitButtonClick()
        {
            // The UI stays locked and dragging stays off while feedback plays;
            // base.OnSubmitButtonClick is called only after the wait.
            LockUI();
            _cardsDeckHandler.DraggableStatusAllCards(false);
            LastResult = CorrectStatement();

            if (LastResult)
            {
                _cardsDeckHandler.ColorCorrectAllCards();
                _animator.FinalAnimation();
                // Waits 0.25 s per card plus the help feedback time; e.g. 5 cards and 1 s of
                // feedback give 2.25 s.
                StartCoroutine(NewtAnimation(GetFinalWaitTime()));
            }
            else
            {
                // The argument is false only on the first step.
                _helpController.VisualFeedbackCorrection(CurrentStep != 1);
                StartCoroutine(NewtAnimation(_helpController.VisualFeedbackTime));
            }
        }

        private void OnSubmitNewtAnimation()
        {
            base.OnSubmitButtonClick();
        }

        private IEnumerator NewtAnimation(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            OnSubmitNewtAnimation();
        }
        

        private float GetFinalWaitTime()
        {
            return _animator.CardTransitionTime * _cardsDeckHandler.NumberCards + _helpController.VisualFeedbackTime;
        }

        public bool CorrectStatement()
        {
            // Grades the cards by their current left-to-right order, which also sets each card's
            // IsCorrect flag.
            _corrector.CorrectCards(_cardsDeckHandler.GetPlayersOrderedCards());
            return _corrector.IsCorrect;
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // On the last step the help controller shows the correct order before the variations
            // manager's help and the base help run.
            if(IsLastStep)
                _helpController.SetCorrectOrder();
            
            _variationsManager.Help(calledByHelper);
            base.HelpAction(calledByHelper);
        }

        private void Start()
        {
            IsMotor = true;
            IsAutoGeneratedStatements = true;
            
            // Helpers must exist before OnInit and the first variation; the event hooks and the
            // configuration are in place before the first statement is chosen.
            InitializeScripts();

            GenerateDevtoolVariations();
            
            OnInit();

            InitializeFirstVariation();
            UpdateCurrentStatementConfiguration();
            DetermineFirstStatementCall();

            // UnLockUI is hooked to OnCardsInPlaceEvent only after the first arrival of the cards
            // has started the tutorial.
            LockUI();
        }

        protected override void OnDestroy()
        {
            _lockHandler.Dispose();
            base.OnDestroy();
        }

        private void InitializeScripts()
        {
            _variationsManager = new MOVariationsManager(this);
            _lockHandler = new UILockHandler();
            _stepsHandler = new StepsHandler(this);
            _corrector = new MOCorrector();
            // The shuffler, help controller, tutorial and animator all share this one deck
            // handler, so it is created before them; the controller serves as its coroutine
            // holder.
            _cardsDeckHandler = new CardsDeckHandler(_dependencies.AnswerBoxHandler, _dependencies.CardModel, this);
            _cardsDeckShuffler = new CardsDeckShuffler(_cardsDeckHandler, _corrector);
            _helpController = new MOHelpController(this, _cardsDeckHandler);
            _tutorial = new MOTutorial(this, _dependencies.TutorialHandController, _cardsDeckHandler);
            _animator = new MOAnimator(this, _cardsDeckHandler);
            _backgroundHandler.Init();
        }

        private void InitializeFirstVariation()
        {
            // int.Parse throws if Variation is not a whole number.
            CurrentVariation = int.Parse(Variation);
            _variationsManager.InitializeVariation();
            OnCardsInPlaceEvent += InitTutorial;
            // Every UI unlock re-enables dragging for the cards that are not blocked.
            UI.OnUnlockEvent += SetDraggableAllUnblockedCards;
        }

        private void SetDraggableAllUnblockedCards()
        {
            _cardsDeckHandler.SetDraggableAllUnblockedCards();
        }

        private void DetermineFirstStatementCall()
        {
            if (IsHyperStepVariation)
                LoadHyperStep();
            else
                LoadStatement();
        }

        private void GenerateDevtoolVariations()
        {
            // Devtool variation ids are added only in debug builds.
            if (Debug.isDebugBuild == false) return;
            foreach (var id in _variationsManager.GetDevtoolVariationIds())
                Variations.Add(id);
        }

        private void UpdateCurrentStatementConfiguration()
        {
            _statementConfiguration = new MOConfiguration(_variationsManager.ConfigureInterface(),
                _variationsManager.ConfigureSteps(), _variationsManager.ConfigureBackground());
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

        private void ApplyStatementText()
        {
            _statementText = _variationsManager.SetStatementText();
            SetStatementText(_statementText.Id, _statementText.Parameters);
        }
    }
}
