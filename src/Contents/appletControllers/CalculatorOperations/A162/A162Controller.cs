/*
 * Runs an exercise that shows a power with a random base and exponent and asks for the last digit
 * of its value. The learner types the answer on a numeric keyboard and can explore powers of the
 * base on the calculator. Each statement draws a base from the current pack's patterns without
 * repeating until the whole pack is used, and computes the answer from the base's last digit.
 * Calculator results that are exact powers of the base are logged on the page, up to six entries.
 * A reminder coroutine hints and blinks the calculator if nothing is typed, and it is stopped
 * during UI locks and pauses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Core.TranslationModule.Components;
using Core.UI.Others;
using Definitions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.CalculatorOperations.A162
{
    public class A162Controller : Core.Contents.Applet
    {
        private const int REPETITION_STEPS = 3;
        private const int MAX_LOGS = 6;
        private const string LAST_NUMBER_STATEMENT_ID = "S4927";

        /// <summary>
        /// Groups of base numbers. While fewer bases have been used than there are groups,
        /// LastNumberQuestion takes the group at index equal to the used count, so the first
        /// statements draw one base from each group in order.
        /// </summary>
        private readonly List<Pattern> PACK_0_PATTERNS = new List<Pattern>
        {
            new Pattern(new[] { 5 }),
            new Pattern(new[] { 6, 4, 9 }),
            new Pattern(new[] { 2, 8, 3, 7 })
        };

        private readonly List<Pattern> PACK_1_PATTERNS = new List<Pattern>
        {
            new Pattern(new[] { 11, 10, 15 }),
            new Pattern(new[] { 16, 14, 19 }),
            new Pattern(new[] { 12, 18, 13, 17 })
        };

        /// <summary>
        /// Cached WaitForSeconds instances shared by all the feedback coroutines.
        /// </summary>
        private readonly WaitForSeconds WAIT_ERROR_TIME = new WaitForSeconds(1.5f);
        private readonly WaitForSeconds WAIT_CORRECT_TIME = new WaitForSeconds(2.5f);
        private readonly WaitForSeconds WAIT_HELP_TIME = new WaitForSeconds(3f);
        private readonly WaitForSeconds WAIT_CORRECTION_TIME = new WaitForSeconds(2f);
        private readonly WaitForSeconds WAIT_BLINK_TIME = new WaitForSeconds(0.5f);
        private readonly WaitForSeconds WAIT_REMINDER_TIME = new WaitForSeconds(5f);

        [SerializeField]
        private TextMeshProUGUI _powerText;

        [SerializeField]
        private Image _inputFieldBackground;

        [SerializeField]
        private Widgets.Calculator.Calculator _calculator;

        [SerializeField]
        private Image _calculatorBackground;

        [SerializeField]
        private PageResults _pageResults;

        [SerializeField]
        private TextMeshProUGUI _pageLogsCounter;

        [SerializeField]
        private TextMeshProUGUI _submitDescription;

        [SerializeField]
        private NumericKeyBoard _numericKeyBoard;

        private int _currentInput;
        private double _currentPowerResult;
        private int _result;
        private CalculatorOutputManager _calculatorOutput;
        private PowerRepresentation _currentPowerRepresentation;
        /// <summary>
        /// Log entries still allowed on the page; AddLogs counts it down and ResetLogs refills it
        /// to MAX_LOGS.
        /// </summary>
        private int _remainingLogsCounter = MAX_LOGS;

        /// <summary>
        /// Bases already shown in the current cycle; the list is cleared once it holds as many
        /// bases as the pack's groups contain in total.
        /// </summary>
        private List<int> _usedPatterns = new List<int>();

        private A162Statement _currentStatement;
        private Dictionary<int, A162Statement> _statements;
        private List<List<Pattern>> _listOfPacksPatterns;

        private Coroutine _reminder;

        protected override void LoadStatement()
        {
            InitialSettings();
            GeneratePower(_currentStatement);
            if (!InputField.IsFocused)
            {
                InputField.ManualSelect();
            }

            base.LoadStatement();
        }

        /// <summary>
        /// A wrong answer on the final step reveals the correct digit through ResultAnimation;
        /// otherwise CorrectAnimation gives colored feedback. Both call the base submit only after
        /// their delays.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LastResult = CheckInput();

            if (!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ResultAnimation());
            }
            else
            {
                StartCoroutine(CorrectAnimation());
            }
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // Called only to refresh _currentInput from the field; the returned match is ignored
            // before the pack's help runs.
            CheckInput();
            _currentStatement.CurrentHelp();
            base.HelpAction(calledByHelper);
        }

        private void Start()
        {
            OnInit();
            SubmitButton.gameObject.SetActive(false);
            LoadStatement();
        }

        private void InitialSettings()
        {
            // Statements are keyed by pack number. Both packs share the question type and text but
            // bind different help methods.
            if (IsFirstStatement)
            {
                _statements = new Dictionary<int, A162Statement>
                {
                    {
                        0, new A162Statement(
                            QuestionType.LAST_NUMBER,
                            Pack0Help,
                            LAST_NUMBER_STATEMENT_ID
                        )
                    },
                    {
                        1, new A162Statement(
                            QuestionType.LAST_NUMBER,
                            Pack1Help,
                            LAST_NUMBER_STATEMENT_ID
                        )
                    }
                };

                _listOfPacksPatterns = new List<List<Pattern>> { PACK_0_PATTERNS, PACK_1_PATTERNS };

                _submitDescription.text = TextTranslator.GetCurrentLanguageValue("S5289", 0, out _, false);
                ChangeHelpsComposition(1);
                ChangeStepComposition(1);
            }

            ResetStatement();
            _currentStatement = _statements[CurrentPack];
            SetStatementText(_currentStatement.StatementText);
            _calculatorOutput = new CalculatorOutputManager();
            _calculatorOutput.SetCalculator(_calculator);
            InitialSubscriptions();
            // A new reminder starts only when none is held; ResetStatement's StopReminder has just
            // cleared the handle for each new statement.
            if (_reminder is null)
            {
                _reminder = StartCoroutine(Reminder());
            }
        }

        /// <summary>
        /// Unsubscribing here keeps InitialSubscriptions from adding duplicate handlers on every
        /// statement.
        /// </summary>
        private void ResetStatement()
        {
            _calculator.ResetScreen();
            SubmitButton.gameObject.SetActive(false);
            InputField.AttachedText.text = string.Empty;
            if (InputField.IsFocused)
            {
                InputField.Deselect();
            }

            ResetLogs();
            Unsubscribe();
            StopReminder();
        }

        /// <summary>
        /// The reminder stops while the UI is locked or the game is paused and restarts on unlock
        /// or resume, and the input field is locked together with the UI.
        /// </summary>
        private void InitialSubscriptions()
        {
            UI.OnLockEvent += StopReminder;
            UI.OnUnlockEvent += ResetReminder;
            UI.OnLockEvent += LockInput;
            UI.OnUnlockEvent += UnlockInput;
            _numericKeyBoard.OnNumberAdd += SubmitButtonActive;
            _numericKeyBoard.OnNumberErased += SubmitButtonActive;
            _calculatorOutput?.OnSaveResult.AddListener(AddLogs);
            _calculatorOutput?.OnACPress.AddListener(ResetLogs);
            OnPause += StopReminderOnPause;
            OnResume += ResetReminder;
        }

        private void Unsubscribe()
        {
            UI.OnLockEvent -= StopReminder;
            UI.OnUnlockEvent -= ResetReminder;
            UI.OnLockEvent -= LockInput;
            UI.OnUnlockEvent -= UnlockInput;
            _numericKeyBoard.OnNumberAdd -= SubmitButtonActive;
            _numericKeyBoard.OnNumberErased -= SubmitButtonActive;
            _calculatorOutput?.OnSaveResult.RemoveAllListeners();
            _calculatorOutput?.OnACPress.RemoveListener(ResetLogs);
            OnPause -= StopReminderOnPause;
            OnResume -= ResetReminder;
        }

        private void GeneratePower(A162Statement currentStatement)
        {
            switch (currentStatement.QuestionType)
            {
                case QuestionType.LAST_NUMBER:
                    LastNumberQuestion();
                    break;
            }
        }

        #region HELP METHODS

        /// <summary>
        /// Removes the log listeners so calculator results stop adding entries, sets the counter to
        /// 0 and writes base^1 through base^6; for example, base 4 gives 4^1 to 4^6.
        /// </summary>
        private void Pack0Help()
        {
            LockUI();
            _pageResults.ClearPage();
            _remainingLogsCounter = 0;
            _pageLogsCounter.text = _remainingLogsCounter.NumberToString();
            _calculatorOutput?.OnSaveResult.RemoveAllListeners();
            _calculatorOutput?.OnACPress.RemoveListener(ResetLogs);
            PowerRepresentation currentPowerRepresentation;
            for (var currentPowerNumber = 1; currentPowerNumber <= MAX_LOGS; currentPowerNumber++)
            {
                currentPowerRepresentation =
                    new PowerRepresentation(_currentPowerRepresentation.BaseNumber, currentPowerNumber);
                _pageResults.AddLogEntry(currentPowerRepresentation);
            }

            UnLockUI();
        }

        /// <summary>
        /// All pack 1 bases lie between 10 and 19, so subtracting 10 gives the base's last digit;
        /// for example, 13 becomes 3, and both are passed to the hint text.
        /// </summary>
        private void Pack1Help()
        {
            LockUI();
            SetHelpText(
                "C358",
                new[]
                {
                    TextTranslator.ValueToId(_currentPowerRepresentation.BaseNumber - 10),
                    _currentPowerRepresentation.BaseNumberStringId
                }
            );
            UnLockUI();
        }

        #endregion

        private void LastNumberQuestion()
        {
            // The integer overload of Random.Range excludes the upper bound, so the exponent is 8
            // to 15.
            float powerNumbers = Random.Range(8, 16);
            var pack = _listOfPacksPatterns[CurrentPack];

            if (_usedPatterns.Count >= TotalAmountOfPatterns(pack))
            {
                _usedPatterns.Clear();
            }

            int newPowerNumber;
            do
            {
                // For example, in pack 0 the first three statements draw from {5}, {6,4,9} and
                // {2,8,3,7} in that order; later groups are random, and redraws repeat until an
                // unused base comes up.
                var selectedPatternIndex = _usedPatterns.Count < pack.Count
                    ? _usedPatterns.Count
                    : Random.Range(0, pack.Count);

                var numberOfElements = pack[selectedPatternIndex].PatternElements.Count;
                newPowerNumber = pack[selectedPatternIndex].PatternElements[Random.Range(0, numberOfElements)];
            } while (_usedPatterns.Contains(newPowerNumber));

            _usedPatterns.Add(newPowerNumber);
            _currentPowerRepresentation = new PowerRepresentation(newPowerNumber, powerNumbers);
            _powerText.text =
                $"{newPowerNumber.NumberToString()}{powerNumbers.NumberToString().SuperscriptText()}";

            _result = int.Parse(LastNumber(_currentPowerRepresentation));
        }

        /// <summary>
        /// Only the base's last digit matters for the last digit of the power, so base % 10 is
        /// raised instead. For example, base 17 with exponent 9 gives 7^9 = 40353607, whose last
        /// digit is 7. The largest case, 9^15 = 205891132094649, is an integer a double holds
        /// exactly.
        /// </summary>
        private string LastNumber(PowerRepresentation powerRepresentation)
        {
            var result = Math.Pow(
                powerRepresentation.BaseNumber % 10,
                powerRepresentation.PowerNumber
            ).ToString(CultureInfo.InvariantCulture);

            return result[result.Length - 1].ToString();
        }

        /// <summary>
        /// For example, pack 0 holds 1 + 3 + 4 = 8 bases, so its used list is cleared after eight
        /// statements.
        /// </summary>
        private int TotalAmountOfPatterns(List<Pattern> listOfPatterns)
        {
            var total = 0;
            foreach (var pattern in listOfPatterns)
            {
                total += pattern.PatternElements.Count;
            }

            return total;
        }

        /// <summary>
        /// Takes the smallest power whose value reaches the result and compares it exactly; for
        /// base 3, 81 gives power 4 and a match, while 80 also gives power 4 but 81 ≠ 80.
        /// </summary>
        private bool CheckIfPower(double result, float currentBase)
        {
            var power = CalculatePower(result, currentBase);

            var powerCalculation = Math.Pow(currentBase, power);
            return result == powerCalculation;
        }

        /// <summary>
        /// Returns the smallest power of at least 1 for which base^power is no less than the
        /// result; any result at or below the base yields 1.
        /// </summary>
        private int CalculatePower(double result, float currentBase)
        {
            double currentPowerResult = currentBase;
            int power = 1;
            while (Math.Pow(currentBase, power) < result)
            {
                currentPowerResult *= currentBase;
                power++;
            }

            return power;
        }

        /// <summary>
        /// Each saved calculator result that is an exact power of the base adds one entry while
        /// room remains; repeated results are logged again.
        /// </summary>
        private void AddLogs()
        {
            if (CheckIfPower(_calculatorOutput.Result, _currentPowerRepresentation.BaseNumber) &&
                _remainingLogsCounter > 0)
            {
                var power = CalculatePower(_calculatorOutput.Result, _currentPowerRepresentation.BaseNumber);
                var currentPowerRepresentation =
                    new PowerRepresentation(_currentPowerRepresentation.BaseNumber, power);
                _pageResults.AddLogEntry(currentPowerRepresentation);
                _remainingLogsCounter--;
                _pageLogsCounter.text = _remainingLogsCounter.NumberToString();
            }
        }

        /// <summary>
        /// Also bound to the calculator's AC press, so clearing the calculator empties the page and
        /// restores six entries.
        /// </summary>
        private void ResetLogs()
        {
            _pageResults.ClearPage();
            _remainingLogsCounter = MAX_LOGS;
            _pageLogsCounter.text = _remainingLogsCounter.NumberToString();
        }

        /// <summary>
        /// Fires once, five seconds after it starts. If both the input field and the calculator
        /// screen are empty, it shows a hint and detaches its restart handlers so it is not
        /// re-armed, then blinks the calculator. Otherwise it ends without rescheduling itself.
        /// </summary>
        private IEnumerator Reminder()
        {
            yield return WAIT_REMINDER_TIME;
            if (AreInputsEmpty())
            {
                SetHelpText(
                    "C357",
                    new[] { _currentPowerRepresentation.BaseNumberStringId }
                );
                UI.OnLockEvent -= StopReminder;
                UI.OnUnlockEvent -= ResetReminder;
                OnPause -= StopReminderOnPause;
                OnResume -= ResetReminder;
                StartCoroutine(HighLightCalculator());
                yield return WAIT_BLINK_TIME;
            }
        }

        private bool AreInputsEmpty()
        {
            return String.IsNullOrEmpty(InputField.AttachedText.text) &&
                   String.IsNullOrEmpty(_calculator.operationText.text);
        }

        private void StopReminderOnPause(bool isPaused)
        {
            StopReminder();
        }

        /// <summary>
        /// Nulling the handle lets InitialSettings and ResetReminder start a fresh reminder; a null
        /// handle means there is nothing to stop.
        /// </summary>
        private void StopReminder()
        {
            if (_reminder is null)
            {
                return;
            }

            StopCoroutine(_reminder);
            _reminder = null;
        }

        private void ResetReminder()
        {
            StopReminder();
            _reminder = StartCoroutine(Reminder());
        }

        /// <summary>
        /// Three half-second on/off cycles take three seconds, followed by a one-second wait.
        /// </summary>
        private IEnumerator HighLightCalculator()
        {
            for (var i = 0; i < REPETITION_STEPS; i++)
            {
                yield return WAIT_BLINK_TIME;
                _calculatorBackground.enabled = true;
                yield return WAIT_BLINK_TIME;
                _calculatorBackground.enabled = false;
            }

            yield return new WaitForSeconds(1);
        }

        /// <summary>
        /// An empty field skips the coloring. A correct value shows green for 2.5 s; a wrong one
        /// shows red for 1.5 s, then the field is cleared and submit is hidden. The UI is unlocked
        /// at the end in every case.
        /// </summary>
        private IEnumerator CorrectInput(
            QuavezoInputField inputField,
            Image backgroundImage,
            int correctInput,
            int currentInput
        )
        {
            LockUI();

            if (inputField.AttachedText.text != string.Empty)
            {
                if (correctInput == currentInput)
                {
                    yield return WAIT_BLINK_TIME;
                    backgroundImage.color = Color.green;
                    yield return WAIT_CORRECT_TIME;
                    backgroundImage.color = Color.white;
                }
                else
                {
                    yield return WAIT_BLINK_TIME;
                    backgroundImage.color = Color.red;
                    yield return WAIT_ERROR_TIME;
                    backgroundImage.color = Color.white;
                    inputField.AttachedText.text = string.Empty;
                    SubmitButton.gameObject.SetActive(false);
                }
            }

            UnLockUI();
        }

        /// <summary>
        /// CorrectInput runs concurrently and shows its red feedback. After three seconds this
        /// overrides it with green and the correct digit, by which time CorrectInput has already
        /// unlocked the UI at about two seconds.
        /// </summary>
        private IEnumerator ResultAnimation()
        {
            LockUI();
            StartCoroutine(CorrectInput(InputField, _inputFieldBackground, _result,
                UtilFunctions.StringToInt(InputField.Text)));
            yield return WAIT_HELP_TIME;
            _inputFieldBackground.color = Color.green;
            InputField.AttachedText.text = _result.NumberToString();
            yield return WAIT_CORRECT_TIME;
            _inputFieldBackground.color = Color.white;
            UnLockUI();
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// The base submit runs after two seconds, while CorrectInput may still be showing
        /// feedback; a correct answer stays green until about three seconds.
        /// </summary>
        private IEnumerator CorrectAnimation()
        {
            StartCoroutine(CorrectInput(InputField, _inputFieldBackground, _result,
                UtilFunctions.StringToInt(InputField.Text)));
            yield return WAIT_CORRECTION_TIME;
            base.OnSubmitButtonClick();
        }

        private bool CheckInput()
        {
            // If parsing fails, _currentInput becomes 0, so unparsable or empty text matches only
            // an answer of 0.
            int.TryParse(InputField.AttachedText.text, out _currentInput);
            return _result == _currentInput;
        }

        private void SubmitButtonActive(TextMeshProUGUI text)
        {
            // Bound to both adding and erasing digits, so submit shows exactly while the input
            // field holds text.
            SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(InputField.Text));
        }

        private void LockInput()
        {
            // The component is disabled after locking, and UnlockInput re-enables it before
            // unlocking and refocuses the field.
            InputField.Lock();
            InputField.enabled = false;
        }

        private void UnlockInput()
        {
            InputField.enabled = true;
            InputField.Unlock(false);
            InputField.ManualSelect();
        }

        private enum QuestionType
        {
            LAST_NUMBER,
            FIRST_NUMBER,
            AMOUNT_OF_NUMBERS
        }

        private struct Pattern
        {
            private List<int> _patternElements;

            public List<int> PatternElements => _patternElements;

            /// <summary>
            /// Copies the given array into a new list owned by the pattern.
            /// </summary>
            public Pattern(int[] patterns)
            {
                _patternElements = new List<int>();
                for (var i = 0; i < patterns.Length; i++)
                {
                    _patternElements.Add(patterns[i]);
                }
            }
        }

        /// <summary>
        /// Binds a question type, the help callback that HelpAction invokes and the statement text
        /// ID for one pack.
        /// </summary>
        private struct A162Statement
        {
            private QuestionType _questionType;
            private UnityEngine.Events.UnityAction _currentHelp;
            private string _statementText;
            public QuestionType QuestionType => _questionType;
            public UnityEngine.Events.UnityAction CurrentHelp => _currentHelp;
            public string StatementText => _statementText;

            public A162Statement(
                QuestionType questionType,
                UnityEngine.Events.UnityAction currentHelp,
                string statementText
            )
            {
                _questionType = questionType;
                _currentHelp = currentHelp;
                _statementText = statementText;
            }
        }
    }
}
