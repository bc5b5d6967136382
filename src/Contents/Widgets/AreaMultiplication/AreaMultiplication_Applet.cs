/*
 * Drives an area multiplication activity by picking an operation for each statement, passing it to
 * the grid widget and reacting to widget and event manager events until the statement is
 * submitted. Start registers the listeners, loads the first hyperstep and only then creates the
 * help controller, so later loads hand it the current statement through the null-conditional call.
 * LoadHyperStep chooses the statement and operation from the pack and, in abstract mode, may swap
 * in a fixed tutorial operation. A solved multiplication submits at once, while a solved statement
 * first plays the tractor animation and submits when that animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Animations;
using Core;
using Core.Contents;
using Core.EventManager;
using Core.UI.Components;
using static Definitions.General;
using MyBox;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Contents.Widgets.AreaMultiplication
{
    public class AreaMultiplication_Applet : Applet
    {
        /// <summary>
        /// Seconds a statement text stays visible before CallAfterSeconds closes it.
        /// </summary>
        private const float STATEMENT_TEXT_HIDE_WAIT_TIME = 3f;

        [Serializable]
        public class Statement
        {
            public Operation minOperation;
            public Operation maxOperation;
            public int maxGridsInColumns;
            public int maxGridsInRows;

            /// <summary>
            /// Each operand is drawn on its own with the integer Random.Range, whose upper bound is
            /// exclusive unless both bounds are equal: min 10 and max 20 give 10 to 19, while min 5
            /// and max 5 give 5.
            /// </summary>
            public Operation RandomizeOperation()
            {
                return new Operation
                {
                    operator1 = Random.Range(minOperation.operator1, maxOperation.operator1),
                    operator2 = Random.Range(minOperation.operator2, maxOperation.operator2),
                };
            }
        }

        [Serializable]
        public struct Operation
        {
            public int operator1;
            public int operator2;
        }

        [Header("Area Multiplication Statements")]
        [SerializeField]
        private List<Statement> _statements;

        [Header("Widget fields")]
        [SerializeField]
        private AMController _amWidget;

        [SerializeField]
        private AMController.ModelType _modelType;

        [Header("Help fields")]
        [SerializeField]
        private AMRakeAnimationController _rakeController;

        [Header("Activity fields")]
        [SerializeField]
        private TractorController _tractorController;

        [Space]
        [Header("EDITOR ONLY SETTINGS")]
        [SerializeField]
        private bool _useForcedStatement;

        [SerializeField]
        private Statement _forcedTestStatement;

        [SerializeField]
        private bool _showTutorialInAbstractMode;

        #region Private fields
        /// <summary>
        /// Starts at -1 so the first LoadHyperStep always sees a new statement.
        /// </summary>
        private int _thisStatement = -1;
        /// <summary>
        /// Keeps OnMultiplicationSolved from submitting twice for the same statement, and is
        /// cleared only by a reset with statementChange set.
        /// </summary>
        private bool _solvedMultiplicationHyperstep = false;
        private Statement _currentStatementInfo;
        private Operation _currentStatementOperation;
        private bool _hasShownTutorial;
        /// <summary>
        /// While set, SetSubmitButtonActive leaves the button as it is.
        /// </summary>
        private bool _isSubmitButtonLocked;
        private Coroutine _hideStatementTextAfterSecondsCoroutine;
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            // OnInit runs before any listener is registered and before the first hyperstep is
            // loaded.
            OnInit();
            
            EventManager.AddListener<StatementSolvedEvent>(OnStatementSolved);
            EventManager.AddListener<AdditionSolvedEvent>(OnAdditionSolved);
            // Cleared before LoadHyperStep so the abstract tutorial can show on the first
            // qualifying pack.
            _hasShownTutorial = false;
            LoadHyperStep();
            _amWidget.GridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
            // HelpController is still null during the LoadHyperStep call above, so the statement
            // info is passed here instead.
            HelpController = new AMHelpController(this, HelpComponent, _rakeController,_modelType);
            HelpController.SetStatementInfo(_currentStatementInfo,_currentStatementOperation);

            Keyboard.OnOpen += OnOpenKeyboard;
            Keyboard.OnClose += OnCloseKeyboard;
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener<StatementSolvedEvent>(OnStatementSolved);
            _amWidget.GridGenerator.MultiplicationSolvedEvent.RemoveListener(OnMultiplicationSolved);
            EventManager.RemoveListener<AdditionSolvedEvent>(OnAdditionSolved);
            EventManager.RemoveListener<SignsFillRefreshedEvent>(OnSignsFillRefreshed);
            _tractorController.OnAnimationFinished -= OnTractorAnimationFinished;
            
            Keyboard.OnOpen -= OnOpenKeyboard;
            Keyboard.OnClose -= OnCloseKeyboard;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the widget, help, rake, keyboard and submit button to their start state, and
        /// clears the multiplication flag only when the statement changes.
        /// </summary>
        public void ResetToBase(bool statementChange = false)
        {
            IsStatementSolved = false;
            _amWidget.ResetToBase(statementChange);
            HelpController.Reset();
            _rakeController.Reset();
            Keyboard.CloseAnimatedNumericKeyboard();
            SetSubmitButtonActive(false);
            _amWidget.BackButtonController.HideButton();

            if (statementChange) _solvedMultiplicationHyperstep = false;
        }

        /// <summary>
        /// Hides the base NextStep, calls it with false and then sets CurrentStep back to 0.
        /// </summary>
        public new void NextStep()
        {
            base.NextStep(false);
            CurrentStep = 0;
        }

        /// <summary>
        /// A pending hide is stopped and the current text closed at once, then the new text is set
        /// and a fresh three second hide is started, so only one hide timer runs at a time.
        /// </summary>
        public void SetStatementText(string translatorId,string[] parameters = null)
        {
            var statementText = StatementTextComponent;

            if (_hideStatementTextAfterSecondsCoroutine != null)
            {
                HideStatementText();
                StopCoroutine(_hideStatementTextAfterSecondsCoroutine);
            }

            // The parameters are stored on the translator and passed to SetImmediate in the same
            // expression.
            statementText.Translator.SetImmediate(translatorId, statementText.Translator.Parameters = parameters);
            _hideStatementTextAfterSecondsCoroutine = StartCoroutine(CallAfterSeconds(STATEMENT_TEXT_HIDE_WAIT_TIME, HideStatementText));
        }
        
        public void LockSubmitButton(bool lockButton)
        {
            _isSubmitButtonLocked = lockButton;
        }

        public void SetSubmitButtonActive(bool active)
        {
            if (!_isSubmitButtonLocked)
            {
                SubmitButton.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Only raises the step: with CurrentStep 2, a request of 1 keeps 2 and a request of 4
        /// gives 4.
        /// </summary>
        public void SetStepRequest(int stepRequest)
        {
            CurrentStep = Mathf.Max(CurrentStep, stepRequest);
        }
        
        /// <summary>
        /// Stops at MaxSteps: with MaxSteps 3 and CurrentStep 3 the step stays 3.
        /// </summary>
        public void IncreaseStepRequest()
        {
            CurrentStep = Mathf.Clamp(CurrentStep + 1, 0, MaxSteps);
        }
        #endregion

        #region Getters
        public AMController AMWidget => _amWidget;
        public AMHelpController HelpController { get; private set; }
        public bool IsStatementSolved { get; private set; }
        public new int CurrentHyperStep => base.CurrentHyperStep;
        #endregion
        
        #region Protected methods
        protected override void LoadStatement()
        {
            base.LoadStatement();
        }

        protected override void LoadHyperStep()
        {
            base.LoadHyperStep();

            // Setup runs only for a new statement or while paused; other hypersteps of the same
            // statement keep the current grid.
            if (CurrentStatement != _thisStatement || IsPaused)
            {
                // The first statement (index 0) skips the reset unless the applet is paused.
                if (CurrentStatement > 0 || IsPaused) ResetToBase(true);

                // While paused the statement and operation already drawn are kept, so no new
                // random operation is picked.
                if (!IsPaused)
                {
                    _thisStatement = CurrentStatement;

                    // Statement settings are chosen by pack index, not by statement index.
                    _currentStatementInfo = _statements[CurrentPack];
                    _currentStatementOperation = _currentStatementInfo.RandomizeOperation();
                }

                SetSubmitButtonActive(false);
                
                bool noFieldRequired = false;
                if (_modelType == AMController.ModelType.Abstract)
                {
                    // Added again on every abstract load that reaches here, so the submit button
                    // follows whether the signs are filled.
                    EventManager.AddListener<SignsFillRefreshedEvent>(OnSignsFillRefreshed);
                    // Only packs 0 to 3 have a tutorial, and it shows at most once for this
                    // applet's lifetime.
                    bool showTutorial = CurrentPack is 0 or 1 or 2 or 3;
                    if (!_hasShownTutorial && showTutorial)
                    {
                        _hasShownTutorial = true;
                        // The tutorial replaces the random statement with a 10 by 10 grid limit
                        // and a fixed operation for the pack.
                        _currentStatementInfo = new Statement { maxGridsInColumns = 10, maxGridsInRows = 10 };
                        int operator1 = 76, operator2 = 5;
                        if (CurrentPack == 0) { operator1 = 76 ; operator2 = 5; }
                        if (CurrentPack == 1) { operator1 = 34 ; operator2 = 58; }
                        if (CurrentPack == 2) { operator1 = 317; operator2 = 6; }
                        if (CurrentPack == 3) { operator1 = 125; operator2 = 49; }
                        _currentStatementOperation = new Operation { operator1 = operator1, operator2 = operator2 };

                        ShowAbstractTutorial();
                        // Passed to the widget's Init so the tutorial statement is set up with
                        // noFieldRequired.
                        noFieldRequired = true;
                    }
                }
                else ShowAnimatedTutorial();

                // Operands are converted to translator ids and passed as the two parameters of the
                // statement text.
                SetStatementText("C104",new string[]
                {
                    Core.TranslationModule.Components.TextTranslator.ValueToId(_currentStatementOperation.operator1.ToString(), true),
                    Core.TranslationModule.Components.TextTranslator.ValueToId(_currentStatementOperation.operator2.ToString(), true),
                });

                _amWidget.Init(_currentStatementOperation, _modelType,noFieldRequired,this);
                
                // Null on the first load from Start; Start sets the info itself right after.
                HelpController?.SetStatementInfo(_currentStatementInfo,_currentStatementOperation);
            }
        }
        public override void OnSubmitButtonClick()
        {
            // Only raises an event, while the base submit runs from the solved, tractor and
            // multiplication handlers.
            EventManager.TriggerEvent(new SubmitButtonClickedEvent());
        }

        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);
            HelpController.ManageHelpRequest();
        }

        protected override void OnPackIsReset()
        {
            base.OnPackIsReset();
            // A pack reset is treated as a statement change, so the multiplication flag is cleared
            // too.
            ResetToBase(true);
        }
        #endregion

        #region Event response methods
        private void OnMultiplicationSolved()
        {
            Keyboard.CloseAnimatedNumericKeyboard();
            // In abstract mode the button is left to OnSignsFillRefreshed.
            if (_modelType != AMController.ModelType.Abstract) SetSubmitButtonActive(false);

            // Once the widget has left multiplication mode, the first solve of the statement is
            // recorded as a correct answer and submitted.
            if (!_amWidget.IsInMultiplicationMode() && !_solvedMultiplicationHyperstep)
            {
                _solvedMultiplicationHyperstep = true;
                LastResult = true;
                base.OnSubmitButtonClick();
            }

            // A single solved grid also reports success, even if the flag is already set, unless
            // the branch above has already submitted in this call.
            else if (_amWidget.IsGridSolved() && _amWidget.GetCurrentGrids().Count == 1)
            {
                _solvedMultiplicationHyperstep = true;
                LastResult = true;
                base.OnSubmitButtonClick();
            }
        }

        private void OnAdditionSolved(AdditionSolvedEvent e)
        {
            SetSubmitButtonActive(false);
            Keyboard.CloseAnimatedNumericKeyboard();
        }
        private void OnStatementSolved(StatementSolvedEvent e)
        {
            IsStatementSolved = true;
            // Help is turned off once the statement is solved.
            base.HelpComponent.CurrentState = UIHelpComponentPro.State.disabled;

            foreach (var fullgrid in _amWidget.GetCurrentGrids())
            {
                var allGridElements = fullgrid.GetElements();
                // The first element's decoration decides the wagon sprite for the whole grid, so
                // each grid needs at least one element.
                var texture = allGridElements[0].Decoration.SolvedTexture;
                // When no solved sprite is set, one is built from the solved texture covering all
                // of it, with its pivot in the centre.
                var sprite = allGridElements[0].Decoration.SolvedSprite ??
                             Sprite.Create(allGridElements[0].Decoration.SolvedTexture, 
                                 new Rect(Vector2.zero,new Vector2(texture.width, texture.height)), new Vector2(0.5f,0.5f));
                var targetSprite = sprite;
                List<GameObject> gameObjects = new List<GameObject>();
                
                foreach (var element in allGridElements)
                {
                    // Each element hands over either its single plant image or its tiled plant
                    // images, depending on which is visible.
                    var gameObjectsToParent = element.View.IsPlantImageVisible ?
                        new List<GameObject> { element.View.PlantImageGO } : element.View.TiledPlantImageGOs;
                    gameObjects.AddRange(gameObjectsToParent);
                }
                _tractorController.AddFruitWagon(gameObjects,targetSprite);
            }
            
            // The swap to selected images is hooked only for models that are not concrete.
            if (_amWidget.ThisModelType != AMController.ModelType.Concrete)
            {
                _tractorController.OnMagnetStarted += ShowSelectedImages;
            }
            _tractorController.OnAnimationFinished += OnTractorAnimationFinished;
            _tractorController.Show();
            
            // Removes itself on the first magnet start, so the images are swapped only once for
            // each solve.
            void ShowSelectedImages()
            {
                _tractorController.OnMagnetStarted -= ShowSelectedImages;
                foreach (var fullgrid in _amWidget.GetCurrentGrids())
                {
                    foreach (var element in fullgrid.GetElements())
                    {
                        element.View.HideFullImage();
                        element.View.ShowSelectedImage();
                    }
                
                }  
            }
        }

        /// <summary>
        /// Unsubscribes before submitting so a later animation does not submit this statement
        /// again.
        /// </summary>
        private void OnTractorAnimationFinished()
        {
            _tractorController.OnAnimationFinished -= OnTractorAnimationFinished;
            LastResult = true;
            base.OnSubmitButtonClick();
        }

        private void ShowAnimatedTutorial()
        {
            // Waiting for the end of the frame lets Start assign HelpController before the
            // tutorial uses it.
            StartCoroutine(ShowAnimatedTutorialAtEndOfFrame());
        } 
        private void ShowAbstractTutorial()
        {
            StartCoroutine(ShowAbstractTutorialNextFrame());
        }

        private IEnumerator ShowAnimatedTutorialAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            HelpController.ShowAnimatedDragTutorial();
        }

        private IEnumerator ShowAbstractTutorialNextFrame()
        {
            // Waits one frame before showing the abstract tutorial.
            yield return null;
            HelpController.ShowAbstractTutorial();
        }

        private void OnSignsFillRefreshed(SignsFillRefreshedEvent e)
        {
            SetSubmitButtonActive(e.AreSignsFilled);
        }

        /// <summary>
        /// Clears the stored handle after the callback so SetStatementText will not stop a
        /// coroutine that has already finished.
        /// </summary>
        private IEnumerator CallAfterSeconds(float waitTimeInSeconds, Action callback)
        {
            yield return new WaitForSeconds(waitTimeInSeconds);
            callback?.Invoke();
            _hideStatementTextAfterSecondsCoroutine = null;
        }

        private void HideStatementText()
        {
            StatementTextComponent.ClosePanelText(false);
        }

        private void OnCloseKeyboard() {}
        private void OnOpenKeyboard() {}
        #endregion
    }
}
