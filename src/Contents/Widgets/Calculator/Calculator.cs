/*
 * Drives a button-fed calculator display. GetButtonInput receives each key as a string and builds
 * up the digits of the current operand. On an operator, it stores that operand in a letter-keyed
 * dictionary and appends the letter and operator to a symbolic expression such as "A+B". On "=",
 * the expression and dictionary go to CalculatorUtil.EvaluateExpression, the result is shown, and
 * the expression state is cleared so the result becomes the next left operand. Display strings
 * hold "x", "÷" and "," between calls and are converted back to "*", "/" and "." at the start of
 * each key. BackSpace, ResetScreen and the error path share these fields, and UnityEvents signal
 * equals, reset, AC and screen updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.ManipulativeZone;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.Calculator
{
    using System.Globalization;
    using UnityEngine.Serialization;

    /// <summary>
    /// Calculator basic controller.
    /// Sets text values into the screen
    /// </summary>
    public class Calculator : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        /// <summary>
        /// Raised after each completed evaluation, and also when = is pressed with no pending
        /// operator while the operation line has text.
        /// </summary>
        public UnityEvent OnEqualButtonPressed = new UnityEvent();

        public UnityEvent OnResetScreen = new UnityEvent();

        public UnityEvent OnACPressed = new UnityEvent();

        /// <summary>
        /// Raised at the end of each accepted key, backspace or reset; keys ignored by an early
        /// return do not raise it.
        /// </summary>
        public UnityEvent OnScreenUpdated = new UnityEvent();

        public static readonly char[] AVAILABLE_OPERATORS = { '+', '-', '/', '*' };

        /// <summary>
        /// Calculator display value
        /// </summary>
        public double DisplayNumber => _displayNumber;

        /// <summary>
        /// Calculator result value
        /// </summary>
        public double Result => result;

        /// <summary>
        /// UGameObject for the calculator
        /// </summary>
        public GameObject RootGameObject => _widgetRootGameObject; 

        /// <summary>
        /// Widget configuration for the calculator
        /// </summary>
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        
        /// <summary>
        /// Calculator constants
        /// </summary>
        private const string COMA = ","; 
        private const string ZERO = "0";
        private const string SUMA = "+";
        private const string RESTA = "-";
        private const string MULT = "*";
        private const string DIV = "/";
        private const string IGUAL = "=";
        private const string PARENTESIS_OPEN = "(", PARENTESIS_CLOSE = ")";
        private const string ARRELQ = "√";
        private const string ERROR_MSG = "ERROR";

        /// <summary>
        /// Error blocks keys and backspace until the delayed reset sets Ready again.
        /// </summary>
        public enum Status { Ready = 0, Error = 1 }

        /// <summary>
        /// Display values
        /// </summary>
        public TextMeshProUGUI resultText;

        public TextMeshProUGUI operationText;

        /// <summary>
        /// References to display number
        /// </summary>
        private double _displayNumber;

        /// <summary>
        /// Digits of the operand being typed, stored with ',' as the decimal mark between calls; it
        /// is emptied when the first digit after an operator arrives.
        /// </summary>
        private string _displayNumberText; //Only one number

        /// <summary>
        /// Results stored
        /// </summary>
        private double result;

        /// <summary>
        /// References of the operations input
        /// </summary>

        private string _lastOperation;

        /// <summary>
        /// Holds the operator of the last = step; together with _lastNumberOperation it lets a
        /// repeated = reapply the same operator and right operand to the result.
        /// </summary>
        private string _operationBeforeIgual;

        /// <summary>
        /// Operation-line text that comes before the current operand; typed digits are appended to
        /// it to redraw operationText.
        /// </summary>
        private string _lastOperationText; //Stores result after the operation for calculus

        private string _lastNumPad;

        private string _lastNumberOperation;
        
        private bool _isDecimalNumber;

        /// <summary>
        /// Flags
        /// </summary>
        private bool _isOperating;

        /// <summary>
        /// Set by CheckInput: true for +, -, *, / and =, false for digits and the comma.
        /// _isOperating above is true right after an operator, so the next operator replaces that
        /// one instead of adding an empty operand.
        /// </summary>
        private bool _isOperationInput;

        /// <summary>
        /// Stores every input's value
        /// </summary> 
        private Dictionary<char, double> _valuesDictionary = new Dictionary<char, double>();

        /// <summary>
        /// Each stored operand takes the next character here as its key in _valuesDictionary and as
        /// its symbol in _operationCode. _actualElement indexes this array and is zeroed together
        /// with clearing the dictionary, so one expression holds at most as many operands as there
        /// are characters here.
        /// </summary>
        private char[] _alpha = "ABCDEFGHIJKLMNÑOPQRSTUVWXYZ&%$·#|@~¬".ToCharArray();
        private int _actualElement;

        /// <summary>
        /// Re-Executable expression
        /// </summary>
        private string _operationCode;

        /// <summary>
        /// Calculator status
        /// </summary>
        private Status _currentStatus;


        #region Serialized Fields
        [SerializeField, Required]
        private GameObject _widgetRootGameObject;
        
        [SerializeField, Required]
        private WidgetConfiguration _widgetConfiguration;

        [SerializeField]
        private AudioClip _clip;

        #endregion
        /// <summary>
        /// Leaves the display at 0 with empty expression state before the first key.
        /// </summary>
        private void Start()
        {
            _valuesDictionary.Clear();
            ResetScreen();
        }

       
        /// <summary>
        /// Initialize variables
        /// </summary>
        private void InitVariables()
        {
            _lastNumPad = string.Empty;
            _lastOperation = string.Empty;
            operationText.text = string.Empty;
            _lastOperationText = string.Empty;
            _operationBeforeIgual = string.Empty;
            _lastNumberOperation = string.Empty;
            _displayNumberText = string.Empty;
            _actualElement = 0;
        }

        /// <summary>
        /// Inputs from button handler
        /// </summary>
        /// <param name="input"></param>
        public void GetButtonInput(string input)
        {
            // Keys are ignored while ERROR is shown.
            if (_currentStatus == Status.Error)
                return;

            // A second comma in the same operand is dropped; the flag clears when an operator is
            // entered or the comma is deleted.
            if (input == COMA && !_isDecimalNumber)
            {
                _isDecimalNumber = true;
            }
            else
            {
                if (input == COMA && _isDecimalNumber) return;
            }
            
            // If execution's operation from IGUAL input to another operation, ignore
            if (_isOperating && input == IGUAL && _lastOperation != IGUAL)
                return;

            // = with no operator entered, e.g. after typing 12 alone, only raises
            // OnEqualButtonPressed without evaluating.
            if (input == IGUAL && _lastOperation != IGUAL && _lastOperation == string.Empty)
            {
                if (this.operationText.text == string.Empty)
                    return;

                OnEqualButtonPressed.Invoke();
                return;
            }
            if (input == IGUAL && _isOperating)
                return;

            CheckInput(input);

            // An operator typed before any digit, with no earlier operator, is dropped silently.
            if (_isOperationInput && _lastOperation == string.Empty && _lastNumPad == string.Empty)
            {
                return;
            }

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySoundEffect(_clip);
            }

            if (_isOperationInput)
            {
                _isDecimalNumber = false;
                _lastOperationText = operationText.text;

                // Swapping operators, e.g. 12+ then -, trims the trailing + so the line reads 12-.
                if (_isOperating && input != IGUAL)
                {
                    _lastOperationText = _lastOperationText.Remove(_lastOperationText.Length - 1);
                }
                operationText.text = $"{_lastOperationText}{input}";

                if (_lastOperation != IGUAL)
                    _operationBeforeIgual = _lastOperation;

                // An operator right after = starts a new expression from the result, e.g. result
                // 15 then * shows 15*.
                if (_lastOperation == IGUAL && input != IGUAL)
                {
                    operationText.text = $"{result}{input}";
                    _lastOperationText = operationText.text;
                }

                // First =: stores the current operand and remembers the operator and operand. For
                // 12+3=, the code is A+B with A=12 and B=3, which gives 15.
                if (input == IGUAL && _lastOperation != IGUAL)
                {
                    _operationBeforeIgual = _lastOperation;
                    _lastNumberOperation = _displayNumber.ToString(CultureInfo.InvariantCulture);
                    AddElementToDictionary(_displayNumber);
                    SetOperationExpression(_operationCode, input);
                }
                else if (input == IGUAL && _lastOperation == IGUAL)
                {
                    // Repeated =: replays the last step on the result. After 12+3=15, a second =
                    // evaluates 15+3 as A+B and shows 18.
                    _lastOperationText = $"{result}{_operationBeforeIgual}{_lastNumberOperation}";
                    AddElementToDictionary(_displayNumber);
                    _operationCode += _operationBeforeIgual;
                    AddElementToDictionary(double.Parse(_lastNumberOperation, CultureInfo.InvariantCulture));
                    SetOperationExpression(_operationCode, input);
                }
                else
                {
                    // A new operator stores the current operand first; a replacement only swaps
                    // the last character of _operationCode.
                    if (!_isOperating)
                    {
                        AddElementToDictionary(_displayNumber);
                        _operationCode += input;
                    }
                    else
                    {
                        _operationCode = _operationCode.Remove(_operationCode.Length - 1);
                        _operationCode += input;
                    }
                    _isOperating = true;
                    _lastOperationText = operationText.text;
                }

                _lastOperation = input;

                if (input == IGUAL)
                {
                    OnEqualButtonPressed.Invoke();
                }
            }
            else
            {
                // Digit branch: the first digit after an operator starts a fresh operand.
                if (_isOperating)
                    _displayNumberText = string.Empty;

                // A digit typed after = discards the previous result and starts over.
                if (_lastOperation == IGUAL)
                    ResetScreen();

                // A lone leading zero is replaced by the next digit, and a leading comma becomes
                // "0,".
                if (_displayNumberText == ZERO) _displayNumberText = string.Empty;
                if (_displayNumberText == string.Empty && input == COMA) _displayNumberText = ZERO;

                _displayNumberText += input;
                _displayNumber = double.Parse(_displayNumberText, CultureInfo.InvariantCulture);

                // Double formatting drops trailing zeros, so a 0 typed after the decimal point
                // shows the raw text, e.g. 1.50 rather than 1.5.
                resultText.text = (_isDecimalNumber && input == ZERO) ? _displayNumberText : _displayNumber.ToString(CultureInfo.InvariantCulture);
                operationText.text = $"{_lastOperationText}{_displayNumberText}";

                _lastNumPad = input;
                _isOperating = false;
            }

            // Converts the texts to their display forms. CheckInput reverses this on the next key,
            // so parsing and character trimming work on *, / and '.'.
            ReplaceTextCharacters(MULT[0], char.Parse("x"));
            ReplaceTextCharacters(DIV[0], char.Parse("÷"));
            ReplaceTextCharacters(char.Parse("."), char.Parse(","));
            OnScreenUpdated?.Invoke();
        }

        /// <summary>
        /// Classifies the key as operator or not, then restores the invariant forms of all display
        /// texts before GetButtonInput edits or parses them.
        /// </summary>
        private void CheckInput(string input)
        {
            if (input == SUMA || input == RESTA || input == MULT || input == DIV || input == IGUAL)
            {
                _isOperationInput = true;
            }
            else
            {
                _isOperationInput = false;
            }

            ReplaceTextCharacters(char.Parse("x"), char.Parse(MULT));
            ReplaceTextCharacters(char.Parse("÷"), char.Parse(DIV));
            ReplaceTextCharacters(char.Parse(","), char.Parse("."));
        }

        /// <summary>
        /// Set operation expression
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="operation"></param>
        private void SetOperationExpression(string expression, string operation)
        {
            // The letters in the expression are resolved through _valuesDictionary.
            result = CalculatorUtil.EvaluateExpression(expression.Trim(), _valuesDictionary);
            resultText.text = result.ToString(CultureInfo.InvariantCulture);

            // After =, the result becomes the left operand for what follows, and the letter
            // expression, dictionary and counter start empty.
            if (operation == IGUAL)
            {
                operationText.text = $"{_lastOperationText} = {result}";
                _lastOperationText = result.ToString(CultureInfo.InvariantCulture);
                _valuesDictionary.Clear();
                _actualElement = 0;
                _operationCode = string.Empty;
                _displayNumber = result;
            }
            
            // Runs after every evaluation, so a non-finite result switches to the error state.
            ReplaceErrorMessage();
        }

        /// <summary>
        /// Key and symbol advance together: the first call maps A, the next B, and so on until = or
        /// a reset clears both.
        /// </summary>
        private void AddElementToDictionary(double value)
        {
            _valuesDictionary.Add(_alpha[_actualElement], value);
            _operationCode += _alpha[_actualElement].ToString();
            _actualElement++;
        }

        /// <summary>
        /// Deletes the last put number
        /// </summary>
        public void BackSpace()
        {
            if (_currentStatus == Status.Error)
                return;

            // After = there is no operand to edit, so backspace clears everything.
            if ( _lastOperation == IGUAL)
            {
                ResetScreen();
                return;
            }
            
            // Right after an operator there is no operand to trim, so nothing happens.
            if (_isOperating)
                return;

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySoundEffect(_clip);
            }

            if(_displayNumberText.Length > 1)
            {

                // Deleting the comma allows a comma again. The text still holds ',' here because
                // GetButtonInput ends with the display forms.
                if (_displayNumberText[_displayNumberText.Length - 1].ToString() == COMA)
                    _isDecimalNumber = false;

                _displayNumberText = _displayNumberText.Remove(_displayNumberText.Length - 1);
                _displayNumber = double.Parse(_displayNumberText.Replace(COMA, "."), CultureInfo.InvariantCulture);
                resultText.text = _displayNumber.ToString(CultureInfo.InvariantCulture);
                operationText.text = $"{_lastOperationText}{_displayNumberText}";
            }
            else
            {
                // Deleting the last digit returns to the pending-operator state: _isOperating
                // makes the next operator replace the current one and makes = ignored. With no
                // operator yet, the whole screen resets.
                _displayNumber = 0;
                _isDecimalNumber = false;
                _displayNumberText = string.Empty;
                this.resultText.text = _displayNumber.ToString();
                this.operationText.text = _lastOperationText;
                _isOperating = true;
                if (_lastOperation == string.Empty)
                {
                    ResetScreen();
                }
            }
            OnScreenUpdated?.Invoke();
        }
        
        public void Reset()
        {
            ResetScreen();
        }

        /// <summary>
        /// Clears every expression and display field, plays the click, and raises OnResetScreen and
        /// OnScreenUpdated; _currentStatus is left unchanged.
        /// </summary>
        public void ResetScreen()
        {
            _displayNumber = 0;
            result = 0;
            _actualElement = 0;

            resultText.text = _displayNumber.ToString();
            _displayNumberText = string.Empty;
            _lastOperationText = string.Empty;
            _isDecimalNumber = false;
            operationText.text = string.Empty;
            _lastOperation = string.Empty;
            _operationCode = string.Empty;
            _operationBeforeIgual = string.Empty;
            _lastNumberOperation = string.Empty;
            _lastNumPad = string.Empty;
            _isOperating = false;
            _valuesDictionary.Clear();

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySoundEffect(_clip);
            }

            OnResetScreen?.Invoke();
            OnScreenUpdated?.Invoke();
        }

        /// <summary>
        /// AC is a full reset that also raises OnACPressed.
        /// </summary>
        public void ACButtonPressed()
        {
            ResetScreen();
            OnACPressed?.Invoke();
        }

        /// <summary>
        /// Expects exactly two chars, from and to, and applies the swap to the operand text, the
        /// operation prefix and both display lines.
        /// </summary>
        private void ReplaceTextCharacters(params char[] _char)
        {
            this._displayNumberText = _displayNumberText.Replace(_char[0], _char[1]);
            this.operationText.text = this.operationText.text.Replace(_char[0], _char[1]);
            this._lastOperationText = _lastOperationText.Replace(_char[0], _char[1]);
            this.resultText.text = this.resultText.text.Replace(_char[0], _char[1]);
        }

        private void ReplaceErrorMessage()
        {
            // If the shown result does not parse as a float, or parses as infinity or NaN, both
            // lines show ERROR and input is blocked. After 1.5 seconds, MonoBehaviour.Invoke
            // resets the screen and returns to Ready.
            if (!float.TryParse(resultText.text, out float errorValue) || float.IsInfinity(errorValue) || float.IsNaN(errorValue))
            {
                _currentStatus = Status.Error;
                resultText.text = ERROR_MSG;
                operationText.text = ERROR_MSG;
                Invoke(nameof(ResetScreenAfterError), 1.5f);
            }
        }

        private void ResetScreenAfterError()
        {
            ResetScreen();
            _currentStatus = Status.Ready;
        }
    }
}
