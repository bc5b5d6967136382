/*
 * Runs a number-line exercise. For each statement a target number is generated, and the player
 * moves and zooms through stacked number lines to select the planet that carries it. LoadStatement
 * resets the lines and planets, draws the target from the current PackInfo, writes the visible
 * range into the pooling controller, sets the zoom depth and shows the statement text. Help either
 * marks or enables planets when the range already holds the target, or backs out of wrong lines
 * and offers three interval choices. Submission compares the selected planet's number with the
 * target, and A65TutorialController runs on the first statement only.
 */
using System;
using System.Collections;
using Contents.Widgets.LNBLocation.Controllers;
using Contents.Widgets.LNBLocation.HelpComponenets;
using Contents.Widgets.LNBLocation.Planets;
using Core.Contents;
using Core.TranslationModule.Components;
using UnityEngine;
using Utils;
using Math = System.Math;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.A65
{
    public class A65Controller : Applet
    {
        /// <summary>
        /// Per-pack generation settings, indexed by CurrentPack. The target is a random value in
        /// [minRange, maxRange] divided by dividingNumber. normalizerNumber and multiplierNumber
        /// place the start of the first visible range, and initialInterval is the first post
        /// spacing. For non-integer packs, numbersAfterComa sets both the decimal truncation and
        /// the extra zoom depth.
        /// </summary>
        [Serializable]
        public struct PackInfo
        {
            [SerializeField] public float minRange;
            [SerializeField] public float maxRange;

            [SerializeField] public float initialInterval;

            [SerializeField] public bool isResultInteger;

            [SerializeField] public int numbersAfterComa;

            [SerializeField] public SpecialTrait specialTrait;

            [Header("Generator Values")] [SerializeField]
            public float normalizerNumber;

            [SerializeField] public float multiplierNumber;
            [SerializeField] public float dividingNumber;
        }

        public enum SpecialTrait
        {
            None,
            Exception
        }

        /// <summary>
        /// Created with the controller and reused across statements; Init adds its static event
        /// subscriptions on the first statement, and EndTutorial and EndHelp remove them.
        /// </summary>
        private readonly A65TutorialController _tutorialController = new();

        [HeaderAttribute("Activity Attributes")] [SerializeField]
        private PackInfo[] _packInfos;

        [SerializeField] private StatementType[] _statements;
        [SerializeField] private Animator _firstLineAnimator;
        [SerializeField] private Animator _sliderAnimator;

        [HeaderAttribute("Controllers")] [SerializeField]
        private LNBMovementController _movementController;

        [SerializeField] private LNBPoolingController _poolingController;

        [SerializeField] private LNBZoomController _zoomController;

        [SerializeField] private PlanetController _planetController;

        /// <summary>
        /// Target number for the current statement; ResetActivity zeroes it, and LoadStatement
        /// regenerates it and truncates it to the pack's decimals.
        /// </summary>
        [HeaderAttribute("Result")] [SerializeField]
        private float _result;

        [SerializeField] private PlanetObjectController _selectedPlanet;

        [SerializeField] private PlanetObjectController _resultPlanet;

        [SerializeField] private float _selectedResult;

        [HeaderAttribute("Help Components")] [SerializeField]
        private GameObject _helpObject;

        [SerializeField] private GameObject _helpHand;

        [SerializeField] private GameObject _tutorialHand;

        [SerializeField] private TextTranslator _helpQuestionText;

        [SerializeField] private HelpButtons[] _helpAnswersText;

        /// <summary>
        /// HelpAction sets this and HelpEnd and LoadStatement clear it; OnDestroy reads it to
        /// remove the help event subscriptions.
        /// </summary>
        [SerializeField] private bool _inHelp;

        [SerializeField] private bool _zooming;

        [HeaderAttribute("Buttons")] [SerializeField]
        private GameObject _submitButtonHand;

        [SerializeField] private LNBZoomAnimationController _zoomAnimationController;

        [SerializeField] private GameObject _tutorialMarkPrefab;

        [SerializeField] private Transform _parentTutorialMark;

        [HeaderAttribute("Standard Attributes")]
        private int _currentPlanetsHelp;

        public float Result => _result;

        public PlanetObjectController SelectedPlanet
        {
            get => _selectedPlanet;
            set => _selectedPlanet = value;
        }

        public PlanetObjectController ResultPlanet
        {
            get => _resultPlanet;
            set => _resultPlanet = value;
        }

        public float SelectedResult
        {
            get => _selectedResult;
            set => _selectedResult = value;
        }

        public GameObject SubmitButtonHand => _submitButtonHand;
        public PackInfo[] PackInfos => _packInfos;
        public bool InHelp
        {
            get => _inHelp;
            set => _inHelp = value;
        }

        public bool Zooming
        {
            get => _zooming;
            set => _zooming = value;
        }

        public GameObject TutorialMark => _tutorialMarkPrefab;
        public GameObject TutorialHand => _tutorialHand;
        public bool InTutorial { get; set; } = false;
        public LNBPoolingController PoolingController => _poolingController;
        public LNBZoomController ZoomController => _zoomController;

        public LNBMovementController MovementController => _movementController;

        public Transform ParentTutorialMark => _parentTutorialMark;


        public A65TutorialController TutorialController => _tutorialController;

        protected override void LoadStatement()
        {
            base.LoadStatement();
            // Reset runs first so that lines, posts and planets are back at the single starting
            // line before the new target and range are written into the pooling controller.
            ResetActivity();
            _inHelp = false;
            _zooming = false;
            _zoomController.ZoomHandTutorial.SetActive(false);
            _movementController.MoveAllowed = true;
            GenerateAndSetResult();
            SetZoomLimit();
            // Integer packs show the truncated value as an int. Otherwise the value is rounded to
            // numbersAfterComa and stored back, so the number shown and the one IsInputOK compares
            // are the same.
            if (_packInfos[CurrentPack].isResultInteger)
                StatementTextComponent.Translator.SetImmediate("C146", new[] { TextTranslator.ValueToId((int) _result) });
            else
            {
                _result = UtilFunctions.RoundToDecimalPoints(_result, _packInfos[CurrentPack].numbersAfterComa);
                StatementTextComponent.Translator.SetImmediate("C146", new[] { TextTranslator.ValueToId(_result) });
            }

            _zoomController.CheckZoomAllowed();
            SubmitButton.gameObject.SetActive(false);
            _poolingController.RemoveLimitMarks();
            // The first statement starts the tutorial and returns; later statements end a tutorial
            // that is still running, which also removes its event handlers.
            if (IsFirstStatement)
            {
                _tutorialController.Init(this);
                return;
            }

            if (InTutorial) _tutorialController.EndTutorial();
        }

        /// <summary>
        /// Counts how many divisions by 10 take IntervalNumber to exactly 1; for example 100 → 10 →
        /// 1 gives 2. Non-integer packs add numbersAfterComa, so with 2 decimals the limit becomes
        /// 4. The loop ends only on an exact 1, so IntervalNumber is expected to be a power of ten
        /// no smaller than 1.
        /// </summary>
        public void SetZoomLimit()
        {
            float interval = _poolingController.IntervalNumber;
            int zoomLimit = 0;
            while (interval != 1f)
            {
                interval /= 10;
                zoomLimit++;
            }

            _zoomController.ZoomLimit = _packInfos[CurrentPack].isResultInteger ? zoomLimit : zoomLimit + _packInfos[CurrentPack].numbersAfterComa;
        }


        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);

            // Tutorial hints are hidden first so they don't overlap the help that follows.
            if (_zoomController.ZoomHandTutorial.activeSelf) _zoomController.ZoomHandTutorial.SetActive(false);
            if (_tutorialHand.activeSelf) _tutorialHand.SetActive(false);
            if (InTutorial) _tutorialController.DestroyInstantiatedMark();
            
            // Planet help runs when a planet is selected but isn't the target, the target lies
            // strictly inside the visible range, and the posts are at MaxIntervalNumber spacing.
            if (_selectedPlanet != null && _result > _poolingController.RealStartingNumber && _result < _poolingController.RealFinalNumber && _selectedResult != _result &&  _poolingController.IntervalNumber == _poolingController.MaxIntervalNumber)
            {
                StartCoroutine(PlanetHelpCoroutine());
            }
            else if ((_result > _poolingController.RealStartingNumber) && (_result < _poolingController.RealFinalNumber) &&
                     (!_zoomController.ZoomAllowed) && (_movementController.CurrentLine == _zoomController.ZoomLimit + 1))
            {
                // Planet help also runs when the target is strictly inside the range, zoom is off
                // and CurrentLine is ZoomLimit + 1 (CurrentLine starts at 1 after a reset).
                StartCoroutine(PlanetHelpCoroutine());
            }
            else
            {
                // Otherwise any selection is cleared and the text quiz runs. These range tests are
                // strict while CheckCorrectLine is inclusive, so a target equal to a range end
                // lands here without any backing out.
                if (_selectedPlanet != null) _selectedPlanet.DeSelectPlanet();
                StartCoroutine(TextHelpCoroutine());
            }

            // Movement and zoom stay locked until CloseHelp turns movement back on; _inHelp marks
            // this state for HelpEnd and OnDestroy.
            _movementController.MoveAllowed = false;
            _zoomController.ZoomAllowed = false;
            _inHelp = true;
        }

        private void GenerateHelpIntervalsText(HelpButtons[] texts, int position)
        {
            // Start of the interval that holds the target: result 347 with interval 10 gives 340;
            // integer packs cast it to int.
            float startingNumber;
            if (_packInfos[CurrentPack].isResultInteger)
                startingNumber = (int) (Mathf.FloorToInt(_result / _poolingController.IntervalNumber) * _poolingController.IntervalNumber);
            
            else
                startingNumber = Mathf.FloorToInt(_result / _poolingController.IntervalNumber) * _poolingController.IntervalNumber;

            // If the target is off the visible range, the range is rebuilt around it. With 340 and
            // interval 10, floor(34) % 10 = 4, so StartingNumber = 340 − 10·7 = 270,
            // RealStartingNumber = 300 and RealFinalNumber = 400. StartingNumber is kept no lower
            // than −3 intervals.
            if (!((_result >= _poolingController.RealStartingNumber) && (_result <= _poolingController.RealFinalNumber)))
            {
                _poolingController.StartingNumber =
                    Mathf.Max(-_poolingController.IntervalNumber * 3,
                        (startingNumber) - _poolingController.IntervalNumber * (Mathf.FloorToInt(startingNumber / _poolingController.IntervalNumber) % 10 + 3));
                _poolingController.RealStartingNumber = _poolingController.StartingNumber + _poolingController.IntervalNumber * 3;
                _poolingController.RealFinalNumber = _poolingController.RealStartingNumber + _poolingController.IntervalNumber * 10;
                _poolingController.ChangeRange(false);
            }

            // With only two lines, posts are added to the bottom line and its images reset before
            // the loop below reads them.
            if (_movementController._lines.Count == 2)
            {
                _poolingController.AddPostToList(false);
                _poolingController.BottomLine.ResetImages();
            }


            // Finds the post pair that brackets the target, writes its labels into the button at
            // position and marks that button correct.
            int correctValueIndex = 0;
            for (int j = 0; j < _poolingController.BottomLine.LinePosts.Count - 1; j++)
                if ((_result >= _poolingController.BottomLine.LinePosts[j].PostNumber && (_result < _poolingController.BottomLine.LinePosts[j + 1].PostNumber)))
                {
                    correctValueIndex = j;
                    texts[position].Correct = true;
                    texts[position].Text.text = _poolingController.BottomLine.LinePosts[j].Text.text + " - " + _poolingController.BottomLine.LinePosts[j + 1].Text.text;
                    texts[position].gameObject.SetActive(true);
                }

            // Picks two post indices from 3 to 12 (the int Random.Range excludes 13) that pass
            // CheckValue. Each wrong label uses posts i and i + 1, so posts up to index 13 are
            // read.
            int[] randomValuesIndex = new int[2];
            int size = 0;
            while (size < 2)
            {
                randomValuesIndex[size] = Random.Range(3, 13);
                if (!CheckValue(randomValuesIndex, correctValueIndex, size))
                    continue;
                size++;
            }

            // Wrong labels go to the first buttons not marked correct, at most two of them.
            int worngAnswer = 0;
            for (int i = 0; i < texts.Length; i++)
                if (!texts[i].Correct && worngAnswer < randomValuesIndex.Length)
                {
                    texts[i].Correct = false;
                    texts[i].Text.text = _poolingController.BottomLine.LinePosts[randomValuesIndex[worngAnswer]].Text.text + " - " +
                                         _poolingController.BottomLine.LinePosts[randomValuesIndex[worngAnswer] + 1].Text.text;
                    texts[i].gameObject.SetActive(true);
                    worngAnswer++;
                }

            // Font sizes are evened out one frame later.
            StartCoroutine(SetSameFontSize());
        }

        /// <summary>
        /// Rejects a candidate index whose post number is negative, that lies within one index of
        /// the correct interval, or that repeats the previous pick. For example, with correctValue
        /// 6 the indices 5, 6 and 7 are rejected. Only the previous entry is compared, which covers
        /// the two picks made by the caller.
        /// </summary>
        private bool CheckValue(int[] values, int correctValue, int index)
        {
            if (_poolingController.BottomLine.LinePosts[values[index]].PostNumber < 0)
                return false;

            if (Mathf.Abs(values[index] - correctValue) < 2)
                return false;

            if (index == 0)
                return true;

            if (values[index] == values[index - 1])
                return false;

            return true;
        }

        /// <summary>
        /// Waits one frame so auto-sizing has set each button's size, then applies the smallest
        /// size to all three with auto-sizing turned off, so the answers match. The starting value
        /// of 1000 is an upper bound that any real size replaces.
        /// </summary>
        private IEnumerator SetSameFontSize()
        {
            yield return null;
            float minSize = 1000;
            for (int i = 0; i < _helpAnswersText.Length; i++)
                if (_helpAnswersText[i].Text.fontSize <= minSize)
                    minSize = _helpAnswersText[i].Text.fontSize;

            for (int i = 0; i < _helpAnswersText.Length; i++)
            {
                _helpAnswersText[i].Text.enableAutoSizing = false;
                _helpAnswersText[i].Text.fontSize = minSize;
            }
        }

        /// <summary>
        /// Inclusive test of whether the target lies in the visible range; TextHelpCoroutine uses
        /// it to decide whether to keep stepping back.
        /// </summary>
        public bool CheckCorrectLine()
        {
            return _result >= _poolingController.RealStartingNumber && _result <= _poolingController.RealFinalNumber;
        }

        /// <summary>
        /// Runs when the help quiz closes. Movement returns, only the correct answer stays visible,
        /// and a tutorial mark is placed on the bottom line's target interval. The collider
        /// handlers are then subscribed so that reaching the mark enables zoom.
        /// </summary>
        public void CloseHelp()
        {
            _movementController.MoveAllowed = true;
            for (int i = 0; i < _helpAnswersText.Length; i++)
                if (!(_helpAnswersText[i].Correct))
                    _helpAnswersText[i].gameObject.SetActive(false);
            _tutorialController.CheckOnInstantiatedPosts();
            _tutorialController.InitHelp();
            _tutorialHand.SetActive(true);
        }

        /// <summary>
        /// Unlocks the help component only while the quiz panel is active, matching the Lock in
        /// TextHelpCoroutine. It then clears the Correct flags for the next quiz and removes the
        /// handlers that InitHelp added.
        /// </summary>
        public void HelpEnd()
        {
            if (_helpObject.activeInHierarchy)
                HelpComponent.Unlock();
            for (int i = 0; i < _helpAnswersText.Length; i++) _helpAnswersText[i].Correct = false;
            _inHelp = false;
            _helpObject.SetActive(false);
            _tutorialController.EndHelp();
        }

        
        private IEnumerator TextHelpCoroutine()
        {
            HelpComponent.Lock();
            // The bottom line is read once here, so the colour reset after the loop acts on this
            // same object.
            LNBSliderController line = _poolingController.BottomLine;
            // Runs once for each line above the first two, with the count taken at the start. Each
            // pass in which the range still misses the target flashes the line red, steps back one
            // line and keeps zoom off.
            for(int i = 2, count = _movementController._lines.Count; i < count; i++)
                if (!CheckCorrectLine())
                {
                    line.LineImage.color = Color.red;
                    yield return new WaitForSeconds(0.5f);
                    _movementController.MovementBackButton();
                    _zoomController.ZoomAllowed = false;
                    yield return new WaitForSeconds(1f);
                }

            _planetController.CanSelectPlanet = true;
            line.LineImage.color = Color.white;
            _helpObject.SetActive(true);
            if (_packInfos[CurrentPack].isResultInteger)
                _helpQuestionText.SetImmediate("C151", new[] { TextTranslator.ValueToId((int) _result) });
            else
                _helpQuestionText.SetImmediate("C151", new[] { UtilFunctions.NumberToString(_result, _packInfos[CurrentPack].numbersAfterComa) });
            // The int Random.Range excludes its upper bound, so the correct answer goes into
            // button 0, 1 or 2.
            int correctIndex = Random.Range(0, 3);
            GenerateHelpIntervalsText(_helpAnswersText, correctIndex);
            yield return null;
        }

        /// <summary>
        /// Marks the result planet when CurrentStep is 2, or when zoom is off and a result planet
        /// exists; otherwise it just lets the player pick a planet again.
        /// </summary>
        private IEnumerator PlanetHelpCoroutine()
        {
            _zoomController.DeselectPlanet();
            if (CurrentStep == 2 || (!_zoomController.ZoomAllowed && _resultPlanet != null))
                StartCoroutine(_resultPlanet.MarkResultPlanet());
            else
                _planetController.CanSelectPlanet = true;
            yield return null;
        }

        /// <summary>
        /// Ignored when no planet is selected; otherwise input is locked and LastResult is set
        /// before the base class handles the submission.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            if (_selectedPlanet != null)
            {
                if (IsFirstStatement) _submitButtonHand.SetActive(false);
                _movementController.MoveAllowed = false;
                _zoomController.ZoomAllowed = false;
                _planetController.CanSelectPlanet = false;
                LastResult = IsInputOK();
                base.OnSubmitButtonClick();
            }
        }

        public void ResetActivity()
        {
            _firstLineAnimator.gameObject.SetActive(true);
            for (int i = _movementController._lines.Count - 1; i > 1; i--)
            {
                Destroy(_movementController._lines[i].gameObject);
                _movementController._lines.RemoveAt(i);
            }

            _zoomController.SliderLineController = _movementController._lines[1];
            Transform currentLine = _movementController._lines[1]._lineTransform;
            if (currentLine.childCount > 0)
                Destroy(currentLine.GetChild(0).gameObject);
            _movementController.CurrentLine = 1;
            _poolingController.AddPostToList(true);
            _poolingController.ResetPositions();
            _firstLineAnimator.SetTrigger("Reset");
            _sliderAnimator.SetTrigger("Unlock");
            if (SelectedPlanet != null) SelectedPlanet.DeSelectPlanet();

            _planetController.ResetPlanets();
            _selectedPlanet = null;
            _result = 0;
            _helpObject.SetActive(false);
            _helpHand.SetActive(false);
            _movementController.ResetValues();
            _movementController.MoveAllowed = true;
            _zoomController.ZoomAllowed = true;
            _planetController.CanSelectPlanet = true;
            // Clearing these flags, lists and counters lets the next statement start with no
            // locked lines, no stored line positions and a zoom count of zero.
            _planetController._resultGenerated = false;
            _poolingController.LastSpaceLinePositions.Clear();
            _zoomAnimationController.StopCoroutinesZoom();
            _zoomController.LockedLines.Clear();
            _zoomController.ZoomCounter = 0;
        }

        /// <summary>
        /// Exact float comparison, so the planet's number must match the stored target exactly;
        /// LoadStatement finishes rounding _result before any submission is possible.
        /// </summary>
        private bool IsInputOK()
        {
            if (_result == _selectedPlanet.PlanetNumber)
                return true;
            return false;
        }

        private void GenerateAndSetResult()
        {
            // The float Random.Range can return maxRange itself; for example, a range of 1000–5000
            // with dividingNumber 10 gives up to 500 before RoundResult.
            _result = Random.Range(_packInfos[CurrentPack].minRange, _packInfos[CurrentPack].maxRange) / _packInfos[CurrentPack].dividingNumber;
            RoundResult();
            CheckValidResult();
            // The range start is the target floored to a multiple of normalizerNumber, plus 1 to 9
            // steps of multiplierNumber: target 347 with normalizer 100 and multiplier 10 gives
            // 300 + 10k, for example 350.
            float startingNumber = _packInfos[CurrentPack].normalizerNumber * Mathf.FloorToInt(_result / _packInfos[CurrentPack].normalizerNumber) + Random.Range(1, 10) * _packInfos[CurrentPack].multiplierNumber;
            _poolingController.IntervalNumber = _packInfos[CurrentPack].initialInterval;
            // StartingNumber sits three intervals before the real start, and the real range spans
            // ten intervals. With start 350 and interval 100 this gives 50, 350 and 1350, so the
            // target can begin outside the visible range.
            _poolingController.StartingNumber = (startingNumber) - 3 * _poolingController.IntervalNumber;
            _poolingController.RealStartingNumber = _poolingController.StartingNumber + _poolingController.IntervalNumber * 3;
            _poolingController.RealFinalNumber = _poolingController.RealStartingNumber + _poolingController.IntervalNumber * 10;
            _poolingController.ChangeRange(false);
            _poolingController.ResetBottomLinePosts();
        }

        /// <summary>
        /// Integer packs reroll while the target is a multiple of 10, including 0. Decimal packs
        /// reroll while the target, counted in MaxIntervalNumber steps, is a multiple of 10; for
        /// example 2.30 with a step of 0.01 gives 230.
        /// </summary>
        private void CheckValidResult()
        {
            if (_packInfos[CurrentPack].isResultInteger)
            {
                while (_result % 10 == 0)
                {
                    _result = Random.Range(_packInfos[CurrentPack].minRange, _packInfos[CurrentPack].maxRange) / _packInfos[CurrentPack].dividingNumber;
                    RoundResult();
                }
            }
            else
            {
                float intervals = (float) Math.Round(_result * (1 / _poolingController.MaxIntervalNumber), _packInfos[CurrentPack].numbersAfterComa);
                while (Mathf.Approximately(intervals % 10, 0))
                {
                    _result = Random.Range(_packInfos[CurrentPack].minRange, _packInfos[CurrentPack].maxRange) / _packInfos[CurrentPack].dividingNumber;
                    RoundResult();
                    intervals = (float) Math.Round(_result * (1 / _poolingController.MaxIntervalNumber), _packInfos[CurrentPack].numbersAfterComa);
                }
            }
        }

        /// <summary>
        /// Truncates rather than rounds. Integer packs cast to int (47.9 becomes 47); other packs
        /// keep numbersAfterComa decimals, so 3.14159 with 2 goes 314.159 → 314 → 3.14.
        /// </summary>
        private void RoundResult()
        {
            if (_packInfos[CurrentPack].isResultInteger)
                _result = (int) _result;
            else
            {
                _result = (float) (Math.Truncate(Mathf.Pow(10, PackInfos[CurrentPack].numbersAfterComa) * _result) / Mathf.Pow(10, PackInfos[CurrentPack].numbersAfterComa));
            }
        }

        /// <summary>
        /// OnInit and the pool's ManualStart run first so the lines and posts exist before
        /// LoadStatement resets and fills them.
        /// </summary>
        private void Start()
        {
            OnInit();
            _poolingController.ManualStart();
            LoadStatement();
        }

        /// <summary>
        /// The tutorial subscribes to static events, so its handlers are removed here to stop them
        /// running once this object is gone.
        /// </summary>
        protected override void OnDestroy()
        {
            if (InTutorial) _tutorialController.EndTutorial();
            if (InHelp) _tutorialController.EndHelp();
            base.OnDestroy();
        }

        [Serializable]
        private struct StatementType
        {
            [SerializeField] private float result;
            [SerializeField] private float startingNumber;
            [SerializeField] private float finalNumber;
        }
    }
}
