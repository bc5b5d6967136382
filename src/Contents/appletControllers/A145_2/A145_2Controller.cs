/*
 * Runs a power exercise: it draws a base from 3 to 20 and an exponent from 3 to 7, shows the base
 * with a superscript exponent, and compares the typed value with the power within TOLERANCE. A
 * submit plays a green or red flash through CorrectInput, or ResultAnimation on a wrong last step.
 * Each animation ends by invoking OnFinishAnimation, whose single listener is the base submit, so
 * the step advances only after the feedback. LoadStatement clears the listeners and handlers
 * before reattaching them.
 */
using System.Collections;
using Contents.Widgets.Calculator;
using Core.Contents;
using Utils;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Definitions;

namespace Contents.AppletControllers.A145_2
{
    public class A145_2Controller : Applet
    {
        /// <summary>
        /// Cached waits are yielded repeatedly instead of allocating a new WaitForSeconds for each
        /// pause.
        /// </summary>
        private readonly WaitForSeconds WAIT_ERROR_TIME = new WaitForSeconds(1.5f);
        private readonly WaitForSeconds WAIT_CORRECT_TIME = new WaitForSeconds(2.5f);
        private readonly WaitForSeconds WAIT_BLINK_TIME = new WaitForSeconds(0.5f);

        [SerializeField] private TextMeshProUGUI _powerText;
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private Image _inputBackground;
        [SerializeField] private Calculator _calculator;

        private float _currentInput;
        private PowerRepresentation _currentPower;

        /// <summary>
        /// Fired at the end of each feedback animation; InitialSubscriptions gives it one listener,
        /// the base submit.
        /// </summary>
        private UnityEvent OnFinishAnimation;

        /// <summary>
        /// Holds one base and exponent pair. PowerValue uses float Mathf.Pow, while
        /// PowerValueString rounds the double Math.Pow result to an int for display, so base 3 with
        /// exponent 4 shows as 81.
        /// </summary>
        private struct PowerRepresentation
        {
            private float _baseNumber;
            private float _elevatedNumber;
            private float _powerValue;

            public float BaseNumber
            {
                get => _baseNumber;
                private set => _baseNumber = value;
            }
            public float ElevatedNumber
            {
                get => _elevatedNumber;
                private set => _elevatedNumber = value;
            }
            public float PowerValue => _powerValue;
            public string BaseNumberStringId => TextTranslator.ValueToId(_baseNumber);
            public string ElevatedNumberStringId => TextTranslator.ValueToId(_elevatedNumber);
            public string PowerValueString => UtilFunctions.NumberToString((int)global::System.Math.Round(global::System.Math.Pow(_baseNumber, _elevatedNumber)));

            public PowerRepresentation(float baseNumber, float elevatedNumber)
            {
                _baseNumber = baseNumber;
                _elevatedNumber = elevatedNumber;

                _powerValue = Mathf.Pow(baseNumber, elevatedNumber);
            }
        }
        private struct PowerParameters
        {
            public float MinBaseValue { get; }
            public float MaxBaseValue { get; }
            public float MinElevatedValue { get; }
            public float MaxElevatedValue { get; }

            public PowerParameters(int minBaseValue, int maxBaseValue, int minElevatedValue, int maxElevatedValue)
            {
                MinBaseValue = minBaseValue;
                MaxBaseValue = maxBaseValue;
                MinElevatedValue = minElevatedValue;
                MaxElevatedValue = maxElevatedValue;
            }
        }

        // Variables constantes
        private const float TOLERANCE = 0.0005f;
        /// <summary>
        /// 20 to the 7th power is 1280000000, ten digits, the largest value GeneratePackO can ask
        /// for.
        /// </summary>
        private const int MAX_INPUT_CHARACTERS = 10;

        // Metodos
        protected override void LoadStatement()
        {
            SetStatementText("S4936");
            ResetStatement();
            GeneratePackO();
            InitialSubscriptions();
            _inputField.MaxCharacters = MAX_INPUT_CHARACTERS;
            _inputField.ManualSelect();
            base.LoadStatement();
        }

        public override void OnSubmitButtonClick()
        {
            LastResult = CheckInput();

            if (!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ResultAnimation());
                return;
            }

            // The base submit is not called here; CorrectInput invokes OnFinishAnimation, whose
            // listener runs it once the flash ends.
            StartCoroutine(CorrectInput(_inputField, _inputBackground, _currentPower.PowerValue, _currentInput));
        }

        protected override void HelpAction(bool calledByHelper)
        {

            if (_inputField.IsFocused)
            {
                _inputField.Deselect();
            }
            
            
            SetHelpText("C359", new[] {_currentPower.BaseNumberStringId,
                                       _currentPower.ElevatedNumberStringId,
                                       _currentPower.ElevatedNumberStringId,
                                       _currentPower.BaseNumberStringId});

            _inputField.ManualSelect();
            base.HelpAction(calledByHelper);
        }

