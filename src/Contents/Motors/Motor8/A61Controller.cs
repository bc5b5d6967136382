/*
 * Runs a multiplication-table drag activity. Each statement picks a random operation from the
 * current pack's tables, writes the digits of both factors and the product onto random balls, and
 * gives each active ball the goal it belongs in. Ball select and deselect events keep submit
 * locked until every visible goal is filled. Submit then compares the first factor times the
 * second with the product built from the goals. A correct step-0 answer removes the operation from
 * the pool, which is refilled when empty. Help returns misplaced balls, locks correct ones and
 * animates the next missing ball.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Contents.Tools;
using Core.Contents;
using static Definitions.General;
using TMPro;

namespace Contents.Motors.Motor8
{
    /// <summary>
    /// Controller Variation61
    /// V1.1 TableOfMultiplicationCraft
    /// </summary>
    public class A61Controller : Applet
    {
        #region Atributes
        [Header("ACTIVITY ATRIBUTES")]
        [SerializeField] PackInfo[] _packInfo;
        [SerializeField] Image _screenBackground;
        [SerializeField] Image _screenImage;
        [SerializeField] Animator _screenAnimator;
        [SerializeField, Tooltip("First image is correct, second is incorrect, third is talking")] Sprite[] _screenFeedback;
        [SerializeField, Tooltip("First color is correct, second is incorrect, third is talking")] Color[] _screenColors;
        [SerializeField] GoalCase[] _goals;
        [SerializeField] DraggCaseText[] _balls;
        [SerializeField] AudioClip _clacSound;
        [SerializeField] SmartDraggAnimationController _tutorial;
        [SerializeField] M8Dependencies _dependencies;

        MultiplicationTables _tables;
        /// <summary>
        /// Ball indices not yet used in the current statement. Any entry left after placing digits
        /// marks a ball that stays hidden, and ResetStatement uses the first entry to show it
        /// again.
        /// </summary>
        List<int> _rndOriginPositions;
        List<MultiplicationTables.Operation> _operations;
        MultiplicationTables.Operation _currentOperation;
        /// <summary>
        /// Set when the first tutorial animation starts, so LaunchTutorial plays only once per
        /// controller instance, not once per statement.
        /// </summary>
        bool _hasTutorialBeingPlayed;

        const int MAX_TABLES_MULTIPLIER = 9;
        const int MIN_TABLES_MULTIPLIER = 2;
        const float STD_ALPHA_HAND_VALUE = 80;

        [System.Serializable]
        struct PackInfo
        {
            public int[] _taules;
        }

        enum ScreenStatus
        {
            correct, 
            incorrect, 
            talking
        }
        #endregion

        #region MonoBehaviour
        void Start()
        {
            OnInit();
            _tables = new MultiplicationTables();
            _tables.GenerateTables(MAX_TABLES_MULTIPLIER + 1, MAX_TABLES_MULTIPLIER);
            ReloadOperations();

            _rndOriginPositions = new List<int>();

            foreach(var d in _balls)
            {
                d.OnCaseDeselected += Ball_OnCaseDeselected;
                // Both events call the same check, so the submit lock is re-evaluated and the
                // click sound played whenever a ball is picked up or dropped.
                d.OnCaseSelected += Ball_OnCaseDeselected;
            }

            _tutorial.OnGoalReached += (target) =>
            {
                var ball = target.GetComponent<DraggCaseText>();
                // The tutorial only animates; the ball is actually placed here, into its
                // predefined goal.
                ball.SendToGoal(ball.PredefinedGoalCase);

                // On later steps this comes from help: balls are unlocked, every filled goal is
                // locked again, and the submit check reruns. The ball argument is ignored by that
                // check.
                if (CurrentStep > 0)
                {
                    LockBalls(false);
                    FixCorrectBalls();
                    Ball_OnCaseDeselected(_balls[0]);
                }
            };

            _tutorial.OnAnimationStart += () =>
            {
                HelpComponent.Lock();
            };
            _tutorial.OnAnimationIsCompleted += () =>
            {
                HelpComponent.Unlock();
            };

            LoadStatement();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hidden goals are skipped, so when a single-digit product hides the last goal, three
        /// filled goals are enough. Lock and Unlock run only when the state changes.
        /// </summary>
        void Ball_OnCaseDeselected(DraggCase g)
        {
            bool gameCaseFilled = true;
            foreach (var goal in _goals)
            {
                if (goal.ObjectFilling == null && goal.gameObject.activeSelf)
                {
                    gameCaseFilled = false;
                    break;
                }
            }

            if (gameCaseFilled && SubmitButton.IsLocked)
                SubmitButton.Unlock();
            else if(!gameCaseFilled && !SubmitButton.IsLocked)
                SubmitButton.Lock();

            SoundManager.Instance.PlaySoundEffect(_clacSound);
        }

        void ResetStatement()
        {
            // A leftover entry means the previous statement hid that ball and the last goal, so
            // both are shown again before resetting. The list is empty on the first call.
            if (_rndOriginPositions.Count > 0)
            {
                _balls[_rndOriginPositions[0]].gameObject.SetActive(true);
                _goals[_goals.Length - 1].gameObject.SetActive(true);
            }

            foreach (var b in _balls)
            {
                b.ResetCase();
                b.PredefinedGoalCase = null;
            }

            foreach (var g in _goals)
                g.ResetGoal();

            // Refills the pool with ball indices 0 to 3, so at most four digits are placed per
            // statement.
            _rndOriginPositions = new List<int>() { 0, 1, 2, 3 };

            if (!SubmitButton.IsLocked)
                SubmitButton.Lock();
        }

        /// <summary>
        /// If all the operations have ben completed, it loads the list again with the possible operations
        /// </summary>
        void ReloadOperations()
        {
            // Replaces the whole list, built from the current pack's tables, so any removals from
            // the previous pool are dropped.
            _operations = _tables.GetAllOperationsFromTables(_packInfo[CurrentPack]._taules, MIN_TABLES_MULTIPLIER);
        }

        protected override void LoadStatement()
        {
            // The reset must come first: generation draws from the refilled position pool and
            // assigns goals only to balls whose PredefinedGoalCase was cleared.
            ResetStatement();
            base.LoadStatement();

            /* GENERATING OPERATION */
            GenerateStatement();

            if (CurrentStep == 0)
                SetScreenFeedback(ScreenStatus.talking);
        }
          
        void GenerateStatement()
        {
            StatementTextComponent.Translator.SetImmediate("S556", null);

            _currentOperation = _operations[Random.Range(0, _operations.Count)];
            // Digits follow goal order: first factor, second factor, then product. For example,
            // 7×8=56 fills all four balls with {7, 8, 5, 6}, while 3×2=6 gives {3, 2, 6} and
            // leaves one slot free.
            int[] numbers = { _currentOperation.Operand1, _currentOperation.Operand2, _currentOperation.Result };


            List<int> decimalCases = new List<int>();
            for (int i = 0; i < numbers.Length; i++)
            {
                string digits = numbers[i].ToString();

                // A single-digit number takes one ball; a longer one takes one ball per digit,
                // each stored in decimalCases as its own entry.
                if (digits.Length == 1)
                {
                    int randomIndex = Random.Range(0, _rndOriginPositions.Count);
                    _balls[_rndOriginPositions[randomIndex]].Text.text = digits;
                    _rndOriginPositions.RemoveAt(randomIndex);
                    decimalCases.Add(numbers[i]);
                }
                else
                {
                    for (int j = 0; j < digits.Length; j++)
                    {
                        int randomIndex = Random.Range(0, _rndOriginPositions.Count);
                        _balls[_rndOriginPositions[randomIndex]].Text.text = digits[j].ToString();
                        _rndOriginPositions.RemoveAt(randomIndex);
                        decimalCases.Add(int.Parse(digits[j].ToString()));
                        i++;
                    }
                }
            }

            /* CHECKING THE POSITIONS LEFT */
            if (_rndOriginPositions.Count > 0)
            {
                // The leftover ball is hidden together with the last goal, so the fill check and
                // IsInputOk skip that goal.
                _balls[_rndOriginPositions[0]].gameObject.SetActive(false);
                _goals[_goals.Length - 1].gameObject.SetActive(false);
            }

            //Assingning the right goals
            for (int i = 0; i < decimalCases.Count; i++)
            {
                // Goal i goes to the first active, still unassigned ball showing digit i, and
                // skipping assigned balls handles repeats. For example, 6×6=36 gives {6, 6, 3, 6},
                // so the three balls showing 6 take goals 0, 1 and 3 in array order.
                for (int j = 0; j < _balls.Length; j++)
                    if (_balls[j].PredefinedGoalCase == null && _balls[j].gameObject.activeSelf)
                        if (_balls[j].Text.text == decimalCases[i].ToString())
                        {
                            _balls[j].PredefinedGoalCase = _goals[i];
                            break;
                        }
            }

            LaunchTutorial();
        }

        public void LaunchTutorial()
        {
            if (!_hasTutorialBeingPlayed)
            {
                // Ball 0 may be the hidden leftover, in which case ball 1 is used; every active
                // ball has a predefined goal by now.
                if (_balls[0].gameObject.activeSelf)
                    _tutorial.StartAnimation(_balls[0].gameObject, _balls[0].PredefinedGoalCase.gameObject, false);
                else
                    _tutorial.StartAnimation(_balls[1].gameObject, _balls[1].PredefinedGoalCase.gameObject, false);

                _hasTutorialBeingPlayed = true;
            }
        }

        public override void OnSubmitButtonClick()
        {
            LockBalls(true);

            LastResult = IsInputOk();
            SetScreenFeedback(LastResult ? ScreenStatus.correct : ScreenStatus.incorrect);

            // Only a correct answer on step 0 retires the operation. An emptied pool is rebuilt at
            // once, so the next statement never draws from an empty list.
            if(LastResult && CurrentStep == 0)
            {
                _operations.Remove(_currentOperation);
                if (_operations.Count == 0) ReloadOperations();
            }

            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// Checks if the number layed are the correct result of the operation
        /// </summary>
        /// <returns></returns>
        bool IsInputOk()
        {
            // Goals 0 and 1 give the factors and goal 2 the product, or its tens digit when goal 3
            // is active. For example, goals 7, 8, 5, 6 give 5*10+6 = 56, matching 7*8. Only the
            // ball text is read, so which of two equal-digit balls sits in a goal does not matter.
            int tensOperand1 = int.Parse(_goals[0].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            int unitsOperand2 = int.Parse(_goals[1].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            int responseOperation = int.Parse(_goals[2].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            
            if (_goals[3].gameObject.activeSelf && int.TryParse(_goals[3].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text, out int unitsResult))
            {
                responseOperation = responseOperation * 10 + unitsResult;
            }

            return tensOperand1 * unitsOperand2 == responseOperation;
        }
        /// <summary>
        /// Changes the feedback status of the screen
        /// </summary>
        /// <param name="status"></param>
        /// <param name="animation"></param>
        void SetScreenFeedback(ScreenStatus status, bool animation = true)
        {
            // The enum value indexes both arrays (correct 0, incorrect 1, talking 2), so each
            // needs at least three entries.
            _screenImage.sprite = _screenFeedback[(int)status];
            _screenBackground.color = _screenColors[(int)status];
            if (animation)
                _screenAnimator.SetTrigger("feedback");
        }

        public void StartHelp()
        {
            HelpAction();
        }

        protected override void HelpAction(bool calledByHelper = false)
        {
            SetScreenFeedback(ScreenStatus.talking);

            if (!SubmitButton.IsLocked)
                SubmitButton.Lock();

            // Misplaced balls go back first, because FixCorrectBalls locks every filled goal and
            // would otherwise lock wrong ones too.
            ResetWrongBalls();
            FixCorrectBalls();
            base.HelpAction(calledByHelper);

            bool hasAnyAnimationBeenDone = false;
            // On steps 1 and 2 the first active, unlocked, unplaced ball is animated to its goal;
            // the tutorial callback then places it and re-checks submit.
            if (CurrentStep == 1 || CurrentStep == 2)
            {
                for (int i = 0; i < _balls.Length; i++)
                {
                    if (_balls[i].gameObject.activeSelf)
                    {
                        if (!_balls[i].IsLocked && _balls[i].CurrentGoalCase == null)
                        {
                            _tutorial.StartAnimation(_balls[i].gameObject, _balls[i].PredefinedGoalCase.gameObject, false);
                            hasAnyAnimationBeenDone = true;
                            break;
                        }
                    }
                }
            }

            // With nothing left to animate, or on any other step, submit is unlocked even though
            // it was locked above.
            if (!hasAnyAnimationBeenDone  && SubmitButton.IsLocked)
                SubmitButton.Unlock();
        }

        /// <summary>
        /// Returns the wrong balls to its origin position
        /// </summary>
        void ResetWrongBalls()
        {
            for (int i = 0; i < _balls.Length; i++)
            {
                // Compares goal objects, not text, so a ball sitting in the goal of another ball
                // with the same digit is also sent back.
                if (_balls[i].CurrentGoalCase != null && _balls[i].CurrentGoalCase != _balls[i].PredefinedGoalCase)
                {
                    _balls[i].ResetCase();
                }
            }
        }

        /// <summary>
        /// Locks the goals that have the right ball inside of them.
        /// </summary>
        void FixCorrectBalls()
        {
            // Locks every filled goal and its ball without checking correctness, so it depends on
            // misplaced balls having been reset beforehand.
            foreach (var g in _goals)
            {
                if (g.ObjectFilling != null)
                {
                    g.ObjectFilling.IsLocked = true;
                    g.IsGoalLocked = true;
                }
            }
        }

        void LockBalls(bool state)
        {
            for (int i = 0; i < _balls.Length; i++)
                _balls[i].IsLocked = state;
        }
        #endregion
    }
}
