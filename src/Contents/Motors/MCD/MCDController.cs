/*
 * Runs the MCD motor on top of Applet. It picks an MCDState from a factory chosen by the variation
 * type, then loads each statement in order: reset the motor, build the interface and steps
 * configuration, generate a variation and set its text. Submit and help are routed to the current
 * state through the variation manager. Start must set up the manager and the steps handler before
 * the first LoadNextStatement. The state is created once, on the first statement, and reused for
 * every later one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Core.Contents;
using Contents.Motors.Shared;
using Definitions;

namespace Contents.Motors.MCD
{
    public class MCDController : Applet
    {
        /// <summary>
        /// Tag kinds compared by plain equality in MCDSet and MCDTag. Each Not value is its own
        /// member, distinct from the tag it negates.
        /// </summary>
        public enum TagsType
        {
            Big,
            Small,
            Red,
            Blue,
            Yellow,
            Triangle,
            Square,
            Circle,
            NotBig,
            NotSmall,
            NotRed,
            NotBlue,
            NotYellow,
            NotSquare,
            NotTriangle,
            NotCircle,
        }

        public enum VariationType
        {
            Tag,
            Card,
            CardTag,
        }

        /// <summary>
        /// Maps each variation type to the factory that builds its MCDState. UpdateCurrentStatement
        /// indexes this with the manager's current type, so a type missing here would throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<VariationType, IMCDStateFactory> _factories =
            new Dictionary<VariationType, IMCDStateFactory>
            {
                { VariationType.Tag, new MCDTagStateFactory() },
                { VariationType.Card, new MCDCardStateFactory() },
                { VariationType.CardTag, new MCDCardTagStateFactory() }
            };

        #region SerializeFields

        [SerializeField]
        private MCDScriptableDependencies _scriptableDependencies;
        [SerializeField]
        private MCDDependencies _dependencies;
        [SerializeField]
        private MCDCard _cardPrefab;
        [SerializeField]
        private MCDSet[] _sets;
        [SerializeField]
        private Transform _answerParent;
        [SerializeField]
        private HorizontalLayoutGroup _answersLayoutGroup;
        [SerializeField]
        private InterfaceReferences _interfaceReferences;
        #endregion

        #region Fields
        private MCDState _currentState;
        private readonly MCDVariationManager _variationsManager = new MCDVariationManager();

        private MCDStatement _statementConfiguration;
        public int CurrentVariation { get; private set; }
        private StepsHandler _stepsHandler;
        private StatementText _statementText;

        private bool IsHyperStepVariation { get; set; }
        #endregion

        private void ApplyInterfaceConfiguration()
        {
            _interfaceReferences.ApplyInterfaceConfiguration(_statementConfiguration.InterfaceConfiguration);
        }

        private void ApplyStepsConfiguration()
        {
            _stepsHandler.ApplyStepsConfiguration(_statementConfiguration.StepsConfiguration);
        }

        /// <summary>
        /// When the answer is wrong on the final step, the base submit is skipped and the state
        /// shows its last-step help instead. Every other case goes through the base handling with
        /// LastResult already set.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LastResult = IsInputOk();
            if (!LastResult && CurrentStep == MaxSteps)
            {
                _currentState.HelpAction(CurrentStep, true);
                return;
            }
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// Skips the input check and the last-step help above and calls the base submit directly.
        /// </summary>
        public void ManualSubmit()
        {
            base.OnSubmitButtonClick();
        }

        public void EnableSubmit(bool enable)
        {
            SubmitButton.gameObject.SetActive(enable);
        }

        private bool IsInputOk()
        {
            return _currentState.IsInputOk();
        }

        private void DetermineFirstStatementCall()
        {
            if (IsHyperStepVariation)
            {
                LoadHyperStep();
                return;
            }
            LoadStatement();
        }

        /// <summary>
        /// Start has already run LoadNextStatement for the first statement, so only later
        /// statements rebuild the variation here.
        /// </summary>
        protected override void LoadStatement()
        {
            if (!IsFirstStatement)
            {
                LoadNextStatement();
            }
            base.LoadStatement();
        }

        protected override void LoadHyperStep()
        {
            if (!IsFirstStatement)
            {
                LoadNextStatement();
            }
            base.LoadHyperStep();
        }

        /// <summary>
        /// Order matters. The motor is reset first, then UpdateCurrentStatement builds
        /// _statementConfiguration, which the interface and steps calls read. The statement text is
        /// read only after GenerateVariation has run.
        /// </summary>
        private void LoadNextStatement()
        {
            ResetMotor();
            UpdateCurrentStatement();
            ApplyInterfaceConfiguration();
            ApplyStepsConfiguration();

            _variationsManager.GenerateVariation();
            ApplyStatementText();

            // ResetMotor enabled the layout group so the new answers are laid out. The coroutine
            // turns it off again once the frame ends.
            StartCoroutine(WaitForNextFrame());
            base.LoadStatement();
        }

        private void ApplyStatementText()
        {
            _statementText = _variationsManager.SetStatementText();
            SetStatementText(_statementText.Id, _statementText.Parameters);
        }

        private void UpdateCurrentStatement()
        {
            // The state is created, initialised and handed to the manager only on the first
            // statement. Later statements keep it and only rebuild the configuration.
            if (IsFirstStatement)
            {
                // Variation is parsed as an int, so a Variation string that is not numeric throws
                // FormatException here.
                CurrentVariation = int.Parse(Variation);
                _variationsManager.InitializeVariation();
                _currentState = _factories[_variationsManager.GetCurrentVariationType()].Generate(this, _cardPrefab, _sets, _answerParent);
                _currentState.InitState();
                _variationsManager.SetVariationState(_currentState);
            }
            _statementConfiguration = new MCDStatement(_variationsManager.ConfigureInterface(), _variationsManager.ConfigureSteps());
        }

        private void ResetMotor()
        {
            EnableSubmit(true);
            _variationsManager.ResetStatement();
            _answersLayoutGroup.enabled = true;
        }

        /// <summary>
        /// Waiting for the end of the frame lets the layout group position the answers before it is
        /// disabled. The tutorial runs only on the first statement.
        /// </summary>
        private IEnumerator WaitForNextFrame()
        {
            yield return new WaitForEndOfFrame();
            _answersLayoutGroup.enabled = false;
            if(IsFirstStatement) {
                _variationsManager.Tutorial();
            }
        }

        /// <summary>
        /// calledByHelper is ignored. Help always goes to the manager with isLastStep false; the
        /// last-step case is handled in OnSubmitButtonClick.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            _variationsManager.HelpAction(CurrentStep, false);
        }

        /// <summary>
        /// Flags, manager dependencies and _stepsHandler are set before OnInit and the first
        /// LoadNextStatement, because ApplyStepsConfiguration uses _stepsHandler.
        /// </summary>
        public void Start()
        {
            IsMotor = true;
            IsAutoGeneratedStatements = true;
            _variationsManager.Init(_dependencies, _scriptableDependencies);
            _stepsHandler = new StepsHandler(this);
            GenerateDevtoolVariations();
            OnInit();
            LoadNextStatement();
            DetermineFirstStatementCall();
        }

        public void OnDestroy()
        {
            _variationsManager.ResetStatement();
        }

        /// <summary>
        /// Only debug builds add the manager's extra variation ids to Variations.
        /// </summary>
        private void GenerateDevtoolVariations()
        {
            if (!Debug.isDebugBuild)
            {
                return;
            }
            var variationIds = _variationsManager.GetDevtoolVariationIds();
            foreach (var variationId in variationIds)
            {
                Variations.Add(variationId);
            }
        }
    }
}
