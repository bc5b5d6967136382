/*
 * Runs a number exercise in which the child picks the right value from three or six buttons. For
 * each statement, GenerateStatement draws the answer and distinct distractors from the current
 * pack's ranges, shuffles them onto the buttons, and picks a statement text id and audio
 * composition by question type. CheckResult compares the pressed button's value with _answer and
 * colors the feedback. HelpAction either reacts to a wrong pick (IncorrectResult) or gives help
 * with no pick (HelpResult). Both hide wrong buttons and play help audio built from the same
 * _answer and _currentPackType. The pack settings used at each step are indexed by the base
 * class's CurrentPack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.TranslationModule.Components;
using Core.Contents;

namespace Contents.AppletControllers.A1
{
    public class A1Controller : Applet
    {
        /// <summary>
        /// Trigger name sent to _screenAnimator on each screen feedback change.
        /// </summary>
        private readonly string FEEDBACK_ANIMATION = "feedback";
        /// <summary>
        /// Seconds the buttons stay disabled after a new statement or a correct answer; it also
        /// sets the help and result delays.
        /// </summary>
        private readonly float BUTTON_DISABLED_TIME = 4f;

        public float DisabledButtonsTime => BUTTON_DISABLED_TIME;


        /// <summary>
        /// One entry per pack, indexed by CurrentPack; each entry gives the question type and the
        /// inclusive ranges for the answer and the distractors.
        /// </summary>
        [SerializeField]
        private PackInfo[] _packInfo = null;

        [Header("Scene references")]
        [SerializeField]
        private SoundTextTranslator _additionalTranslator = null;
        [SerializeField]
        private A1Button[] _buttons = null;
        [SerializeField]
        private Image _screenBackground = null;
        [SerializeField]
        private Image _screenImage = null;
        [SerializeField]
        private Animator _screenAnimator = null;

        [Header("Feedback elements")]
        [SerializeField, Tooltip("First image is correct, second is incorrect, third is talking")]
        private Sprite[] _screenFeedback = null;
        [SerializeField, Tooltip("First color is correct, second is incorrect")]
        private Color[] _buttonColors = null;
        [SerializeField, Tooltip("First color is correct, second is incorrect, third is talking")]
        private Color[] _screenColors = null;

        /// <summary>
        /// Value of the correct button for the current statement, drawn in GenerateRandomNumbers.
        /// </summary>
        private int _answer = default;

        /// <summary>
        /// Starts as the pack's type, but RandomSum and RandomRest are replaced by the concrete
        /// PlusOne/PlusTwo or MinusOne/MinusTwo type, so the help audio matches the statement
        /// asked.
        /// </summary>
        private QuestionType _currentPackType = default;
        /// <summary>
        /// Statement numbers in button order after the shuffle; TwoNumbers uses it to keep its
        /// second number off every button.
        /// </summary>
        private List<int> _sortedStatementNumbers = null;
        private List<int> _statementNumbers = null;
        /// <summary>
        /// Null until a button is pressed for the current statement; HelpAction uses it to choose
        /// between the wrong-answer and the plain help sequence.
        /// </summary>
        private A1Button _pressedButton = null;
        /// <summary>
        /// Audio id and parameters replayed by the sound button; GenerateHelpTextAndAudios
        /// overwrites it with the help audio.
        /// </summary>
        private AudioCompositionType _statementAudioComposition = default;

        private enum QuestionType
        {
            OneNumber,
            TwoNumbers,
            NextNumber,
            PreviousNumber,
            PlusOne,
            PlusTwo,
            RandomSum,
            MinusOne,
            MinusTwo,
            RandomRest,
            OneNumberSimplified,
            NextNumberSimplified,
            PreviousNumberSimplified
        }
        private enum PackComposition
        {
            ThreeButtons,
            SixButtons
        }
        private enum ScreenStatus
        {
            Correct,
            Incorrect,
            Talking
        }
        /// <summary>
        /// Held in a mutable field, so SetAudioComposition calls on _statementAudioComposition
        /// change the stored value in place.
        /// </summary>
        private struct AudioCompositionType
        {
            public string Id { get;  private set; }
            public string[] Parameters { get; private set; }

            public void SetAudioComposition (string id, string[] parameters = null)
            {
                Id = id;
                Parameters = parameters;
            }
        }
        [System.Serializable]
        private struct PackInfo
        {
            [SerializeField]
            private QuestionType _packType;
            [SerializeField]
            private NumberRange _answer;
            [SerializeField]
            private NumberRange _randomNumbers;

            public QuestionType PackType => _packType;
            public NumberRange Answer => _answer;
            public NumberRange RandomNumbers => _randomNumbers;
        }
        [System.Serializable]
        private struct NumberRange
        {
            [SerializeField]
            private int _min;
            [SerializeField]
            private int _max;

            public int Min => _min;
            public int Max => _max;
        }
        /// <summary>
        /// Simplified types use three buttons; all others use six.
        /// </summary>
        private Dictionary<QuestionType, PackComposition> _questionTypeToNumButtons = new Dictionary<QuestionType, PackComposition>
        {
            { QuestionType.OneNumber, PackComposition.SixButtons},
            { QuestionType.TwoNumbers, PackComposition.SixButtons},
            { QuestionType.NextNumber, PackComposition.SixButtons},
            { QuestionType.PreviousNumber, PackComposition.SixButtons},
            { QuestionType.PlusOne, PackComposition.SixButtons},
            { QuestionType.PlusTwo, PackComposition.SixButtons},
            { QuestionType.RandomSum, PackComposition.SixButtons},
            { QuestionType.MinusOne, PackComposition.SixButtons},
            { QuestionType.MinusTwo, PackComposition.SixButtons},
            { QuestionType.RandomRest, PackComposition.SixButtons},
            { QuestionType.OneNumberSimplified, PackComposition.ThreeButtons},
            { QuestionType.NextNumberSimplified, PackComposition.ThreeButtons},
            { QuestionType.PreviousNumberSimplified, PackComposition.ThreeButtons}

        };
        /// <summary>
        /// Total wrong buttons that HelpResult hides. IncorrectResult hides one fewer besides the
        /// pressed button, so a six-button pack with 3 ends with three buttons visible, the correct
        /// one among them.
        /// </summary>
        private Dictionary<QuestionType, int> _questionTypeToDisabledButtons = new Dictionary<QuestionType, int>
        {
            { QuestionType.OneNumber, 3},
            { QuestionType.TwoNumbers, 3},
            { QuestionType.NextNumber, 3},
            { QuestionType.PreviousNumber, 3},
            { QuestionType.PlusOne, 3},
            { QuestionType.PlusTwo, 3},
            { QuestionType.RandomSum, 3},
            { QuestionType.MinusOne, 3},
            { QuestionType.MinusTwo, 3},
            { QuestionType.RandomRest, 3},
            { QuestionType.OneNumberSimplified, 1},
            { QuestionType.NextNumberSimplified, 1},
            { QuestionType.PreviousNumberSimplified, 1}
        };
        public void CheckResult(A1Button button)
        {
            // Presses are ignored while the UI is locked, for example during the result and help
            // coroutines.
            if (UI.IsLocked) return;

            StatementTextComponent.SoundTranslator.Stop();
            _additionalTranslator.SoundTranslator.Stop();
            EnableButtons(false);
            _pressedButton = button;

            // A button is correct when its stored value equals _answer.
            LastResult = _pressedButton._answer == _answer;

            if (LastResult)
                StartCoroutine(CorrectResult());
            else
                _pressedButton.ButtonColor = _buttonColors[1];

            // A wrong answer on any step but 0 first colors every button before submitting. Step 0
            // or a correct answer submits at once, while CorrectResult runs alongside.
            if (CurrentStep != 0 && !LastResult)
                StartCoroutine(ShowResult());
            else
                base.OnSubmitButtonClick();
        }
        private void Start()
        {
            OnInit();
            LoadStatement();
            // Statement audio in this applet is played through _additionalTranslator by the
            // coroutines below.
            StatementTextComponent.AutoPlay = false;
        }
        protected override void LoadStatement()
        {
            // Numbers and Translator.Id are set before base.LoadStatement runs.
            GenerateStatement();
            base.LoadStatement();
        }
        protected override void OnSoundButtonClick()
        {
            if (UI.IsLocked) return;
            // Replays the stored statement or help composition on the additional translator.
            _additionalTranslator.SetImmediate(_statementAudioComposition.Id, _statementAudioComposition.Parameters);
            base.OnSoundButtonClick();
        }
        protected override void HelpAction(bool calledByHelper)
        {
            // After a wrong pick, help runs the wrong-answer sequence; without one, it runs the
            // plain help sequence.
            StartCoroutine(_pressedButton != null ? IncorrectResult() : HelpResult());
            base.HelpAction(calledByHelper);
        }
        #region Statement Generation
        private void GenerateStatement()
        {
            StatementTextComponent.SoundTranslator.Stop();
            _additionalTranslator.SoundTranslator.Stop();
            ActivateButtons(true);
            _pressedButton = null;
            // Buttons stay non-interactive for BUTTON_DISABLED_TIME while the statement is spoken.
            StartCoroutine(LockButtons(BUTTON_DISABLED_TIME));

            GenerateRandomNumbers();
            SetScreenFeedback(ScreenStatus.Talking);
            GenerateTextAndAudios();
        }
        private void OnClipsAreUpdated()
        {
            StartCoroutine(ShowCorrectAnswerCoroutine());   
        }
        private IEnumerator ShowCorrectAnswerCoroutine()
        {
            _additionalTranslator.SoundTranslator.OnClipsAreUpdated -= OnClipsAreUpdated;
            yield return new WaitForSeconds(_additionalTranslator.ClipsDuration + 1);
            // Enlarges the button holding the correct value once the intro clips and one extra
            // second have passed; for example, 3 s of clips give a 4 s wait.
            StartCoroutine(System.Array.Find(_buttons, x => x._answer == _answer).SizeCoroutine(1.2f, 20));
        }
        private void GenerateTextAndAudios()
        {
            _currentPackType = _packInfo[CurrentPack].PackType;
            switch (_currentPackType)
            {
                case QuestionType.OneNumber:
                case QuestionType.OneNumberSimplified:
                    StatementTextComponent.Translator.Id = "S4";
                    // OneNumber uses the answer's prefixed id as the composition id, with no
                    // parameters.
                    _statementAudioComposition.SetAudioComposition(TextTranslator.AddNumberPrefix(_answer));
                    // The first statement plays an intro clip after SoundCoroutine's delay and
                    // sets up the correct-button hint. Later statements replay the composition
                    // through OnSoundButtonClick, which does nothing while the UI is locked.
                    if(IsFirstStatement)
                        StartCoroutine( SoundCoroutine("C286", new string[] { TextTranslator.ValueToId(_answer) }));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.TwoNumbers:
                    int secondNumber;
                    do
                    {
                        // Max + 1 because the integer Random.Range excludes its upper bound. The
                        // range needs at least one value not already on a button for this loop to
                        // end.
                        secondNumber = Random.Range(_packInfo[CurrentPack].RandomNumbers.Min, _packInfo[CurrentPack].RandomNumbers.Max + 1);
                    } while (_sortedStatementNumbers.Contains(secondNumber));
                    StatementTextComponent.Translator.Id = "S5";
                    // The answer is said first or second with equal odds.
                    _statementAudioComposition.SetAudioComposition("C150", Random.value > 0.5f ? new string[] {TextTranslator.ValueToId(_answer), TextTranslator.ValueToId(secondNumber) } : new string[] {TextTranslator.ValueToId(secondNumber), TextTranslator.ValueToId(_answer) });
                    if(IsFirstStatement)
                        StartCoroutine( SoundCoroutine("C287", _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.NextNumber:
                case QuestionType.NextNumberSimplified:
                    StatementTextComponent.Translator.Id = "S10";
                    // NextNumber names the number before the answer; an answer of 7 gives 6.
                    _statementAudioComposition.SetAudioComposition("C154", new string[] { TextTranslator.ValueToId(_answer -1) });
                    if (IsFirstStatement)
                        StartCoroutine( SoundCoroutine("C152", _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.PreviousNumber:
                case QuestionType.PreviousNumberSimplified:
                    StatementTextComponent.Translator.Id = "S11";
                    // PreviousNumber names the number after the answer; an answer of 7 gives 8.
                    _statementAudioComposition.SetAudioComposition("C155", new string[] { TextTranslator.ValueToId(_answer + 1) });
                    if (IsFirstStatement)
                        StartCoroutine( SoundCoroutine("C153", _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.PlusOne:
                    StatementTextComponent.Translator.Id = "S658";
                    // Operands are answer - 1 and 1; an answer of 5 gives 4 and 1.
                    _statementAudioComposition.SetAudioComposition("C158", new string[] { TextTranslator.ValueToId(_answer - 1), TextTranslator.ValueToId(1) } );
                    if (IsFirstStatement)
                        StartCoroutine( SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.PlusTwo:
                    StatementTextComponent.Translator.Id = "S658";
                    _statementAudioComposition.SetAudioComposition("C158", new string[] { TextTranslator.ValueToId(_answer - 2), TextTranslator.ValueToId(2) });
                    if (IsFirstStatement)
                        StartCoroutine(SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                  case QuestionType.RandomSum:
                    // Float Random.Range; values above 0.5 choose PlusOne, otherwise PlusTwo. The
                    // chosen type replaces _currentPackType for the help audio.
                    _currentPackType = Random.Range(0, 1f) > 0.5f ? QuestionType.PlusOne : QuestionType.PlusTwo;
                    switch (_currentPackType)
                    {
                        case QuestionType.PlusOne:
                            StatementTextComponent.Translator.Id = "S658";
                            _statementAudioComposition.SetAudioComposition("C158", new string[] { TextTranslator.ValueToId(_answer - 1), TextTranslator.ValueToId(1) });
                            if (IsFirstStatement)
                                StartCoroutine(SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                            else
                                OnSoundButtonClick();
                            break;
                        case QuestionType.PlusTwo:
                            StatementTextComponent.Translator.Id = "S658";
                            _statementAudioComposition.SetAudioComposition("C158", new string[] { TextTranslator.ValueToId(_answer - 2), TextTranslator.ValueToId(2) });
                            if (IsFirstStatement)
                                StartCoroutine(SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                            else
                                OnSoundButtonClick();
                            break;
                    }
                    break;
                case QuestionType.MinusOne:
                    StatementTextComponent.Translator.Id = "S658";
                    // Operands are answer + 1 and 1; an answer of 3 gives 4 and 1.
                    _statementAudioComposition.SetAudioComposition("C159", new string[] { TextTranslator.ValueToId(_answer + 1), TextTranslator.ValueToId(1) });
                    if (IsFirstStatement)
                        StartCoroutine( SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.MinusTwo:
                    StatementTextComponent.Translator.Id = "S658";
                    _statementAudioComposition.SetAudioComposition("C159", new string[] { TextTranslator.ValueToId(_answer + 2), TextTranslator.ValueToId(2) });
                    if (IsFirstStatement)
                        StartCoroutine(SoundCoroutine(_statementAudioComposition.Id,_statementAudioComposition.Parameters));
                    else
                        OnSoundButtonClick();
                    break;
                case QuestionType.RandomRest:
                    // Same coin flip as RandomSum, choosing MinusOne or MinusTwo.
                    _currentPackType = Random.Range(0, 1f) > 0.5f ? QuestionType.MinusOne : QuestionType.MinusTwo;
                    switch (_currentPackType)
                    {
                        case QuestionType.MinusOne:
                            StatementTextComponent.Translator.Id = "S658";
                            _statementAudioComposition.SetAudioComposition("C159", new string[] { TextTranslator.ValueToId(_answer + 1), TextTranslator.ValueToId(1) });
                            if (IsFirstStatement)
                                StartCoroutine(SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                            else
                                OnSoundButtonClick();
                            break;
                        case QuestionType.MinusTwo:
                            StatementTextComponent.Translator.Id = "S658";
                            _statementAudioComposition.SetAudioComposition("C159", new string[] { TextTranslator.ValueToId(_answer + 2), TextTranslator.ValueToId(2) });
                            if (IsFirstStatement)
                                StartCoroutine(SoundCoroutine(_statementAudioComposition.Id, _statementAudioComposition.Parameters));
                            else
                                OnSoundButtonClick();
                            break;
                    }
                    break;
            }
        }
        private void GenerateHelpTextAndAudios()
        {
            // OneNumber and TwoNumbers have no case here, so their help replays the unchanged
            // statement composition.
            switch (_currentPackType)
            {
                case QuestionType.NextNumber:
                case QuestionType.NextNumberSimplified:
                    _statementAudioComposition.SetAudioComposition("C156", new string[] { TextTranslator.ValueToId(_answer - 1), TextTranslator.ValueToId(_answer) } );
                    break;
                case QuestionType.PreviousNumber:
                case QuestionType.PreviousNumberSimplified:
                    _statementAudioComposition.SetAudioComposition("C157", new string[] {TextTranslator.ValueToId(_answer + 1), TextTranslator.ValueToId(_answer) } );
                    break;
                case QuestionType.PlusOne:
                    // For an answer of 5, the parameters are 4, 1 and 4.
                    _statementAudioComposition.SetAudioComposition("C160", new string[] { TextTranslator.ValueToId(_answer - 1), TextTranslator.ValueToId(1), TextTranslator.ValueToId(_answer - 1) } );
                    break;
                case QuestionType.PlusTwo:
                    // For an answer of 5, the parameters are 3, 2 and 5.
                    _statementAudioComposition.SetAudioComposition("C164", new string[] {TextTranslator.ValueToId(_answer - 2), TextTranslator.ValueToId(2), TextTranslator.ValueToId(_answer) } );
                    break;
                case QuestionType.MinusOne:
                    _statementAudioComposition.SetAudioComposition("C161", new string[] { TextTranslator.ValueToId(_answer + 1), TextTranslator.ValueToId(1), TextTranslator.ValueToId(_answer + 1) } );
                    break;
                case QuestionType.MinusTwo:
                    _statementAudioComposition.SetAudioComposition("C165", new string[] { TextTranslator.ValueToId(_answer + 2), TextTranslator.ValueToId(2), TextTranslator.ValueToId(_answer + 2) } );
                    break;
            }
            // Both translators stop before the help audio starts, so clips don't overlap.
            StatementTextComponent.SoundTranslator.Stop();
            _additionalTranslator.SoundTranslator.Stop();
            _additionalTranslator.SetImmediate(_statementAudioComposition.Id, _statementAudioComposition.Parameters);
        }
        private IEnumerator SoundCoroutine(string id, string[] parameters = null, float waitTime = 1)
        {
            yield return new WaitForSeconds(waitTime);
            _additionalTranslator.SetImmediate(id, parameters);
            // Only the first statement subscribes; ShowCorrectAnswerCoroutine unsubscribes, so the
            // hint runs once per subscription.
            if(IsFirstStatement)
                _additionalTranslator.SoundTranslator.OnClipsAreUpdated += OnClipsAreUpdated;
        }
        private void GenerateRandomNumbers()
        {
            PackInfo info = _packInfo[CurrentPack];
            _statementNumbers = new List<int>();
            // The answer is drawn inclusively from the pack's answer range and is always the first
            // entry before the shuffle.
            _statementNumbers.Add(_answer = Random.Range(info.Answer.Min, info.Answer.Max + 1));
            int number;
            int numButtonsToPopulate = PackCompositionToInt(_questionTypeToNumButtons[_packInfo[CurrentPack].PackType]);
            // Distractors are distinct from each other and from the answer, so RandomNumbers must
            // hold enough distinct values to fill the buttons.
            while (_statementNumbers.Count < numButtonsToPopulate)
            {
                number = Random.Range(info.RandomNumbers.Min, info.RandomNumbers.Max + 1);
                if (_statementNumbers.Contains(number))
                    continue;
                else
                    _statementNumbers.Add(number);
            }
            // Shuffles by repeatedly moving a random entry to the sorted list; _statementNumbers
            // ends empty.
            _sortedStatementNumbers = new List<int>();
            while (_statementNumbers.Count > 0)
            {
                number = Random.Range(0, _statementNumbers.Count);
                _sortedStatementNumbers.Add(_statementNumbers[number]);
                _statementNumbers.RemoveAt(number);
            }
            // textMin ends as the digit count of the largest number; for 3, 12 and 7 the largest
            // is 12, giving 2. Since it starts at 0, an all-negative set yields 1.
            int textMin = 0;
            for (int i = 0; i < _sortedStatementNumbers.Count; i++)
            {
                if (_sortedStatementNumbers[i] >= textMin)
                    textMin = _sortedStatementNumbers[i];
            }
            textMin = textMin.ToString().Length;
            // Only the first numButtonsToPopulate buttons receive values.
            for (int i = 0; i < numButtonsToPopulate; i++)
                _buttons[i].SetButtonVariables(_sortedStatementNumbers[i], textMin);
        }
        #endregion
        private IEnumerator CorrectResult()
        {
            StartCoroutine(_pressedButton.ColorCoroutine(_buttonColors[0]));
            SetScreenFeedback(ScreenStatus.Correct);

            yield return new WaitForSeconds(BUTTON_DISABLED_TIME);

            EnableButtons(true);
        }
        private IEnumerator LockButtons(float time)
        {
            EnableButtons(false);
            yield return new WaitForSeconds(time);
            EnableButtons(true);
        }
        private IEnumerator IncorrectResult()
        {
            // The UI stays locked through the two waits until the help audio starts.
            LockUI();

            int disabledButtons = 0;
            SetScreenFeedback(ScreenStatus.Incorrect);
            StartCoroutine(_pressedButton.ColorCoroutine(_buttonColors[1]));

            yield return new WaitForSeconds(2f);

            _pressedButton.gameObject.SetActive(false);
            int buttonsNumber = PackCompositionToInt(_questionTypeToNumButtons[_packInfo[CurrentPack].PackType]);
            // One less than the table value because the pressed button is hidden too.
            int buttonsToDisableNumber = _questionTypeToDisabledButtons[_packInfo[CurrentPack].PackType] - 1;
            for (int i = 0; i < buttonsNumber; i++)
            {
                // The correct button and the pressed one are never counted here.
                if (_buttons[i]._answer != _answer && _buttons[i] != _pressedButton && disabledButtons < buttonsToDisableNumber)
                {
                    _buttons[i].gameObject.SetActive(false);
                    disabledButtons++;
                }
            }
            // Waits 4 - 2 = 2 seconds.
            yield return new WaitForSeconds(BUTTON_DISABLED_TIME - BUTTON_DISABLED_TIME / 2);

            SetScreenFeedback(ScreenStatus.Talking);
            GenerateHelpTextAndAudios();
            EnableButtons(true);

            UnLockUI();
        }
        private IEnumerator ShowResult()
        {
            LockUI();

            EnableButtons(false);
            SetScreenFeedback(ScreenStatus.Incorrect);
            // Every button in _buttons is colored, whatever the pack's button count.
            for (int i = 0; i < _buttons.Length; i++)
                StartCoroutine(_buttons[i].ColorCoroutine(_buttons[i]._answer == _answer ? _buttonColors[0] : _buttonColors[1]));

            yield return new WaitForSeconds(BUTTON_DISABLED_TIME);

            EnableButtons(true);

            UnLockUI();
            base.OnSubmitButtonClick();
        }
        private IEnumerator HelpResult()
        {
            LockUI();
            int disabledButtons = 0;
            int buttonsNumber = PackCompositionToInt(_questionTypeToNumButtons[_packInfo[CurrentPack].PackType]);
            int buttonsToDisableNumber = _questionTypeToDisabledButtons[_packInfo[CurrentPack].PackType];
            for (int i = 0; i < buttonsNumber; i++)
            {
                // Skips the correct button and buttons already hidden, and stops once the table
                // count is reached.
                if (_buttons[i]._answer != _answer && _buttons[i].gameObject.activeSelf)
                {
                    disabledButtons++;
                    _buttons[i].gameObject.SetActive(false);
                }
                if (disabledButtons >= buttonsToDisableNumber)
                    break;
            }
            yield return new WaitForSeconds(BUTTON_DISABLED_TIME);
            SetScreenFeedback(ScreenStatus.Talking);
            GenerateHelpTextAndAudios();
            EnableButtons(true);

            UnLockUI();
        }

        private void EnableButtons(bool buttonInteractionStatus)
        {
            // Only the first two or six buttons for the pack are touched.
            int numButtons = PackCompositionToInt(_questionTypeToNumButtons[_packInfo[CurrentPack].PackType]);
            for(int i = 0; i < numButtons; i++)
                _buttons[i].ButtonInteraction = buttonInteractionStatus;
        }
        private void ActivateButtons(bool buttonStatus)
        {
            int numButtons = PackCompositionToInt(_questionTypeToNumButtons[_packInfo[CurrentPack].PackType]);
            for (int i = 0; i < numButtons; i++)
                _buttons[i].gameObject.SetActive(buttonStatus);
        }
        /// <summary>
        /// Any value other than ThreeButtons maps to six.
        /// </summary>
        private int PackCompositionToInt(PackComposition composition)
        {
            switch (composition)
            {
                case PackComposition.ThreeButtons:
                    return 3;
                default:
                    return 6;
            }
        }
        private void SetScreenFeedback(ScreenStatus status, bool animate = true)
        {
            // The enum's integer value indexes the sprite and color arrays.
            _screenImage.sprite = _screenFeedback[(int)status];
            _screenBackground.color = _screenColors[(int)status];
            if (animate)
                _screenAnimator.SetTrigger(FEEDBACK_ANIMATION);
        }
    }
}
