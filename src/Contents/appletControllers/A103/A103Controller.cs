/*
 * Runs a two-stage long-division activity. In hyperstep 0 the dividend is split into a
 * decomposition, and each part is divided by the same divisor on its own Mac screen. In hyperstep
 * 1 the whole division is solved on the main screen while the Macs are shown solved. Start wires
 * Mac and main-screen selection events to hint handlers and loads the first hyperstep, and Update
 * shows the submit button once the current stage's inputs are filled. A submit runs
 * ResultCoroutine, which checks the inputs, updates counters for MultipleChoice or ToWrite
 * statements and hands over to the base Applet. On the first statement of packs 0 and 1, a
 * scripted walk-through replaces direct setup, with each stage chained to the end of the previous
 * help clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;
using Core.TranslationModule.Components;
using Core.UI.Components;
using Core.UI.Others;
using Core.Game;
using Core.Game.Entities.SessionsModule;
using TMPro;
using Contents.AppletControllers.A103;
using Contents.AppletControllers.A103.A104;

namespace Contents.AppletControllers.A103
{
    /// <summary>
    /// Builds on Applet for hyperstep flow, submit handling, help and UI, and overrides
    /// LoadHyperStep, OnSubmitButtonClick, HelpAction and SetMetrics.
    /// </summary>
    public class A103Controller : Applet
    {
        /// <summary>
        /// Pool of Mac screens: entry i takes decomposition value i as its dividend, and only the
        /// first ActiveMacs entries are used for a statement, so the pool size caps how many parts
        /// a decomposition may have.
        /// </summary>
        [SerializeField]
        private List<Mac> _macs;
        [SerializeField]
        private UnityEngine.AudioClip _errorSound;
        [SerializeField]
        private MainScreen _mainScreen;
        [SerializeField]
        private GameObject _tutorialBtn;
        [SerializeField]
        private GameObject _handClickAnimation;
        [SerializeField]
        private GameObject _tutorialHandClickAnimation;
        [SerializeField]
        private SoundTranslator _helpBufferSoundTranslator;
        [SerializeField]
        private MacsGridController _macsParent;
        [SerializeField]
        private A104Manager _a104Manager;

        /// <summary>
        /// Created in Start around the tutorial button; EndTutorial and
        /// ShowMainDivisionDecomposedWithDelay give it a callback through SetCurrentStep.
        /// </summary>
        private Scripts.Utils.TutorialController _tutorial;
        /// <summary>
        /// True by default; Start keeps it true only for packs 0 and 1, and LoadHyperStep turns it
        /// off once any statement other than the first is loaded.
        /// </summary>
        public bool _tutorialMode = true;
        /// <summary>
        /// Number of parts in the current decomposition, set in GenerateStatement; it bounds every
        /// loop over _macs and over the main screen's decomposition fields.
        /// </summary>
        public int ActiveMacs { get; set; }
        public StatementGenerator StatementGenerator { get; private set; }
        public StatementGenerator.Statement Statement { get; private set; }

        /// <summary>
        /// HelpAction sets _hs1HelpUsed at hyperstep 0 and _hs2HelpUsed at hyperstep 1, and
        /// _hs1Solved marks a correct hyperstep-0 submit; ResetStatement clears all three, so they
        /// describe the current statement only.
        /// </summary>
        private bool _hs2HelpUsed = false;
        private bool _hs1HelpUsed = false;
        private bool _hs1Solved = false;

        #region Metrics

        /// <summary>
        /// Counter keys for MultipleChoice statements; the H1 entries are counted at hyperstep 0
        /// and the H2 entries at hyperstep 1.
        /// </summary>
        private enum A104_1Metric
        {
            H1SolvedNoHelp,         // 0
            H1SolvedHelp,           // 1
            H2SolvedNoHelp,         // 2
            H2SolvedHelp,           // 3
            Selected1stDecomposition, //  4
            Selected2ndDecomposition, //  5
            Selected3rdDecomposition, //  6
            Selected4thDecomposition, //  7
            NoH1NoH2Solved,           //  8
            PlusValue
        }
        /// <summary>
        /// Nothing resets these counts, so they accumulate across statements, and SetMetrics writes
        /// out every value, including the fixed 10 of PlusValue.
        /// </summary>
        private Dictionary<A104_1Metric, int> _a104_1Metrics = new Dictionary<A104_1Metric, int>
        {
            [A104_1Metric.H1SolvedNoHelp] = 0,
            [A104_1Metric.H1SolvedHelp] = 0,
            [A104_1Metric.H2SolvedNoHelp] = 0,
            [A104_1Metric.H2SolvedHelp] = 0,
            [A104_1Metric.Selected1stDecomposition] = 0,
            [A104_1Metric.Selected2ndDecomposition] = 0,
            [A104_1Metric.Selected3rdDecomposition] = 0,
            [A104_1Metric.Selected4thDecomposition] = 0,
            [A104_1Metric.NoH1NoH2Solved] = 0,
            [A104_1Metric.PlusValue] = 10,
        };


        /// <summary>
        /// Counter keys for ToWrite statements: H0 entries grade the hyperstep-0 decomposition, H1
        /// entries the hyperstep-0 result and H2 entries the hyperstep-1 result.
        /// </summary>
        private enum A104_2Metric
        {
            H0OptimalDecomposition, //  0
            H0NonOptimalButCorrectDecomposition, //  1
            H0CorrectDecompositionWithHelp, //  2
            H0WrongDecomposition, //  3
            H1SolvedNoHelp, //  4
            H1SolvedHelp, //  5
            H1NonSolved, //  6
            H2SolvedNoHelp, //  7
            H2SolvedHelp, //  8
            H2NonSolved, //  9
            PlusValue
        }
        /// <summary>
        /// Like the MultipleChoice counters, these persist across statements; PlusValue starts at 0
        /// and nothing in this class increments it.
        /// </summary>
        private Dictionary<A104_2Metric, int> _a104_2Metrics = new Dictionary<A104_2Metric, int>
        {
            [A104_2Metric.H0OptimalDecomposition] = 0,
            [A104_2Metric.H0NonOptimalButCorrectDecomposition] = 0,
            [A104_2Metric.H0CorrectDecompositionWithHelp] = 0,
            [A104_2Metric.H0WrongDecomposition] = 0,
            [A104_2Metric.H1SolvedNoHelp] = 0,
            [A104_2Metric.H1SolvedHelp] = 0,
            [A104_2Metric.H1NonSolved] = 0,
            [A104_2Metric.H2SolvedNoHelp] = 0,
            [A104_2Metric.H2SolvedHelp] = 0,
            [A104_2Metric.H2NonSolved] = 0,
            [A104_2Metric.PlusValue] = 0,
        };
        #endregion
            

        public MainScreen MainScreen { get { return _mainScreen; } }
        public Core.UI.Components.UIHelpComponentPro HelpComponentPro { get { return HelpComponent; } }

        // Use this for initialization
        private void Start()
        {
            OnInit();
            // Tutorial mode survives only if it is already on and the pack is 0 or 1; for example,
            // pack 2 switches it off even though the field defaults to true.
            if (_tutorialMode && (CurrentPack == 0 || CurrentPack == 1))
                _tutorialMode = true;
            else
                _tutorialMode = false;

            StatementGenerator = new StatementGenerator();
            _tutorial = new Scripts.Utils.TutorialController(_tutorialBtn.GetComponent<Button>());

            // The submit button starts hidden; Update shows it once the required inputs are
            // filled.
            UI.SubmitButton.gameObject.SetActive(false);
            // LoadHyperStep unlocks pause when it leaves tutorial mode.
            UI.PauseButtonComponent.Lock();

            // Every Mac in the pool is wired here, active or not, so the hint handlers fire for
            // whichever Mac has a field selected.
            foreach (Mac mac in _macs)
            {
                mac.OnQuotientInputSelected += Mac_QuotientSelected;
                mac.OnReminderInputSelected += Mac_ReminderSelected;
            }
            _mainScreen.OnQuotientInputSelected += MainScreen_QuotientSelected;
            _mainScreen.OnReminderInputSelected += MainScreen_ReminderSelected;

            // When the Mac container's animation ends, MacsParent_OnMacParentAnimationEnds fills
            // the Macs if the container is in its Mac view.
            _macsParent.OnMacParentAnimationEnds += MacsParent_OnMacParentAnimationEnds;


            LoadHyperStep();
        }

        void Update()
        {
            // Runs every frame: hyperstep 0 needs every active Mac filled and hyperstep 1 needs
            // every main-screen field filled; with ActiveMacs at 0 the Mac check returns true.
            bool allMacsInputsFilled = CurrentHyperStep == 0 ? AreActiveMacsInputsFilled() : !_mainScreen.IsAnyEmptyField();

            // The hand pointer shows only on the first statement with inputs filled and submit
            // unlocked, so it hides while ResultCoroutine holds the button locked.
            if (_tutorialMode)
                _handClickAnimation.SetActive(allMacsInputsFilled && IsFirstStatement && !SubmitButton.IsLocked);

            // Visibility follows the filled state every frame, so clearing a field hides the
            // submit button again.
            SubmitButton.gameObject.SetActive(allMacsInputsFilled);
        }

        /// <summary>
        /// Leaves tutorial mode on any statement after the first. After the base step change,
        /// hyperstep 0 builds a new statement and hyperstep 1 shows the full main division with
        /// every active Mac solved; in tutorial mode the scripted help then starts.
        /// </summary>
        protected override void LoadHyperStep()
        {

            if (_tutorialMode && !IsFirstStatement)
            {
                _tutorialMode = false;
                UI.PauseButtonComponent.Unlock();
                if (_tutorialHandClickAnimation.activeSelf)
                    _tutorialHandClickAnimation.SetActive(false);
            }
            else if (_tutorialMode && IsFirstStatement)
            {
                // During the first tutorial statement, DisableHelp keeps help disabled until a
                // later step detaches it; each call through here attaches it once more.
                HelpComponent.OnStatusChanges += DisableHelp;
            }


            base.LoadHyperStep();

            switch (CurrentHyperStep)
            {
                case 0:
                    // Reset comes first so the previous statement's fly boxes and Mac screens are
                    // cleared before GenerateStatement builds new ones.
                    ResetStatement();
                    GenerateStatement();
                    break;

                case 1:
                    _mainScreen.ShowDivision(ScreenDivision.DivisionFormat.Full);
                    if (!_tutorialMode)
                    {
                        _mainScreen.Focus();
                    }

                    for (int i = 0; i < ActiveMacs; i++)
                    {
                        // The active Macs show their solutions, so their quotients stay visible
                        // while the main screen is worked.
                        _macs[i].Solve();
                    }

                    switch (Statement.ActivityMode)
                    {
                        case ActivityMode.MultipleChoice:
                        case ActivityMode.ToWrite:
                            // The back button is hidden for hyperstep 1; SetStatementMacsCoroutine
                            // shows it again when the Macs are filled.
                            _a104Manager.ShowBackBtn(false);
                            break;

                        case ActivityMode.Given:
                            break;
                    }
                    break;
            }

            if (_tutorialMode)
                StartTutorial();

        }

        /// <summary>
        /// Starts the scripted help for the current hyperstep and locks the help and sound buttons,
        /// which EndTutorial1Action or EndTutorial2Action unlock. Hyperstep 0 waits for the
        /// statement audio to end; hyperstep 1 sets its text and starts the quotient animation at
        /// once. The exact and inexact branches differ only in how the hyperstep-1 text is shown.
        /// </summary>
        void StartTutorial()
        {
            if (_mainScreen.IsExactDivision)
            {
                switch (CurrentHyperStep)
                {
                    case 0:
                        StatementTextComponent.SoundTranslator.OnClipsArePlayed += Tutorial_ShowFirstSentence;
                        break;

                    case 1:
                        SetHelpText("S3444", null, UIBaffle.BaffleType.vertical);
                        OnHyperStep2TutorialTextIsReaded();
                        break;
                }
            }
            else
            {
                switch (CurrentHyperStep)
                {
                    case 0:
                        StatementTextComponent.SoundTranslator.OnClipsArePlayed += Tutorial_ShowFirstSentence;
                        break;

                    case 1:
                        HelpComponent.ShowHelpText("S3444", null, UIBaffle.BaffleType.vertical);
                        OnHyperStep2TutorialTextIsReaded();
                        break;
                }
            }

            HelpComponent.Lock();
            UI.SoundButton.Lock();
        }

        void SetStatementTextAndAudio()
        {
            // Picks the statement text by mode; only ToWrite passes a parameter, the dividend as a
            // text id.
            switch (Statement.ActivityMode)
            {
                case ActivityMode.Given:
                    StatementTextComponent.Translator.SetImmediate("S3405");
                    break;

                case ActivityMode.MultipleChoice:
                    StatementTextComponent.Translator.SetImmediate("S4062");
                    break;

                case ActivityMode.ToWrite:
                    StatementTextComponent.Translator.SetImmediate("C289", new string[] { TextTranslator.ValueToId(Statement.Dividend) });
                    break;
            }
        }

        /// <summary>
        /// Clears the per-statement help flags, removes MultipleChoice fly boxes and hides the Mac
        /// container, then resets and hides every Mac in the pool, not only the active ones. The
        /// mode switch is skipped on the first call, before any Statement exists.
        /// </summary>
        void ResetStatement()
        {
            _hs2HelpUsed = false;
            _hs1HelpUsed = false;
            _hs1Solved = false;

            if (Statement != null)
            {
                switch (Statement.ActivityMode)
                {

                    case ActivityMode.Given:
                        break;

                    case ActivityMode.MultipleChoice:
                        _a104Manager.DestroyFlyBoxes();
                        _macsParent.gameObject.SetActive(false);
                        break;

                    case ActivityMode.ToWrite:
                        break;

                }
            }

            foreach (Mac mac in _macs)
            {
                mac.ResetScreen();
                mac.gameObject.SetActive(false);
            }

        }

        public override void OnSubmitButtonClick()
        {
            // Both pointer hands are hidden before the check coroutine starts.
            if (_handClickAnimation.activeSelf)
                _handClickAnimation.SetActive(false);
            if (_tutorialHandClickAnimation.activeSelf)
                _tutorialHandClickAnimation.SetActive(false);

            StartCoroutine(ResultCoroutine());
        }

        IEnumerator ResultCoroutine()
        {
            // Submit stays locked for the whole check, including up to four seconds of the
            // wrong-answer sequence, so a second press can't start another check.
            UI.SubmitButton.Lock();

            // Both checks also change screen state, colouring each checked screen Correct or
            // Incorrect.
            bool isInputOk = CurrentHyperStep == 0 ? IsInputOkHS0() : IsInputOkHS1();
            LastResult = isInputOk;
            // Only a wrong answer at hyperstep 1 on step 1 gets the error sound and then the
            // solved main screen, each held for two seconds before the base handler runs.
            if (CurrentHyperStep == 1 && CurrentStep == 1 && !isInputOk)
            {
                SoundManager.Instance.PlaySoundEffect(_errorSound, 1f);
                _mainScreen.SwitchState(ScreenDivision.State.Incorrect);

                yield return new WaitForSeconds(2.0f);

                _mainScreen.Solve();

                yield return new WaitForSeconds(2.0f);
            }

            // Given statements record no counters here.
            if (Statement.ActivityMode == ActivityMode.MultipleChoice)
            {
                SetStatementMetricsA104_1();
            }
            else if (Statement.ActivityMode == ActivityMode.ToWrite)
            {
                SetStatementMetricsA104_2();
            }

            // The counters above are updated from this submit's LastResult and help flags before
            // the base handler takes over.
            base.OnSubmitButtonClick();
            UI.SubmitButton.Unlock();
        }

        /// <summary>
        /// Updates the MultipleChoice counters from LastResult and the help flags, and writes them
        /// out through SetMetrics only on a hyperstep-1 submit that succeeded or followed help.
        /// Example: correct at hyperstep 0 without help, then wrong at hyperstep 1 without help;
        /// H1SolvedNoHelp goes up and nothing is written on the second submit.
        /// </summary>
        void SetStatementMetricsA104_1()
        {
            #region Métricas A104_1
            if (CurrentHyperStep == 1 && LastResult == true)
            {
                if (_hs2HelpUsed == true)
                    _a104_1Metrics[A104_1Metric.H2SolvedHelp]++;
                else
                    _a104_1Metrics[A104_1Metric.H2SolvedNoHelp]++;
            }

            if (CurrentHyperStep == 0 && LastResult == true)
            {
                // Read by the NoH1NoH2Solved check on the later hyperstep-1 submit of the same
                // statement.
                _hs1Solved = true;
                if (_hs1HelpUsed == true)
                    _a104_1Metrics[A104_1Metric.H1SolvedHelp]++;
                else
                    _a104_1Metrics[A104_1Metric.H1SolvedNoHelp]++;
            }

            if (CurrentHyperStep == 1)
            {
                if (LastResult == true || _hs2HelpUsed == true)
                {
                    // Counts the fly box the learner selected, even when the hyperstep-1 answer
                    // was wrong but help was used there.
                    switch (_a104Manager.SelectedFlyBox.DecompositionType)
                    {
                        case DecompositionSystem.First:
                            _a104_1Metrics[A104_1Metric.Selected1stDecomposition]++;
                            break;

                        case DecompositionSystem.Second:
                            _a104_1Metrics[A104_1Metric.Selected2ndDecomposition]++;
                            break;

                        case DecompositionSystem.Third:
                            _a104_1Metrics[A104_1Metric.Selected3rdDecomposition]++;
                            break;

                        case DecompositionSystem.Fourth:
                            _a104_1Metrics[A104_1Metric.Selected4thDecomposition]++;
                            break;

                    }

                    // Reached only when help was used at hyperstep 1 yet neither hyperstep was
                    // solved.
                    if (!_hs1Solved && !LastResult)
                        _a104_1Metrics[A104_1Metric.NoH1NoH2Solved]++;

                    SetMetrics(default);
                }
            }
            #endregion


        }
        /// <summary>
        /// Updates the ToWrite counters. At hyperstep 1 each submit counts as solved with help,
        /// solved without help, or not solved; at hyperstep 0 the result is counted the same way
        /// and the decomposition is graded from the fly-box helper's type and help flags.
        /// </summary>
        void SetStatementMetricsA104_2()
        {
            #region Métricas A104_2
            if (CurrentHyperStep == 1)
            {
                if (LastResult == true)
                {
                    if (_hs2HelpUsed == true)
                        _a104_2Metrics[A104_2Metric.H2SolvedHelp]++;
                    else
                        _a104_2Metrics[A104_2Metric.H2SolvedNoHelp]++;
                }
                else
                {
                    _a104_2Metrics[A104_2Metric.H2NonSolved]++;
                }
            }

            if (CurrentHyperStep == 0)
            {
                if (LastResult == true)
                {
                    _hs1Solved = true;
                    if (_hs1HelpUsed == true)
                        _a104_2Metrics[A104_2Metric.H1SolvedHelp]++;
                    else
                        _a104_2Metrics[A104_2Metric.H1SolvedNoHelp]++;
                }
                else
                {
                    _a104_2Metrics[A104_2Metric.H1NonSolved]++;
                }

                // Branch order decides the grade: First without help2 is optimal; another type
                // with neither help is correct but not optimal; another type with only help1 is
                // correct with help; anything with help2, First included, is wrong. Example:
                // Second type, help1 used, help2 not, lands in the third branch.
                if (_a104Manager.InputsFlyBox.DecompositionType == DecompositionSystem.First && _a104Manager.A104_2_help2Used == false)
                {
                    _a104_2Metrics[A104_2Metric.H0OptimalDecomposition]++;
                }
                else if (_a104Manager.InputsFlyBox.DecompositionType != DecompositionSystem.First && _a104Manager.A104_2_help2Used == false && _a104Manager.A104_2_help1Used == false)
                {
                    _a104_2Metrics[A104_2Metric.H0NonOptimalButCorrectDecomposition]++;
                }
                else if (_a104Manager.InputsFlyBox.DecompositionType != DecompositionSystem.First && _a104Manager.A104_2_help2Used == false)
                {
                    _a104_2Metrics[A104_2Metric.H0CorrectDecompositionWithHelp]++;
                }
                else if (_a104Manager.A104_2_help2Used == true)
                {
                    _a104_2Metrics[A104_2Metric.H0WrongDecomposition]++;
                }

            }

            // As with MultipleChoice, counters are written out only on a hyperstep-1 submit that
            // succeeded or followed help.
            if (CurrentHyperStep == 1)
            {
                if (LastResult == true || _hs2HelpUsed == true)
                {
                    SetMetrics(default);
                }
            }
            #endregion
        }
        /// <summary>
        /// Builds a new statement for the current pack and draws its division and decomposition on
        /// the main screen; ToWrite statements take GetDecomposition and the other modes a random
        /// decomposition. ActiveMacs is then sized from the decomposition.
        /// </summary>
        void GenerateStatement()
        {
            Statement = StatementGenerator.GenerateStatement(CurrentPack);
            _mainScreen.ResetScreen();
            _mainScreen.InitDivision(Statement.Divisor, Statement.Dividend);

            string decomposition = "";
            if (Statement.ActivityMode == ActivityMode.ToWrite)
                decomposition = StatementGenerator.GetDecomposition(Statement);
            else
                decomposition = StatementGenerator.GetA103RndDecomposition(Statement);

            _mainScreen.BuildDecomposition(decomposition);
            _mainScreen.TurnOnScreenAnimation();
            _mainScreen.ShowDivision(ScreenDivision.DivisionFormat.Minimal);
            _mainScreen.SwitchState(ScreenDivision.State.Ready);
            

            ActiveMacs = _mainScreen.DecompositionValues.Count;

            // All Macs are switched Off, including any left over from an earlier statement with
            // more parts.
            for (int i = 0; i < _macs.Count; i++)
            {
                _macs[i].SwitchState(ScreenDivision.State.Off);
            }

            // If the decomposition has more parts than the pool, for example 4 values for 3 Macs,
            // a new statement is drawn; the recursive call finishes the setup, so this call
            // returns at once.
            if (ActiveMacs > _macs.Count)
            {
                GenerateStatement();
                return;
            }

            // In tutorial mode nothing more is set up here; the walk-through chain calls
            // ShowDecomposition and SetMacs itself.
            if (!_tutorialMode)
            {
                switch (Statement.ActivityMode)
                {
                    case ActivityMode.Given:
                        // Given statements show the decomposition and fill the Macs straight away;
                        // the other modes go through the fly-box helper.
                        _mainScreen.ShowDecomposition();
                        SetMacs();
                        break;

                    case ActivityMode.MultipleChoice:
                        _a104Manager.SetFlyBoxes();
                        break;

                    case ActivityMode.ToWrite:
                        _a104Manager.InitA104_2();
                        _a104Manager.SetWriteFlyBox(Statement.Dividend, Statement.Divisor);
                        break;
                }
            }


            // Statement text is set last, for the statement that finally fits the pool.
            SetStatementTextAndAudio();
        }

        /// <summary>
        /// Base help runs first. At hyperstep 0, help is marked used and every active Mac that
        /// still fails is helped. At hyperstep 1, help is marked used, the main screen runs its
        /// help and StartTutorial replays the hyperstep-1 walk-through, even outside tutorial mode.
        /// </summary>
        protected override void HelpAction(bool calledByHelper = false)
        {
            base.HelpAction(calledByHelper);
            switch (CurrentHyperStep)
            {
                case 0:
                    _hs1HelpUsed = true;
                    Mac macError = null;
                    // Walks down from the last active Mac, so macError ends on the lowest-index
                    // Mac needing help; with Macs 1 and 2 wrong, both get Help and Mac 1 gets
                    // focus.
                    for (int i = ActiveMacs - 1; i >= 0; i--)
                    {
                        // A Mac that now passes is marked Correct, so the state check that follows
                        // skips it.
                        if (_macs[i].CheckDivision())
                        {
                            _macs[i].SwitchState(ScreenDivision.State.Correct);

                        }
                        if (_macs[i].CurrentState != ScreenDivision.State.Correct)
                        {
                            macError = _macs[i];
                            _macs[i].Help();
                        }
                    }
                    if (macError != null)
                    {
                        macError.Focus();
                    }
                    break;

                case 1:
                    _hs2HelpUsed = true;
                    _mainScreen.Help();
                    StartTutorial();
                    break;
            }
        }

        bool IsInputOkHS0()
        {
            bool isOK = true;
            // Checks every active Mac without stopping at the first failure, so each one gets its
            // Correct or Incorrect colour.
            for (int i = 0; i < ActiveMacs; i++)
            {
                if (_macs[i].CheckDivision() == false)
                {
                    isOK = false;
                    _macs[i].SwitchState(ScreenDivision.State.Incorrect);
                }
                else
                {
                    _macs[i].SwitchState(ScreenDivision.State.Correct);
                }

            }
            return isOK;
        }
        bool IsInputOkHS1()
        {
            // Same check as IsInputOkHS0, for the main screen alone.
            if (_mainScreen.CheckDivision())
            {
                _mainScreen.SwitchState(ScreenDivision.State.Correct);
                return true;
            }
            else
            {
                _mainScreen.SwitchState(ScreenDivision.State.Incorrect);
                return false;
            }

        }

        /// <summary>
        /// Appends each counter of the mode's dictionary to metric.metric, each followed by a dash,
        /// then drops the final dash. A null starting string is treated as empty by C#
        /// concatenation. MultipleChoice gives 10 values with 9 dashes, and ToWrite gives 11 values
        /// with 10 dashes.
        /// </summary>
        protected override UserAppletMetrics SetMetrics(UserAppletMetrics metric)
        {
            if (Statement.ActivityMode == ActivityMode.MultipleChoice)
            {
                foreach (KeyValuePair<A104_1Metric, int> metricValue in _a104_1Metrics)
                {
                    metric.metric += metricValue.Value.ToString() + "-";
                }
            }
            else if(Statement.ActivityMode == ActivityMode.ToWrite)
            {
                foreach (KeyValuePair<A104_2Metric, int> metricValue in _a104_2Metrics)
                {
                    metric.metric += metricValue.Value.ToString() + "-";
                }
            }

            metric.metric = metric.metric.Remove(metric.metric.Length - 1);
            Debug.Log("Metrica general" + metric.metric);
            return metric;
        }

        /// <summary>
        /// Switches every Mac in the pool Off and hides it, then hides the container.
        /// </summary>
        public void HideMacs()
        {
            foreach (Mac mac in _macs)
            {
                mac.SwitchState(ScreenDivision.State.Off);
                mac.gameObject.SetActive(false);
            }
            _macsParent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills the Macs. Called directly for Given statements, from the container's animation
        /// end, and as a help-clip handler during the walk-through.
        /// </summary>
        public void SetMacs()
        {
            StartCoroutine(SetStatementMacsCoroutine());
        }

        /// <summary>
        /// Shows the container and the first ActiveMacs Macs, then fills them one per second with
        /// the main divisor and the matching decomposition value. Outside tutorial mode with 3
        /// Macs, focus reaches Mac 0 after about 0.75 + 3 = 3.75 seconds.
        /// </summary>
        IEnumerator SetStatementMacsCoroutine()
        {
            // Help is re-enabled here unless this is a tutorial statement outside MultipleChoice
            // mode; in that case EndTutorial1Action re-enables it.
            if (!_tutorialMode || Statement.ActivityMode == ActivityMode.MultipleChoice)
            {
                HelpComponent.OnStatusChanges -= DisableHelp;
                EnableHelp();
            }

            if (!_macsParent.gameObject.activeSelf)
                _macsParent.gameObject.SetActive(true);
            _macsParent.AdaptMacsToScreen(ActiveMacs);


            for (int i = 0; i < ActiveMacs; i++)
            {
                _macs[i].gameObject.SetActive(true);
            }

            // Short wait between activating the Macs and initialising them.
            yield return new WaitForSeconds(0.75f);

            for (int i = 0; i < ActiveMacs; i++)
            {
                _macs[i].ResetScreen();
                _macs[i].InitDivision(_mainScreen.Divisor, _mainScreen.DecompositionValues[i]);
                _macs[i].TurnOnScreenAnimation();
                // In tutorial mode only the dividend is shown at first;
                // LaunchMacsTutorialAnimationCoroutine reveals the rest.
                _macs[i].ShowDivision(_tutorialMode ? (ScreenDivision.DivisionFormat.DividendOnly) : (ScreenDivision.DivisionFormat.Minimal));
                yield return new WaitForSeconds(1f);
            }

            if (_tutorialMode)
            {
                // Waits for the whole animation, so focus and the back button come after it.
                yield return StartCoroutine(LaunchMacsTutorialAnimationCoroutine());
            }
            else
            {
                for (int i = 0; i < ActiveMacs; i++)
                {
                    _macs[i].ShowDivision(ScreenDivision.DivisionFormat.Full);
                }
            }

            _macs[0].Focus();

            switch (Statement.ActivityMode)
            {
                case ActivityMode.MultipleChoice:
                case ActivityMode.ToWrite:
                    // Brings back the back button hidden when hyperstep 1 loaded.
                    _a104Manager.ShowBackBtn(true);
                    break;

                case ActivityMode.Given:
                    break;
            }
            
        }

        /// <summary>
        /// Links the main screen to the Macs step by step. Each decomposition value is zoomed with
        /// its Mac's dividend in turn, then each Mac shows its minimal form, then all divisors zoom
        /// together for three seconds. EndTutorial then waits on the tutorial button.
        /// </summary>
        IEnumerator LaunchMacsTutorialAnimationCoroutine()
        {
            // DecompositionIsSetCoroutine attaches SetMacs to the help-clip end; detaching it
            // first stops a later clip from refilling the Macs.
            _helpBufferSoundTranslator.OnClipsArePlayed -= SetMacs;

            for (int i = 0; i < ActiveMacs; i++)
            {
                _mainScreen.DecompositionValuesFields[i].color = _mainScreen.BLUE;
                _macs[i].DividendField.color = _mainScreen.BLUE;

                // Both zooms start together but only the Mac's zoom is awaited; both use the same
                // 0.4 duration.
                StartCoroutine(_mainScreen.ZoomCoroutine(_mainScreen.DecompositionValuesFields[i].transform, 0.4f));
                yield return StartCoroutine(_macs[i].ZoomCoroutine(_macs[i].DividendField.transform, 0.4f));

                _mainScreen.DecompositionValuesFields[i].color = Color.black;
                _macs[i].DividendField.color = Color.white;
            }

            for (int i = 0; i < ActiveMacs; i++)
            {
                _macs[i].ShowDivision(ScreenDivision.DivisionFormat.Minimal);
                yield return new WaitForSeconds(1f);
            }
            for (int i = 0; i < ActiveMacs; i++)
            {

                _mainScreen.DivisorField.color = _mainScreen.BLUE;
                _macs[i].DivisorField.color = _mainScreen.BLUE;

                // The main-screen divisor zoom is started once per Mac, all without waiting, and
                // the three-second wait below covers them.
                StartCoroutine(_mainScreen.ZoomCoroutine(_mainScreen.DivisorField.transform, 0.4f));
                StartCoroutine(_macs[i].ZoomCoroutine(_macs[i].DivisorField.transform, 0.4f));
            }

            yield return new WaitForSeconds(3f);

            for (int i = 0; i < ActiveMacs; i++)
            {
                _mainScreen.DivisorField.color = Color.white;
                _macs[i].DivisorField.color = Color.white;
            }

            _helpBufferSoundTranslator.OnClipsArePlayed -= SetMacs;
            EndTutorial();
        }

        bool AreActiveMacsInputsFilled()
        {
            // Returns false at the first active Mac with an empty field.
            for (int i = 0; i < ActiveMacs; i++)
            {
                if (_macs[i].IsAnyEmptyField())
                {
                    return false;
                }
            }
            return true;

        }

        public List<int> GetDecompositionValues()
        {
            return _mainScreen.DecompositionValues;
        }

        private void MacsParent_OnMacParentAnimationEnds()
        {
            // Other container animation ends are ignored; only the Mac view triggers filling.
            if (_macsParent.IsMacView)
            {
                SetMacs();
            }
        }

        /// <summary>
        /// Help-status handler for the first tutorial statement: whenever help turns idle or shows
        /// its non-speaking help, it is forced to disabled. SetStatementMacsCoroutine,
        /// EndTutorial1Action and EndTutorial2Action detach it.
        /// </summary>
        public void DisableHelp(UIHelpComponentPro.State newState)
        {
            if (newState == UIHelpComponentPro.State.nonSpeakingShowingHelp || newState == UIHelpComponentPro.State.idle)
            {
                HelpComponent.CurrentState = UIHelpComponentPro.State.disabled;
            }
        }
        void EnableHelp()
        {

            // Sets idle only when the state differs.
            if (HelpComponent.CurrentState != UIHelpComponentPro.State.idle)
            {
                HelpComponent.CurrentState = UIHelpComponentPro.State.idle;
            }
        }

        /// <summary>
        /// Hint for a selected Mac quotient field; the text id depends on whether that Mac's
        /// remainder is zero, with divisor and dividend as parameters.
        /// </summary>
        void Mac_QuotientSelected(ScreenDivision mac)
        {
            string id;
            if (mac.Reminder == 0)
                id = "C248";
            else
                id = "C249";

            HelpComponent.ShowHelpText(id, new string[] { TextTranslator.ValueToId(mac.Divisor), TextTranslator.ValueToId(mac.Dividend) });
        }
        /// <summary>
        /// Hint for a selected Mac remainder field. A typed quotient matching the right one gets a
        /// confirming text; otherwise the typed value, or failing that the placeholder's value, is
        /// compared with the right quotient. Example: divisor 4, dividend 30, quotient 7, typed 8;
        /// since 8 &gt; 7, C220 is shown with 4, 8, 32 and 30.
        /// </summary>
        void Mac_ReminderSelected(ScreenDivision mac)
        {
            if (mac.QuotientInput.Text == mac.Quotient.ToString())
                HelpComponent.ShowHelpText("C250", new string[] { TextTranslator.ValueToId(mac.Divisor), TextTranslator.ValueToId(mac.Quotient), TextTranslator.ValueToId(mac.Dividend) });
            else
            {
                // -1 marks that nothing parsed, so a typed "-1" is handled as no value.
                int _correspondingQuotient = -1;

                if (int.TryParse(mac.QuotientInput.Text, out int _value))
                {
                    _correspondingQuotient = _value;
                }
                else if (int.TryParse(mac.QuotientInput.InputField.Placeholder.AttachedText.text, out int _phvalue))
                {
                    _correspondingQuotient = _phvalue;
                }
                
                // A value equal to the quotient but written differently, such as "07", fails the
                // text match above and hits neither branch, so the current help text stays.
                if (_correspondingQuotient != -1)
                {
                    if (_correspondingQuotient > mac.Quotient)
                    {
                        HelpComponent.ShowHelpText("C220", new string[]
                        {
                        TextTranslator.ValueToId(mac.Divisor),
                        TextTranslator.ValueToId(_correspondingQuotient),
                        TextTranslator.ValueToId(mac.Divisor*_correspondingQuotient),
                        TextTranslator.ValueToId(mac.Dividend)
                        });
                    }
                    else if (_correspondingQuotient < mac.Quotient)
                    {
                        HelpComponent.ShowHelpText("C219", new string[]
                        {
                        TextTranslator.ValueToId(mac.Divisor),
                        TextTranslator.ValueToId(_correspondingQuotient),
                        TextTranslator.ValueToId(mac.Divisor*_correspondingQuotient),
                        TextTranslator.ValueToId(mac.Dividend)
                        });
                    }
                }
                else
                {
                    HelpComponent.DisableHelpText();
                }
            }
        }

        void MainScreen_ReminderSelected(ScreenDivision screenDivision)
        {
            HelpComponent.ShowHelpText("S3414", null, UIBaffle.BaffleType.vertical);
        }
        /// <summary>
        /// When the main division is exact, the quotient hint passes the number of active Macs.
        /// </summary>
        void MainScreen_QuotientSelected(ScreenDivision mainScreen)
        {
            if (mainScreen.Reminder == 0)
                HelpComponent.ShowHelpText("C251", new string[] { TextTranslator.ValueToId(ActiveMacs) });
            else
                HelpComponent.ShowHelpText("S3413");
        }

        /// <summary>
        /// Attached to the end of the statement audio for the hyperstep-0 walk-through.
        /// </summary>
        void Tutorial_ShowFirstSentence()
        {
            StartCoroutine(Tutorial_ShowFirstSentenceCoroutine());
        }

        /// <summary>
        /// Detaches itself so it runs once and queues the next stage on the end of the help clip.
        /// After 1.5 s it speaks the dividend text. For inexact divisions ShowSecondMessage is
        /// queued too, so both handlers fire on the same clip end, in subscription order.
        /// </summary>
        IEnumerator Tutorial_ShowFirstSentenceCoroutine()
        {
            StatementTextComponent.SoundTranslator.OnClipsArePlayed -= Tutorial_ShowFirstSentence;

            _helpBufferSoundTranslator.OnClipsArePlayed += ShowMainDivisionDecomposed;

            if (!_mainScreen.IsExactDivision)
            {
                _helpBufferSoundTranslator.OnClipsArePlayed += ShowSecondMessage;
            }

            yield return new WaitForSeconds(1.5f);

            SetHelpText("C233", new string[] { TextTranslator.ValueToId(_mainScreen.Dividend) });

        }
        void ShowMainDivisionDecomposed()
        {
            StartCoroutine(ShowMainDivisionDecomposedWithDelay());
        }

        /// <summary>
        /// Shows the decomposition after 1.5 s. For exact divisions, the tutorial button appears
        /// once the decomposition is set, with DecompositionIsSetted as the tutorial step; inexact
        /// divisions continue through the second to fourth messages instead.
        /// </summary>
        IEnumerator ShowMainDivisionDecomposedWithDelay()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= _tutorial.ShowButton;
            _helpBufferSoundTranslator.OnClipsArePlayed -= ShowMainDivisionDecomposed;

            if (_mainScreen.IsExactDivision)
            {
                _mainScreen.OnDecompositionIsSetted += _tutorial.ShowButton;
                _tutorial.SetCurrentStep(DecompositionIsSetted);
            }

            yield return new WaitForSeconds(1.5f);

            _mainScreen.ShowDecomposition();
        }

        void DecompositionIsSetted()
        {
            StartCoroutine(DecompositionIsSetCoroutine());
        }

        /// <summary>
        /// Detaches the button trigger and hooks SetMacs to the end of the divisor text clip, so
        /// the Macs appear once that text has been spoken.
        /// </summary>
        IEnumerator DecompositionIsSetCoroutine()
        {
            _mainScreen.OnDecompositionIsSetted -= _tutorial.ShowButton;

            _helpBufferSoundTranslator.OnClipsArePlayed += SetMacs;

            yield return new WaitForSeconds(0.5f);
            SetHelpText("C247", new string[] { TextTranslator.ValueToId(_mainScreen.Divisor) });
        }

        void ShowSecondMessage()
        {
            StartCoroutine(ShowSecondMessageCoroutine());
        }

        /// <summary>
        /// Each message stage detaches itself and attaches the next before speaking, so each
        /// help-clip end advances the chain by one: second, third and fourth messages, then the
        /// divisor highlight.
        /// </summary>
        IEnumerator ShowSecondMessageCoroutine()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= ShowSecondMessage;

            _helpBufferSoundTranslator.OnClipsArePlayed += ShowThirdMessage;

            yield return new WaitForSeconds(1f);
            SetHelpText("C237", new string[] { TextTranslator.ValueToId(_mainScreen.Divisor) });

        }
        void ShowThirdMessage()
        {
            StartCoroutine(ShowThirdMessageCoroutine());
        }
        IEnumerator ShowThirdMessageCoroutine()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= ShowThirdMessage;

            _helpBufferSoundTranslator.OnClipsArePlayed += ShowForthMessage;
            yield return new WaitForSeconds(1f);
            SetHelpText("S3458");

        }

        void ShowForthMessage()
        {
            StartCoroutine(ShowForthMessageCoroutine());
        }

        IEnumerator ShowForthMessageCoroutine()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= ShowForthMessage;

            _helpBufferSoundTranslator.OnClipsArePlayed += Tutorial_HighlighUnexactDivisor;

            yield return new WaitForSeconds(1f);
            SetHelpText("S3459");

        }

        void Tutorial_HighlighUnexactDivisor()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= Tutorial_HighlighUnexactDivisor;
            StartCoroutine(Tutorial_HighlighUnexactDivisor_Coroutine());
        }

        /// <summary>
        /// Highlights and zooms the last decomposition field, which needs ActiveMacs of at least 1,
        /// then fills the Macs; with tutorial mode on, that runs the Mac animation.
        /// </summary>
        IEnumerator Tutorial_HighlighUnexactDivisor_Coroutine()
        {
            _mainScreen.DecompositionValuesFields[ActiveMacs - 1].color = _mainScreen.BLUE;
            yield return StartCoroutine(_mainScreen.ZoomCoroutine(_mainScreen.DecompositionValuesFields[ActiveMacs - 1].transform, 0.4f));
            _mainScreen.DecompositionValuesFields[ActiveMacs - 1].color = Color.white;

            SetMacs();
        }

        /// <summary>
        /// StartTutorial calls this directly right after setting the hyperstep-1 text, so the
        /// animation starts without waiting for that clip; removing a handler that isn't attached
        /// does nothing in C#.
        /// </summary>
        void OnHyperStep2TutorialTextIsReaded()
        {
            _helpBufferSoundTranslator.OnClipsArePlayed -= OnHyperStep2TutorialTextIsReaded;

            _mainScreen.TutorialReminderAddEvent();

            StartCoroutine(HyperStep2TutorialAnimationCoroutine());
        }

        /// <summary>
        /// After one second, turns the main quotient placeholder blue and appends each Mac's
        /// quotient to it, joined by " + ", zooming each Mac quotient in turn. With Mac quotients 5
        /// and 2, "5 + 2" is appended to the placeholder text.
        /// </summary>
        IEnumerator HyperStep2TutorialAnimationCoroutine()
        {
            yield return new WaitForSeconds(1f);

            //El placeholder de el cuadro de la pantalla prinicpal es azul
            _mainScreen.QuotientInput.InputField.Placeholder.ChangeTextColor(Placeholder.ColorIds.sparkingBlue);
            TextMeshProUGUI _placeholderOfMainScreen = _mainScreen.QuotientInput.InputField.Placeholder.AttachedText;

            for (int i = 0; i < ActiveMacs; i++)
            {
                //Si es el primero el cuadro del cociente en la pantalla será vacío
                if (i > 0)
                {
                    _placeholderOfMainScreen.text += " + ";
                }

                //Escribimos sobre el texto del placeholder
                _placeholderOfMainScreen.text += _macs[i].QuotientInput.Text;

                //Cambiar el color del texto en el mac a negro
                _macs[i].QuotientInput.InputField.AttachedText.color = Color.black;
                yield return StartCoroutine(_macs[i].ZoomCoroutine(_macs[i].QuotientInput.InputField.AttachedText.transform, 0.6f));
            }

            for (int i = 0; i < ActiveMacs; i++)
            {
                _macs[i].QuotientInput.InputField.AttachedText.color = Color.white;
            }

            // The hand is positioned even when it stays hidden; it shows only in tutorial mode
            // while the quotient input is unfocused and unlocked.
            _tutorialHandClickAnimation.transform.position = _mainScreen.QuotientInput.InputField.Placeholder.transform.position;

            if (!_mainScreen.QuotientInput.InputField.IsFocused && _tutorialMode && !_mainScreen.QuotientInput.IsLocked)
            {
                _tutorialHandClickAnimation.SetActive(true);
            }

            // DeactivateTutorialHand removes this listener on the first selection, so it acts
            // once.
            _mainScreen.QuotientInput.InputField.OnSelectEvent.AddListener(DeactivateTutorialHand);

            EndTutorial2Action();
        }

        void DeactivateTutorialHand(GameObject g)
        {
            _tutorialHandClickAnimation.SetActive(false);
            _mainScreen.QuotientInput.InputField.OnSelectEvent.RemoveListener(DeactivateTutorialHand);
        }

        /// <summary>
        /// Detaches itself after focusing, so later clip ends don't refocus the main screen.
        /// </summary>
        void FocusInputAfterTutorial()
        {
            _mainScreen.Focus();
            _helpBufferSoundTranslator.OnClipsArePlayed -= FocusInputAfterTutorial;
        }

        /// <summary>
        /// Shows the tutorial button and sets EndTutorial1Action as the tutorial controller's
        /// current step.
        /// </summary>
        void EndTutorial()
        {
            _tutorialBtn.SetActive(true);
            _tutorial.SetCurrentStep(EndTutorial1Action);
        }

        /// <summary>
        /// Ends the hyperstep-0 walk-through: reveals the full Mac divisions, replays the statement
        /// audio, focuses Mac 0, and gives back the sound button and help.
        /// </summary>
        public void EndTutorial1Action()
        {
            for (int i = 0; i < ActiveMacs; i++)
            {
                _macs[i].ShowDivision(ScreenDivision.DivisionFormat.Full);
            }
            HelpComponent.OnStatusChanges -= DisableHelp;
            StatementTextComponent.SoundTranslator.Play();
            _macs[0].Focus();
            UI.SoundButton.Unlock();
            HelpComponent.Unlock();

            EnableHelp();
        }

        /// <summary>
        /// Ends the hyperstep-1 walk-through, including replays through HelpAction. Help is
        /// unlocked only at hyperstep 1; on step 0 in tutorial mode, the help-disabling handler is
        /// detached, the help text cleared and help set idle.
        /// </summary>
        void EndTutorial2Action()
        {
            UI.SoundButton.Unlock();
            if (CurrentHyperStep == 1)
            {
                HelpComponent.Unlock();
            }

            if (_mainScreen.QuotientInput.IsLocked)
                _mainScreen.Focus();

            if (_tutorialMode && CurrentStep == 0)
            {
                HelpComponent.OnStatusChanges -= DisableHelp;
                HelpComponent.DisableHelpText();
                EnableHelp();
            }
        }


    }
}
