/*
 * Runs one estimation applet. Start picks a statement type from the _isA150 flag and CurrentPack,
 * wires the statement to this controller, and loads it once the UI unlocks. On submit, the
 * statement scores the player's estimate, the florigone reacts, and LastResult and the per-outcome
 * counters are updated. After a three-second pause the base class finishes the step. Help
 * triggered by the helper splits the numeric line into vertical divisions for the current pack and
 * marks the attempt as helped, which A146Metrics uses to choose its with-help counters. The
 * getters expose the scene elements so the statement and A146Tutorial can drive them.
 */
using System.Collections;
using static Definitions.General;
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    using Core.Game.Entities.SessionsModule;
    using Core.UI.Components;
    using Core.Contents;

    public class A146Controller : Applet
    {
        [SerializeField] private A146Tutorial _tutorial;
        /// <summary>
        /// When true, Start builds A150 statements and may swap in A150Part2Metrics; the fields
        /// under the A150 header serve that mode.
        /// </summary>
        [SerializeField] private bool _isA150;

        [Header("Elements")]
        [SerializeField] private TextMeshProUGUI _statementNumberText;
        [SerializeField] private TextMeshProUGUI _playerNumberText;
        [SerializeField] private InputNumberController _inputNumberController;
        [SerializeField] private NumericLineController _numericLineController;
        [SerializeField] private FlorigoneController _florigoneController;
        [SerializeField] private WateringCanController _wateringCanController;

        [Header("A150")]
        [SerializeField] private Chronometer _chronometer;
        [SerializeField] private NumericLineColoredController _numericLineColoredController;

        private StatementBase _statement;
        /// <summary>
        /// Starts as A146Metrics and is replaced in Start for the second A150 part; its dictionary
        /// is filled only after that choice is made.
        /// </summary>
        private A146Metrics _metrics = new A146Metrics();

        private const float NEWT_WAIT_ANIMATION = 3f;
        private bool _helpUsed;
        
        #region Getters

        public NumericLineController NumericLineController => _numericLineController;

        public TextMeshProUGUI StatementNumberText => _statementNumberText;
        public TextMeshProUGUI PlayerNumberText => _playerNumberText;

        public InputNumberController InputNumberController => _inputNumberController;
        public FlorigoneController FlorigoneController => _florigoneController;
        public WateringCanController WateringCanController => _wateringCanController;
        public Chronometer Chronometer => _chronometer;
        public NumericLineColoredController NumericLineColoredController => _numericLineColoredController;
        public A146Tutorial A146Tutorial => _tutorial;

        public float StatementNumber => _statement.StatementNumber;

        public bool LastStatementResult => LastResult;

        #endregion

        /// <summary>
        /// The UI is unlocked and the help flag cleared before the load is deferred; the coroutine
        /// polls UI.IsLocked every frame and loads the statement only once it reads false.
        /// </summary>
        protected override void LoadStatement()
        {
            base.LoadStatement();
            UnLockUI();
            _helpUsed = false;
            StartCoroutine(LoadStatementWhenUIUnlocked());
        }

        private IEnumerator LoadStatementWhenUIUnlocked()
        {
            while (UI.IsLocked)
            {
                yield return null;
            }

            _statement.LoadStatement();

            // A freshly loaded statement starts with submit locked; A146Tutorial.SubmitTutorial is
            // one place that unlocks it.
            if (!UI.SubmitButton.IsLocked)
            {
                UI.SubmitButton.Lock();
            }
        }

        public override void OnSubmitButtonClick()
        {
            LockUI();

            _statement.OnSubmit();
            _florigoneController.FlorigoneReaction(_statement.EstimationCorrection);
            // Only outcomes other than BAD and ACCEPTABLE count as correct, so GREAT and GOOD set
            // LastResult true; A146Tutorial.EndTutorial reads it through LastStatementResult.
            LastResult = _statement.EstimationCorrection != StatementValidator.EstimationType.BAD
                         && _statement.EstimationCorrection != StatementValidator.EstimationType.ACCEPTABLE;
            _metrics.AddMetric(_statement.EstimationCorrection, _helpUsed);
            StartCoroutine(NewtAnimation());
        }

        /// <summary>
        /// Waits NEWT_WAIT_ANIMATION (3 s) after the florigone reaction, then clears the help
        /// divisions and sets CurrentStep to MaxSteps before the base submit handling runs.
        /// </summary>
        IEnumerator NewtAnimation()
        {
            yield return new WaitForSeconds(NEWT_WAIT_ANIMATION);
            _numericLineController.RemoveVerticalLines();
            CurrentStep = MaxSteps;
            base.OnSubmitButtonClick();
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // Only help requested through the helper counts; any other call returns without
            // marking help, dividing the line or calling the base.
            if (!calledByHelper) return;
            _helpUsed = true;
            _numericLineController.VerticalLinesDivisionBy(_statement.GetNumberVerticalLinesByPack(CurrentPack));

            base.HelpAction(calledByHelper);
        }

        public void DisableHelp()
        {
            HelpComponent.CurrentState = UIHelpComponentPro.State.disabled;
        }

        public void EnableHelp()
        {
            HelpComponent.CurrentState = UIHelpComponentPro.State.idle;
        }

        protected override UserAppletMetrics SetMetrics(UserAppletMetrics metric)
        {
            return _metrics.CreateMetricsDictionary(metric);
        }

        private void Start()
        {
            OnInit();

            LockUI();

            if (!_isA150)
            {
                // A146 packs below 7 use StatementA146Part1 and packs from 7 on use Part2; pack 6
                // gets Part1 and pack 7 gets Part2.
                if (CurrentPack < 7)
                {
                    _statement = new StatementA146Part1();
                }
                else
                {
                    _statement = new StatementA146Part2();
                }
            }
            else
            {
                // A150 asks a Part1 statement whether it owns CurrentPack, so its packs are
                // initialized before ContainsPack; the shared step below calls InitializePacks on
                // it again.
                var statementA150Part1 = new StatementA150Part1();

                statementA150Part1.InitializePacks();

                if (statementA150Part1.ContainsPack(CurrentPack))
                {
                    _statement = statementA150Part1;
                    ChangeHelpsComposition(1);
                }
                else
                {
                    _statement = new StatementA150Part2();
                    ChangeHelpsComposition(0);
                    // The metrics object is swapped before InitializeDictionary at the end of
                    // Start; swapping after that call would leave the new dictionary null and
                    // AddMetric would throw.
                    _metrics = new A150Part2Metrics();
                }
            }

            _statement.InitializePacks();
            // Gives the statement this controller's elements before LoadStatement uses them.
            _statement.ActivityDependenciesHandling(this);
            _metrics.InitializeDictionary();

            LoadStatement();
        }
    }
}
