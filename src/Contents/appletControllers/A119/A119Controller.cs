/*
 * Runs an integer division exercise: it builds a Division from a random Dividend, Quotient and
 * Rest, shows "Divisor : Dividend", and checks the quotient and remainder the student types.
 * LoadStatement detaches old handlers, draws a new division, reattaches the lock, unlock, pause
 * and resume handlers, and starts a reminder that highlights the calculator if everything stays
 * empty. Submit and help both parse the two fields with CheckInput. They then chain coroutines
 * that flash fields green, red or yellow and clear wrong entries. Fields that help has fixed stay
 * locked through the _quotientInputActive and _restInputActive flags.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Widgets.Calculator;
using Core.Contents;
using Core.UI.Others;
using Definitions;
using Utils;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.AppletControllers.A119
{
    public class A119Controller : Applet
    {
        /// <summary>
        /// Outcome that SetHelp picks from the parsed fields; EMPTY is returned only when both
        /// parsed values match.
        /// </summary>
        private enum HelpType
        {
            EMPTY,
            CORRECT_REMAINDER,
            CORRECT_QUOCIENT,
            BOTH_INCORRECT
        }

        // Métodos
        protected override void LoadStatement()
        {
            SetStatementText("S4559");
            // ResetStatement detaches every handler before InitialSubscriptions reattaches them,
            // so repeated statements never stack duplicate handlers. It also stops the reminder
            // and nulls it, so the ??= below always starts a fresh one.
            ResetStatement();
            GenerateDivision();
            InitialSubscriptions();
            _reminder ??= StartCoroutine(Reminder());
            _quotientInput.ManualSelect();
            base.LoadStatement();
        }

        public override void OnSubmitButtonClick()
        {
            LastResult = CheckInput();

            // A wrong answer on the last step first plays ResultAnimation, which reveals the
            // solution and then calls the base submit itself; any other case submits at once with
            // LastResult already set.
            if (!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ResultAnimation());
                return;
            }

            base.OnSubmitButtonClick();
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // Refreshes the parsed values that SetHelp compares. An empty or non-numeric field
            // parses as 0, which never matches, because every pack draws a Quotient of at least 7
            // and a Rest of at least 1.
            CheckInput();

            if (_quotientInput.IsFocused)
            {
                _quotientInput.Deselect();
            }

            if (_restInput.IsFocused)
            {
                _restInput.Deselect();
            }

            // Flashes the quotient field: green if right, red and cleared if wrong, nothing if
            // empty. The clearing happens only after the first wait, so SetHelp below still sees
            // the typed text.
            StartCoroutine(CorrectInput(_quotientInput, _quotientBackground, _currentDivision.Quotient, _currentQuotientInput));

            switch (SetHelp())
            {
                case HelpType.CORRECT_REMAINDER:
                    CorrectRemainderHelp();
                    break;
                
                case HelpType.CORRECT_QUOCIENT:
                    CorrectQuocientHelp();
                    break;

                case HelpType.BOTH_INCORRECT:
                    BothIncorrectHelp();
                    break;

                case HelpType.EMPTY:
                    break;
            }

            base.HelpAction(calledByHelper);
        }

        private void Start()
        {
            OnInit();

            // Each edit rechecks the submit button, which stays hidden until both fields hold
            // text.
            _quotientInput.OnValueIsModifiedEvent.AddListener(value => { SubmitButtonActive(); });
            _restInput.OnValueIsModifiedEvent.AddListener(value => { SubmitButtonActive(); });

            SubmitButton.gameObject.SetActive(false);

            LoadStatement();
        }

        private void ResetStatement()
        {
            // Created once with all zeros; since every pack's dividend is at least 11, the first
            // GenerateDivision keeps its first draw.
            _previousDivision ??= new Division(0, 0, 0);
            _currentQuotientInput = 0;
            _currentRestInput = 0;
            _calculator.ResetScreen();
            _quotientInput.AttachedText.text = string.Empty;
            _restInput.AttachedText.text = string.Empty;
            SubmitButton.gameObject.SetActive(false);
            Unsubscribe();
            StopReminder();
        }

        private HelpType SetHelp()
        {
            // Example with Quotient 8 and Rest 5: inputs 7 and 5 give CORRECT_REMAINDER, inputs 8
            // and 4 give CORRECT_QUOCIENT, and inputs 7 and 4 fall through to BOTH_INCORRECT, as
            // does an empty quotient field.
            if (_currentDivision.Quotient != _currentQuotientInput && _currentDivision.Rest == _currentRestInput)
            {
                return HelpType.CORRECT_REMAINDER;
            }

            if (_currentRestInput != _currentDivision.Rest && _currentQuotientInput == _currentDivision.Quotient)
            {
                return HelpType.CORRECT_QUOCIENT;
            }

            // Estudante desistiu de resolver
            if (string.IsNullOrEmpty(_quotientInput.AttachedText.text) || _currentQuotientInput != _currentDivision.Quotient)
            {
                return HelpType.BOTH_INCORRECT;
            }

            return HelpType.EMPTY;
        }

        private void CorrectRemainderHelp()
        {
            // Emptying the remainder field makes QuotientHelp take its blink branch instead of
            // re-judging the quotient.
            _restInput.AttachedText.text = string.Empty;
            StartCoroutine(QuotientHelp());
        }

        private void CorrectQuocientHelp()
        {
            // Clearing _quotientInputActive keeps LockInput and UnlockInput from touching this
            // field, so it stays locked through later UI unlocks until GenerateDivision resets the
            // flag.
            _quotientInput.IsLocked = true;
            _quotientInput.enabled = false;
            _quotientInputActive = false;

            StartCoroutine(RestHelp());
        }

        private void BothIncorrectHelp()
        {
            // On step 1 the remainder is judged and cleared if wrong while QuotientHelp points at
            // the quotient. On step 2 the quotient is filled in for the student. Any other step
            // value does nothing here.
            if (CurrentStep == 1)
            {
                StartCoroutine(CorrectInput(_restInput, _restBackground, _currentDivision.Rest, _currentRestInput));
                StartCoroutine(QuotientHelp());
            }

            else if (CurrentStep == 2)
            {
                StartCoroutine(SetCorrectQuotient());
            }
        }

        private void InitialSubscriptions()
        {
            // Besides locking the fields, every UI lock or pause stops the reminder, and every
            // unlock or resume restarts its full 15-second wait.
            UI.OnLockEvent += LockInput;
            UI.OnUnlockEvent += UnlockInput;

            UI.OnLockEvent += StopReminder;
            UI.OnUnlockEvent += ResetReminder;

            OnPause += StopReminder;
            OnResume += ResetReminder;
        }

        private void Unsubscribe()
        {
            // Mirrors InitialSubscriptions handler for handler, so each one is detached once per
            // statement.
            UI.OnLockEvent -= LockInput;
            UI.OnUnlockEvent -= UnlockInput;

            UI.OnLockEvent -= StopReminder;
            UI.OnUnlockEvent -= ResetReminder;

            OnPause -= StopReminder;
            OnResume -= ResetReminder;
        }

        private IEnumerator QuotientHelp()
        {
            SetHelpText("C295", new [] { UtilFunctions.NumberToString(_currentDivision.Dividend) });

            // When the remainder field is empty the quotient background blinks yellow; otherwise
            // the quotient is flashed by correctness.
            if (string.IsNullOrEmpty(_restInput.AttachedText.text))
            {
                StartCoroutine(HelpTarget(_quotientBackground));
            }
            
            else
            {
                StartCoroutine(CorrectInput(_quotientInput, _quotientBackground, _currentDivision.Quotient, _currentQuotientInput));
            }

            yield return new WaitForSeconds(WAIT_CORRECT_TIME);
            _quotientInput.ManualSelect();
        }

        private IEnumerator RestHelp()
        {
            SetHelpText("C294", new [] { UtilFunctions.NumberToString(_currentDivision.Divisor),
                                         UtilFunctions.NumberToString(_currentDivision.Dividend),
                                         UtilFunctions.NumberToString(_currentDivision.Quotient) });

            if (string.IsNullOrEmpty(_restInput.AttachedText.text))
            {
                StartCoroutine(HelpTarget(_restBackground));
            }

            else
            {
                StartCoroutine(CorrectInput(_restInput, _restBackground, _currentDivision.Rest, _currentRestInput));
            }

            yield return new WaitForSeconds(WAIT_CORRECT_TIME);
            _restInput.ManualSelect();
        }

        private IEnumerator Reminder()
        {
            yield return new WaitForSeconds(WAIT_REMINDER_TIME);
            // Acts only when both fields and the calculator's operation text are empty. The
            // restart handlers are then detached, so the reminder fires at most once until the
            // next LoadStatement reattaches them. If anything was typed, nothing happens, and a
            // new wait begins only on the next unlock or resume.
            if (AreInputsEmpty())
            {
                UI.OnLockEvent -= StopReminder;
                UI.OnUnlockEvent -= ResetReminder;
                OnPause -= StopReminder;
                OnResume -= ResetReminder;
                SetHelpText("S4560");
                StartCoroutine(HighLightCalculator());
            }
        }

        private bool AreInputsEmpty()
        {
            return (string.IsNullOrEmpty(_quotientInput.AttachedText.text) && 
                   (string.IsNullOrEmpty(_restInput.AttachedText.text)) &&
                   (string.IsNullOrEmpty(_calculator.operationText.text)));
        }

        /// <summary>
        /// The bool argument is unused; the body is the same as the parameterless overload below.
        /// </summary>
        private void StopReminder(bool a = true)
        {
            if (_reminder == null)
            {
                return;
            }
            
            StopCoroutine(_reminder);
            _reminder = null;
        }

        private void StopReminder()
        {
            if (_reminder == null)
            {
                return;
            }
            
            StopCoroutine(_reminder);
            _reminder = null;
        }

        private void ResetReminder()
        {
            // Stopping first keeps a single pending reminder, so the wait always counts from the
            // latest unlock or resume.
            StopReminder();
            _reminder = StartCoroutine(Reminder());
        }

        private IEnumerator HighLightCalculator()
        {
            LockUI();
            
            // Three on/off blinks at 0.5 s per half take 3 s, followed by a 1 s pause before the
            // UI unlocks.
            for (int i = 0; i < REPETITION_STEPS; i++)
            {
                yield return new WaitForSeconds(WAIT_BLINK_TIME);
                _calculatorBackground.enabled = true;
                yield return new WaitForSeconds(WAIT_BLINK_TIME);
                _calculatorBackground.enabled = false;
            }
            
            yield return new WaitForSeconds(1.0f);
            
            UnLockUI();
        }

        private IEnumerator CorrectInput(QuavezoInputField inputField, Image backgroundImage, int correctInput, int currentInput)
        {
            // currentInput is captured when the coroutine starts, so callers run CheckInput first.
            // An empty field gets no feedback. A match turns green after 0.5 s and stays green for
            // 2.5 s. A mismatch turns red for 1.5 s; then the text is cleared and
            // SubmitButtonActive hides the button.
            LockUI();

            if (inputField.AttachedText.text != string.Empty)
            {
                if (correctInput == currentInput)
                {
                    yield return new WaitForSeconds(WAIT_BLINK_TIME);

                    backgroundImage.color = Color.green;
                    yield return new WaitForSeconds(WAIT_CORRECT_TIME);
                    backgroundImage.color = Color.white;
                }

                else
                {
                    yield return new WaitForSeconds(WAIT_BLINK_TIME);

                    backgroundImage.color = Color.red;
                    yield return new WaitForSeconds(WAIT_ERROR_TIME);
                    backgroundImage.color = Color.white;
                    inputField.AttachedText.text = string.Empty;
                    SubmitButtonActive();
                }
            }

            UnLockUI();
        }

        private IEnumerator ResultAnimation()
        {
            LockUI();

            // Both fields are judged in parallel. Wrong entries are cleared at 2 s, inside the 3 s
            // wait, so the correct values written next replace them.
            StartCoroutine(CorrectInput(_quotientInput, _quotientBackground, _currentDivision.Quotient, _currentQuotientInput));
            StartCoroutine(CorrectInput(_restInput, _restBackground, _currentDivision.Rest, _currentRestInput));
            yield return new WaitForSeconds(WAIT_HELP_TIME);

            _quotientBackground.color = Color.green;
            _restBackground.color = Color.green;

            _quotientInput.AttachedText.text = UtilFunctions.NumberToString(_currentDivision.Quotient);
            _restInput.AttachedText.text = UtilFunctions.NumberToString(_currentDivision.Rest);

            yield return new WaitForSeconds(WAIT_CORRECT_TIME);
            _quotientBackground.color = Color.white;
            _restBackground.color = Color.white;
            UnLockUI();

            // The base submit runs only after the reveal, with LastResult already false.
            base.OnSubmitButtonClick();
        }

        private IEnumerator HelpTarget(Image backgroundImage)
        {
            LockUI();
            
            // Waits 3 s and then blinks yellow three times over another 3 s, so the UI stays
            // locked for about 6 s.
            yield return new WaitForSeconds(WAIT_HELP_TIME);
            
            for (int i = 0; i < REPETITION_STEPS; i++)
            {
                yield return new WaitForSeconds(WAIT_BLINK_TIME);
                backgroundImage.color = Color.yellow;
                yield return new WaitForSeconds(WAIT_BLINK_TIME);
                backgroundImage.color = Color.white;
            }
            
            UnLockUI();
        }

        private IEnumerator SetCorrectQuotient()
        {
            yield return new WaitForSeconds(WAIT_CORRECT_TIME);
            _quotientInput.AttachedText.text = UtilFunctions.NumberToString(_currentDivision.Quotient);
            _quotientInputActive = false;
            _quotientInput.IsLocked = true;
            _quotientInput.enabled = false;
            // Reparsing puts the right value in _currentQuotientInput, so the flash below shows
            // green.
            CheckInput();
            StartCoroutine(CorrectInput(_quotientInput, _quotientBackground, _currentDivision.Quotient, _currentQuotientInput));
            StartCoroutine(RestHelp());
        }

        private void GenerateDivision()
        {
            // Both fields become editable again, undoing any help lock left over from the previous
            // statement.
            _quotientInputActive = true;
            _restInputActive = true;
            UnlockInput();
            
            // CurrentPack must be 0, 1 or 2; any other key makes the dictionary indexer throw
            // KeyNotFoundException.
            CustomRange dividendRange = PACKS_DIVIDEND_RANGES[CurrentPack];
            CustomRange quotientRange = PACKS_QUOTIENT_RANGES[CurrentPack];

            
            int dividend;
            int quotient;
            int rest;

            Division proposedDivision;
            do
            {
                dividend = dividendRange.GetRandomValue();
                quotient = quotientRange.GetRandomValue();
                // The int overload of Random.Range excludes its maximum, so rest runs from 1 to
                // dividend − 1 and is always smaller than Dividend. Quotient and Rest are
                // therefore the true integer division result. Example: dividend 12, quotient 8 and
                // rest 5 give Divisor 101, shown as "101 : 12".
                rest = Random.Range(1, dividend);
                proposedDivision = new Division(dividend, quotient, rest);
            }
            // Redraws while Dividend or Divisor repeats the previous statement, so consecutive
            // exercises differ in both numbers shown.
            while (_previousDivision.Dividend == proposedDivision.Dividend ||
                   _previousDivision.Divisor == proposedDivision.Divisor);

            _previousDivision = proposedDivision;

            _currentDivision = new Division(dividend, quotient, rest);
            _divisionText.text = _currentDivision.Divisor + " : " + _currentDivision.Dividend;
        }

        private bool CheckInput()
        {
            // A failed parse stores 0, so a cleared field never keeps its old value.
            int.TryParse(_quotientInput.AttachedText.text, out _currentQuotientInput);
            int.TryParse(_restInput.AttachedText.text, out _currentRestInput);

            return _currentDivision.Quotient == _currentQuotientInput && _currentDivision.Rest == _currentRestInput;
        }

        /// <summary>
        /// Shown only while both fields hold text.
        /// </summary>
        private void SubmitButtonActive() { SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(_restInput.AttachedText.text) && 
                                                                               !string.IsNullOrEmpty(_quotientInput.AttachedText.text)); }
        
        private void LockInput()
        {
            if (_quotientInputActive)
            {
                _quotientInput.IsLocked = true;
                _quotientInput.enabled = false;
            }

            if (_restInputActive)
            {
                _restInput.IsLocked = true;
                _restInput.enabled = false;
            }
        }

        private void UnlockInput()
        {
            // Fields whose active flag was cleared by help are skipped here and in LockInput, so
            // they stay locked.
            if (_quotientInputActive)
            {
                _quotientInput.IsLocked = false;
                _quotientInput.enabled = true;
            }

            if (_restInputActive)
            {
                _restInput.IsLocked = false;
                _restInput.enabled = true;
            }
        }

        // Variáveis serializadas
        [SerializeField] private TextMeshProUGUI _divisionText;
        [SerializeField] private QuavezoInputField _quotientInput;
        [SerializeField] private QuavezoInputField _restInput;
        [SerializeField] private Image _quotientBackground;
        [SerializeField] private Image _restBackground;
        [SerializeField] private Calculator _calculator;
        [SerializeField] private Image _calculatorBackground;

        // Variáveis

        private int _currentQuotientInput;
        /// <summary>
        /// Like _currentQuotientInput, holds the value from the last CheckInput, or 0 when the
        /// field was empty or not a number.
        /// </summary>
        private int _currentRestInput;

        private Division _currentDivision;
        /// <summary>
        /// The last generated division; it is used only to keep the next draw from repeating its
        /// Dividend or Divisor.
        /// </summary>
        private Division _previousDivision;

        /// <summary>
        /// Cleared when help fixes a field and set again by GenerateDivision.
        /// </summary>
        private bool _quotientInputActive = true;
        private bool _restInputActive = true;

        /// <summary>
        /// Handle of the pending reminder, null after a stop; a coroutine that has finished still
        /// leaves it non-null until the next stop.
        /// </summary>
        private Coroutine _reminder;

        // Variáveis constantes
        private const float WAIT_ERROR_TIME = 1.5f;
        /// <summary>
        /// Feedback durations in seconds, shared by the flash, blink and reminder coroutines.
        /// </summary>
        private const float WAIT_CORRECT_TIME = 2.5f;
        private const float WAIT_HELP_TIME = 3.0f;
        private const float WAIT_BLINK_TIME = 0.5f;
        private const float WAIT_REMINDER_TIME = 15;
        private const int REPETITION_STEPS = 3;

        /// <summary>
        /// Keyed by CurrentPack. Pack 0 gives a Divisor of at most 19 × 19 + 18 = 379, and pack 2
        /// at most 49 × 29 + 48 = 1469.
        /// </summary>
        private readonly Dictionary<int, CustomRange> PACKS_DIVIDEND_RANGES = new Dictionary<int, CustomRange>
        {
            {0, new CustomRange(minValue:11, maxValue:19)},
            {1, new CustomRange(minValue:11, maxValue:29, avoidedValues:new List<int>() {20})}, 
            {2, new CustomRange(minValue:11, maxValue:49, avoidedValues:new List<int>() {20, 30, 40})}
        };

        /// <summary>
        /// Every quotient range starts at 7 or more, so a parsed 0 never counts as a right
        /// quotient.
        /// </summary>
        private readonly Dictionary<int, CustomRange> PACKS_QUOTIENT_RANGES = new Dictionary<int, CustomRange>
        {
            {0, new CustomRange(minValue:7, maxValue:19, avoidedValues:new List<int>() {10})}, 
            {1, new CustomRange(minValue:11, maxValue:19, avoidedValues:new List<int>() {10})}, 
            {2, new CustomRange(minValue:11, maxValue:29, avoidedValues:new List<int>() {10, 20})}
        };

    }

    /// <summary>
    /// Integer range with excluded values. The range must hold at least one value that is not in
    /// AvoidedValues, or GetRandomValue keeps redrawing.
    /// </summary>
    public class CustomRange
    {
        public int MinValue { get; private set; }

        public int MaxValue { get; private set; }
        
        public List<int> AvoidedValues { get; set; }

        public CustomRange(int minValue, int maxValue, List<int> avoidedValues = null)
        {
            MinValue = minValue;
            MaxValue = maxValue;

            // A null list becomes an empty one, so GetRandomValue can call Contains without a null
            // check; a given list is stored as the same reference.
            if (avoidedValues == null)
            {
                AvoidedValues = new List<int>();
            }
            else
            {
                AvoidedValues = avoidedValues;
            }
        }
        
        public int GetRandomValue()
        {
            int value;
            do
            {
                // Adding 1 lets the exclusive int overload return MaxValue itself; draws found in
                // AvoidedValues are rejected and redrawn.
                value = Random.Range(MinValue, MaxValue + 1);
            } while (AvoidedValues.Contains(value));
            return value;
        }
    }

    /// <summary>
    /// Derives Divisor from the other three values as Dividend × Quotient + Rest, so Division(0, 0,
    /// 0) has Divisor 0.
    /// </summary>
    public class Division
    {
        public int Divisor { get; private set; }

        public int Dividend { get; private set; }

        public int Quotient { get; private set; }

        public int Rest { get; private set; }
        
        public Division(int dividend = 0, int quotient = 0, int rest = 0)
        {
            Dividend = dividend;
            Quotient = quotient;
            Rest = rest;
            // Example: Dividend 15, Quotient 9 and Rest 4 give Divisor 135 + 4 = 139.
            Divisor = ((dividend * quotient) + rest);
        }
    }
}