        private void Start()
        {
            OnInit();
            // Must exist before LoadStatement, because ResetStatement calls RemoveAllListeners on
            // it.
            OnFinishAnimation = new UnityEvent();

            _inputField.OnValueIsModifiedEvent.AddListener(value => { SubmitButtonActive(); });
            SubmitButton.gameObject.SetActive(false);
            LoadStatement();
        }

        private void GeneratePackO()
        {
            PowerParameters powerParameters = new PowerParameters(minBaseValue: 3, maxBaseValue: 20,
                                                                  minElevatedValue: 3, maxElevatedValue: 7);
            GeneratePower(powerParameters);
        }

        private void ResetStatement()
        {
            _currentInput = 0;
            _calculator.ResetScreen();
            _inputField.AttachedText.text = string.Empty;
            SubmitButton.gameObject.SetActive(false);
            
            // Removing all listeners before InitialSubscriptions adds one keeps exactly one base
            // submit per animation.
            Unsubscribe();
        }

        private void InitialSubscriptions()
        {
            UI.OnLockEvent += LockInput;
            UI.OnUnlockEvent += UnlockInput;

            OnFinishAnimation.AddListener(base.OnSubmitButtonClick);
        }

        private void Unsubscribe()
        {
            UI.OnLockEvent -= LockInput;
            UI.OnUnlockEvent -= UnlockInput;

            OnFinishAnimation.RemoveAllListeners();
        }

        private IEnumerator CorrectInput(QuavezoInputField inputField, Image backgroundImage, float correctInput, float currentInput)
        {
            LockUI();

            if (inputField.AttachedText.text != string.Empty)
            {
                // Example: base 3, exponent 4 and input 81 differ by 0, which is under 0.0005, so
                // the field turns green; an input of 80 turns it red and clears it.
                if (Mathf.Abs(correctInput - currentInput) < TOLERANCE)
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
                    SubmitButtonActive();
                }
            }
            
            UnLockUI();

            // Runs after every call, even for an empty field, so the base submit always follows
            // the feedback.
            OnFinishAnimation?.Invoke();
        }

        private IEnumerator ResultAnimation()
        {
            LockUI();

            yield return WAIT_BLINK_TIME;

            // The field is red for 1.5 s; then the text is cleared and at once replaced by the
            // correct power in green for 2.5 s.
            _inputBackground.color = Color.red;
            yield return WAIT_ERROR_TIME;

            _inputBackground.color = Color.white;
            _inputField.AttachedText.text = string.Empty;
            SubmitButtonActive();

            _inputBackground.color = Color.green;
            _inputField.AttachedText.text = _currentPower.PowerValueString;

            yield return WAIT_CORRECT_TIME;
            _inputBackground.color = Color.white;
            UnLockUI();

            OnFinishAnimation?.Invoke();
        }

        private void GeneratePower(PowerParameters powerParameters)
        {
            int baseNumber;
            int elevatedNumber;

            float tr1;
            float tr2;

            do
            {
                // The limits are floats, so the float overload of Random.Range runs and the cast
                // to int truncates. Adding 1 to each maximum lets the maximum itself be drawn; for
                // example, any draw in [20, 21) gives base 20.
                baseNumber = (int)Random.Range(powerParameters.MinBaseValue, powerParameters.MaxBaseValue + 1);
                elevatedNumber = (int)Random.Range(powerParameters.MinElevatedValue, powerParameters.MaxElevatedValue + 1);

                // Compares against the previous power. The default struct starts at 0 and 0, so
                // the first draw is always kept, and only an identical base and exponent pair is
                // redrawn.
                tr1 = Mathf.Abs(baseNumber - _currentPower.BaseNumber);
                tr2 = Mathf.Abs(elevatedNumber - _currentPower.ElevatedNumber);
            }
            while (tr1 < TOLERANCE && tr2 < TOLERANCE);

            string baseNumberString = UtilFunctions.NumberToString(baseNumber);
            string elevatedNumberString = UtilFunctions.NumberToString(elevatedNumber);

            _currentPower = new PowerRepresentation(baseNumber, elevatedNumber);
            _powerText.text = baseNumberString + UtilFunctions.SuperscriptText(elevatedNumberString);
        }

        private bool CheckInput()
        {
            // Recomputes the power with the same Mathf.Pow call that PowerValue uses, so the check
            // and the feedback agree.
            _currentInput = UtilFunctions.StringToFloat(_inputField.AttachedText.text);

            return Mathf.Abs(Mathf.Pow(_currentPower.BaseNumber, _currentPower.ElevatedNumber) - _currentInput) < TOLERANCE;
        }

        /// <summary>
        /// Shown only while the field has text.
        /// </summary>
        private void SubmitButtonActive() { SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(_inputField.AttachedText.text)); }

        private void LockInput()
        {
            // Unlike A119, locking and unlocking here are unconditional, since no help step fixes
            // this field.
            _inputField.IsLocked = true;
            _inputField.enabled = false;
        }

        private void UnlockInput()
        {
            _inputField.IsLocked = false;
            _inputField.enabled = true;
        }
    }
}
