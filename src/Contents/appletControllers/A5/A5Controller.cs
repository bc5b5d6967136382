/*
 * Runs an ordering exercise where numbered balls are dragged onto goals in the order a statement
 * lists them. LoadStatement puts the statement's numbers on random balls, hides a spare ball and
 * the last goal when a slot stays empty, and links each ball to its goal, pre-placing some. Pick
 * and drop events re-check whether every visible goal is filled to show the submit button. The
 * submit coroutine plays light, tray and wheel feedback, then sends misplaced balls back and locks
 * the rest. A one-time tutorial and the help action drag a free ball to its goal.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Tools;
using Core.Contents;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.AppletControllers.A5
{
    public class A5Controller : Core.Contents.Applet
    {
        private const float GoalSize = 3.0f;
        /// <summary>
        /// Set after the first tutorial run, so later statements skip it.
        /// </summary>
        private bool _hasTutorialBeingPlayed;
        /// <summary>
        /// Ball indices not yet given a number during LoadStatement. Afterwards it holds the
        /// leftover slot, which ResetStatement reads before rebuilding the list.
        /// </summary>
        private List<int> _rndOriginPositions;

        [Header("Statement compositions")] [SerializeField]
        private Statement[] _statements;

        [Header("Draggables")] [SerializeField]
        private DraggCaseText[] _numberBalls;

        [SerializeField] GoalCase[] _goals;
        
        [Header("Lights")]
        [SerializeField]
        private Sprite _semaforRed;
        [SerializeField]
        private Sprite _semaforGreen;
        [SerializeField]
        private Sprite _semaforStandard;
        [SerializeField]
        private Image _semafor;
        
        [SerializeField]
        private Sprite[] _ballSprites;
        [Header("Tray")]
        [SerializeField] private GameObject _safata;
        [SerializeField] private AudioSource _machineSound;
        [SerializeField] private Animator _rodes;
        
        [Space] [SerializeField] private GameObject _balls;
        [SerializeField] private GameObject _helpHand;
        [SerializeField] private AudioClip _clacSound;
        [SerializeField] private SmartDraggAnimationController _tutorial;

        #region public methods

        private void Start()
        {
            OnInit();
            
            _rndOriginPositions = new List<int>();

            foreach (var b in _numberBalls)
            {
                b.OnCaseDeselected += OnBallDeselected;
                // Selection is also routed to OnBallDeselected, so the submit check and click
                // sound run on both pick-up and drop.
                b.OnCaseSelected += OnBallDeselected;
            }

            // When the tutorial drag ends, the ball is placed in its goal. All balls are unlocked,
            // those now in goals are relocked, and the submit check runs again.
            _tutorial.OnGoalReached += delegate(GameObject g)
            {
                var b = g.GetComponent<DraggCaseText>();
                b.SendToGoal(b.PredefinedGoalCase);

                LockBalls(false);
                LockCorrectBalls();
                var id = FindFirstAvailableBall();

                OnBallDeselected(_numberBalls[id]);
            };

            _tutorial.OnAnimationStart += delegate
            {
                HelpComponent.Lock();
                LockUI();
            };

            _tutorial.OnAnimationIsCompleted += delegate
            {
                HelpComponent.Unlock();
                UnLockUI();
                if (IsInputOk())
                {
                    SubmitButton.gameObject.SetActive(true);
                }
            };

            LoadStatement();

            // Balls start locked; the tutorial's goal-reached handler is what unlocks them.
            LockBalls(true);
        }

        /// <summary>
        /// Returns the first visible, unlocked ball, or 0 when there is none.
        /// </summary>
        private int FindFirstAvailableBall()
        {
            for (var i = 0; i < _numberBalls.Length; i++)
            {
                if (!_numberBalls[i].IsLocked && _numberBalls[i].gameObject.activeSelf)
                {
                    return i;
                }
            }

            return 0;
        }

        public void OnBallDeselected(DraggCase ball)
        {
            var allGoalsFilled = true;
            // Goals hidden by LoadStatement are inactive and do not block submission. The loop
            // stops at the first visible empty goal.
            for (var i = 0; i < _goals.Length && allGoalsFilled; i++)
            {
                if (_goals[i].gameObject.activeSelf && _goals[i].ObjectFilling == null)
                {
                    allGoalsFilled = false;
                }
            }

            SubmitButton.gameObject.SetActive(allGoalsFilled);
            SoundManager.Instance.PlaySoundEffect(_clacSound);
        }

        public override void OnSubmitButtonClick()
        {
            // The result is taken before the coroutine locks anything, so it reflects the goals as
            // submitted.
            LastResult = IsInputOk();
            StartCoroutine(TittleAnimation());

        }
        IEnumerator TittleAnimation()
        {
            LockUI();
            LockBalls(true);

            base.OnSubmitButtonClick();
            SubmitButton.gameObject.SetActive(false);
            // A correct answer runs the tray, green light and wheels with the machine sound as
            // background music for 6 seconds. A wrong one shows red for 2 seconds.
            if (LastResult == true)
            {
                _safata.GetComponent<Animator>().SetBool("Active", true);
                _semafor.sprite = _semaforGreen;
                _rodes.SetBool("Active", true);
                SoundManager.Instance.PlayMusic(_machineSound.clip,false,1,true,false, SoundManager.MusicTypes.Background);
                yield return new WaitForSeconds(6f);
                _safata.GetComponent<Animator>().SetBool("Active", false);
                _rodes.SetBool("Active", false);
                SoundManager.Instance.StopMusic(SoundManager.MusicTypes.Background);

            }
            else
            {
                _semafor.sprite = _semaforRed;
                yield return new WaitForSeconds(2f);
            }

            _semafor.sprite = _semaforStandard;



            // Misplaced balls are sent back only while the applet is not completed.
            if (!LastResult && CurrentState != State.completed)
            {
                ResetWrongBalls();
            }

            if (LastResult)
            {
                yield return new WaitForSeconds(0.4f);

                if (CurrentState != State.completed)
                {
                    ResetWrongBalls();
                }
            }

            // Unlocking every ball and then relocking those in goals leaves only the balls off the
            // goals draggable.
            LockBalls(false);
            LockCorrectBalls();
            UnLockUI();
        }

        private void ResetStatement()
        {
            // Re-shows the ball and goal hidden by the previous load. This must run before the
            // list is rebuilt, since index 0 of the old list names the hidden ball.
            if (_rndOriginPositions.Count > 0)
            {
                _numberBalls[_rndOriginPositions[0]].gameObject.SetActive(true);
                _goals[_goals.Length - 1].gameObject.SetActive(true);
            }


            foreach (var b in _numberBalls)
            {
                b.ResetCase();
                b.PredefinedGoalCase = null;
            }

            foreach (var g in _goals)
            {
                g.ResetGoal();
            }

            // Six slot indices, one per ball; LoadStatement removes each one as it fills it.
            _rndOriginPositions = new List<int> {0, 1, 2, 3, 4, 5};


            if (SubmitButton.gameObject.activeSelf)
            {
                SubmitButton.gameObject.SetActive(false);
            }
        }

        protected override void LoadStatement()
        {
            ResetStatement();
            base.LoadStatement();
            StatementTextComponent.Translator.SetImmediate(_statements[CurrentStatement]._mode == 0 ? "S19" : "S20");
            
            for(int i =0; i<_statements[CurrentStatement]._statementNumbers.Count;i++)
            {
                var thisNumber = _statements[CurrentStatement]._statementNumbers[i].ToString();
                // Each number takes a random unused slot. With numbers 4, 7 and 2, the 4 might
                // take slot 3, leaving 0, 1, 2, 4 and 5 for the 7, and so on.
                var rnd = _rndOriginPositions[Random.Range(0, _rndOriginPositions.Count)];
                _numberBalls[rnd].Text.text = thisNumber;
                _rndOriginPositions.Remove(rnd);


            }

            // A slot left without a number hides its ball and the last goal; ResetStatement shows them again.
            if (_rndOriginPositions.Count > 0)
            {
                _numberBalls[_rndOriginPositions[0]].gameObject.SetActive(false);
                _goals[_goals.Length - 1].gameObject.SetActive(false);
            }
           
            // Number i belongs in goal i. Skipping balls that already have a goal handles repeated
            // numbers, so two balls showing 5 get two different goals.
            for (int i = 0; i < _statements[CurrentStatement]._statementNumbers.Count; i++)
            {
                for (var j = 0; j < _numberBalls.Length; j++)
                {
                    if(_numberBalls[j].PredefinedGoalCase == null && _numberBalls[j].gameObject.activeSelf && _numberBalls[j].Text.text == _statements[CurrentStatement]._statementNumbers[i].ToString())
                    {
                        _numberBalls[j].PredefinedGoalCase = _goals[i];
                        // Pre-placed numbers are moved onto their goal, recorded as its filling
                        // and locked along with the goal.
                        if (_statements[CurrentStatement]._colocats[i])
                        {
                            _numberBalls[j].transform.position = _goals[i].transform.position;
                            _numberBalls[j].IsLocked = true;
                            _numberBalls[j].PredefinedGoalCase.ObjectFilling = _numberBalls[j];
                            _numberBalls[j].PredefinedGoalCase.IsGoalLocked = true;
                        }

                        break;
                    }
                }
            }

            // Int Range excludes 3, so one of the first three sprites is chosen and shared by
            // every ball.
            var ballIndex = Random.Range(0, 3);

            for (var i = 0; i < _numberBalls.Length; i++)
            {
                _numberBalls[i].GetComponent<Image>().sprite = null;
                
                _numberBalls[i].GetComponent<Image>().sprite = _ballSprites[ballIndex];
            }

            LaunchTutorial();
        }

        public void LaunchTutorial()
        {
            if (!_hasTutorialBeingPlayed)
            {
                var firstAvailableBall = FindFirstAvailableBall();
                // Relies on that ball having a PredefinedGoalCase.
                _tutorial.StartAnimation(_numberBalls[firstAvailableBall].gameObject,
                    _numberBalls[firstAvailableBall].PredefinedGoalCase.gameObject);
                _hasTutorialBeingPlayed = true;
            }
        }

        //Funció que comprova si la resposta és correcta
        private bool IsInputOk()
        {
            // Goals are checked by position. With numbers 2, 5 and 9, the order 2, 9, 5 fails at
            // goal 1, and an empty goal fails at once.
            for (var i = 0; i < _goals.Length && i < _statements[CurrentStatement]._statementNumbers.Count; i++)
            {
                if (_goals[i].ObjectFilling == null ||
                    _goals[i].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text !=
                    _statements[CurrentStatement]._statementNumbers[i].ToString())
                {
                    return false;
                }
            }

            return true;
        }

        protected override void HelpAction(bool calledByHelper)
        {
            ResetWrongBalls();
            LockCorrectBalls();
            base.HelpAction(calledByHelper);

            // On steps 1 and 2, the first visible, unlocked ball that sits in no goal is animated
            // onto its goal.
            if (CurrentStep == 1 || CurrentStep == 2)
            {
                for (var i = 0; i < _numberBalls.Length; i++)
                {
                    if (_numberBalls[i].gameObject.activeSelf && !_numberBalls[i].IsLocked &&
                        _numberBalls[i].CurrentGoalCase == null)
                    {
                        _tutorial.StartAnimation(_numberBalls[i].gameObject, _numberBalls[i].PredefinedGoalCase.gameObject);
                        break;
                    }
                }
            }

            // Balls stay locked until the tutorial's goal-reached handler unlocks them.
            LockBalls(true);
        }
        #endregion

        #region private methods
        private void ResetWrongBalls()
        {
            for (var i = 0; i < _numberBalls.Length; i++)
            {
                // Compares goal objects, not texts; balls in no goal are left alone.
                if (_numberBalls[i].CurrentGoalCase != null &&
                    _numberBalls[i].CurrentGoalCase != _numberBalls[i].PredefinedGoalCase)
                {
                    _numberBalls[i].ResetCase();
                }
            }
        }

        private void LockCorrectBalls()
        {
            // Locks whatever fills each goal. After ResetWrongBalls this is only predefined balls,
            // but the tutorial handler calls it without that reset.
            foreach (var g in _goals)
            {
                if (g.ObjectFilling != null)
                {
                    g.ObjectFilling.IsLocked = true;
                    g.IsGoalLocked = true;
                }
            }
        }

        private void LockBalls(bool state)
        {
            for (var i = 0; i < _numberBalls.Length; i++)
            {
                _numberBalls[i].IsLocked = state;
            }
        }


        #endregion
        #region private types
        [System.Serializable]
        private struct Statement
        {
            /// <summary>
            /// Numbers in the order the goals expect them; _colocats is read at the same indexes.
            /// </summary>
            public List<string> _statementNumbers;
            public bool[] _colocats;
            [Header("0:petit a gran; 1:gran a petit")]
            public int _mode;
        }
        #endregion
    }
}
