/*
 * Builds and drives the borrow-digit rows of a vertical subtraction. On Start it instantiates two
 * floors of InputLines prefabs, eight on floor 0 and six on floor 1, links them as neighbours and
 * hides them all. OperationModified is the entry point: it copies the operands, resets every input
 * and, for a borrowing subtraction, normalizes the first operand, shows one column per digit and
 * places the decimal separators. Each input's modification event feeds CompleteDeductibleValues,
 * which checks the typed value against its column's legal borrow values and, when it fits, fills
 * in the matching value of the neighbouring column. Keyboard must be assigned before
 * OperationModified runs, because normalization and separator placement read its decimal settings.
 */
using System.Collections.Generic;
using Definitions;
using UnityEngine;
using UnityEngine.Events;

namespace OperacionsVerticals
{
    public class InputLinesManager : MonoBehaviour
    {
        /// <summary>
        /// Raised once per input from NewInputSetup during Start, so a listener must subscribe
        /// before Start to see every input.
        /// </summary>
        public event UnityAction<InputLines> OnInputLinesCreated;
        /// <summary>
        /// Raised only when normalization changed the first operand, with the new operand still
        /// containing its decimal separator.
        /// </summary>
        public event UnityAction<string> OnOperand1IsUpdated;
        [SerializeField]
        private RectTransform _rt;
        [SerializeField]
        private Transform _inputsFloor1Parent;
        [SerializeField]
        private Transform _inputsFloor2Parent;
        [SerializeField]
        private InputLines _inputLinesPrefab;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private GameObject _decimalSeparatorFloor1;
        [SerializeField]
        private GameObject _decimalSeparatorFloor2;

        private bool _isActive = false;

        public bool IsActive
        {
            // Setting the property also enables or disables the whole canvas, so hiding the rows
            // never deactivates their GameObjects.
            get => _isActive; set => _isActive = _canvas.enabled = value;
        }

        /// <summary>
        /// Keyed by floor 0 and 1: floor 0 holds one input per operand digit, and floor 1 holds the
        /// inputs written above them.
        /// </summary>
        private Dictionary<int, List<InputLines>> _inputsFloor = new Dictionary<int, List<InputLines>>();
        private string[] _ops;
        private const int MAX_DIGITS = 8;
        private const int MAX_FLOORS = 2;
        /// <summary>
        /// Offset used when enabling, disabling and resetting: floor-0 column i pairs with floor-1
        /// index i−2, so only columns 2 to 7 get a floor-1 element.
        /// </summary>
        private const int DIGIT_DIFF = 2;

        public RectTransform RT => _rt;
        public SquaredKeyboard Keyboard { get; set; }

        private void Start()
        {
            for (int i = 0; i < MAX_FLOORS; i++)
            {
                _inputsFloor.Add(i, new List<InputLines>());
            }

            for (int i = 0; i < MAX_DIGITS; i++)
            {
                _inputsFloor[0].Add(Instantiate(_inputLinesPrefab, _inputsFloor1Parent));

                // Only columns 1 to 6 get a floor-1 input, so floor 1 ends with six items. Each
                // one is linked vertically to floor-0 column i and set up before the floor-0 input
                // of that column.
                if (i > 0 && i < (MAX_DIGITS - 1))
                {
                    _inputsFloor[1].Add(Instantiate(_inputLinesPrefab, _inputsFloor2Parent));
                    NewInputSetup(_inputsFloor[1][i - 1], 1, i - 1);

                    _inputsFloor[1][i - 1].BelowInput = _inputsFloor[0][i];
                    _inputsFloor[0][i].AboveInput = _inputsFloor[1][i - 1];
                    Destroy(_inputsFloor[1][i - 1].AttachedCipher.gameObject);
                }

                NewInputSetup(_inputsFloor[0][i], 0, i);
            }
        }

        private void NewInputSetup(InputLines input, int floor, int id)
        {
            input.name = "Input_" + id + "_floor" + floor;
            // Floor-1 inputs start with IsLocked set; floor-0 inputs start without it.
            input.IsLocked = floor == 0 ? false : true;
            input.OnInputModifiedEvent += CompleteDeductibleValues;
            input.gameObject.SetActive(false);
            input.IsCrossed = false;
            input.Floor = floor;

            // The left link needs the previous element of this floor to exist already, which the
            // creation order in Start provides.
            if (id > 0)
            {
                _inputsFloor[floor][id].LeftInput = _inputsFloor[floor][id - 1];
                _inputsFloor[floor][id - 1].RightInput = _inputsFloor[0][id];
            }

            OnInputLinesCreated?.Invoke(input);
        }

        /// <summary>
        /// Runs after any input changes. If the typed value is a candidate for its column, the
        /// input is flagged as set and a compensating neighbour is chosen. A rise of 9 or more
        /// means this column borrowed, so its left column loses 1. A value one below the start
        /// means it lent, so its right column gains 10. Example with operand 503: typing 13 over
        /// the 3 gives difference 10. The left input holds digit 0, so it gets 0 − 1 = −1, which
        /// wraps to 9 and is written there as a deduced value.
        /// </summary>
        private void CompleteDeductibleValues(InputLines input)
        {
            // Empty text means the field was cleared, so nothing is deduced.
            if (string.IsNullOrEmpty(input.InputField.Tmp.text))
            {
                return;
            }

            bool isCandidate = IsValueAmongCandidates(input, out int difference);
            InputLines nextInput = null;
            var normalizingValue = 0;

            if (isCandidate)
            {
                input.IsExpectedValueSet = true;

                if (difference >= 9)
                {
                    nextInput = input.Floor == 0 ? input.LeftInput : input.BelowInput.LeftInput;
                    normalizingValue = -1;
                }
                else if (difference == -1)
                {
                    nextInput = input.Floor == 0 ? input.RightInput : input.BelowInput.RightInput;
                    normalizingValue = 10;
                }

                if (nextInput != null)
                {
                    // If the neighbour already holds its expected value, the search climbs to the
                    // input above it, so the next borrow lands on the upper floor. The climb stops
                    // where there is no input above.
                    while (nextInput.IsExpectedValueSet && nextInput.AboveInput != null)
                    {
                        nextInput = nextInput.AboveInput;
                    }

                    if (!nextInput.IsExpectedValueSet)
                    {
                        int result = GetInputOverridingValue(nextInput) + normalizingValue;
                        bool isOverriden = false;

                        // A 0 that must lend 1 becomes 9. IsValueSetFromDeduction is raised first
                        // so that GetCandidateValues accepts 9 for this input.
                        if (result == -1)
                        {
                            result = 9;
                            isOverriden = true;
                            nextInput.IsValueSetFromDeduction = true;
                        }

                        //Invoke only if it is possible to get next value
                        if (GetCandidateValues(nextInput).Contains(result))
                        {
                            // Once the value is accepted the flag is cleared again. The target is
                            // recorded in the source input's InfluencedFields before its text is
                            // set.
                            nextInput.IsValueSetFromDeduction = false;
                            input.InfluencedFields.Add(nextInput);
                            nextInput.SetDeductibleField(result.ToString(), isOverriden);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Hides every input and clears its crossed state. SetInputs calls this before
        /// EnableElements so that columns left over from a longer operand disappear.
        /// </summary>
        private void DisableAllElements()
        {
            for (int i = 0; i < MAX_DIGITS; i++)
            {
                if (i >= DIGIT_DIFF)
                {
                    _inputsFloor[1][i - DIGIT_DIFF].gameObject.SetActive(false);
                    _inputsFloor[1][i - DIGIT_DIFF].IsCrossed = false;
                }

                _inputsFloor[0][i].gameObject.SetActive(false);
                _inputsFloor[0][i].IsCrossed = false;
            }
        }

        private void EnableElements()
        {
            // One column per digit of the first operand. Example: "12345" shows floor-0 columns 0
            // to 4 and floor-1 elements 0 to 2. With more than MAX_DIGITS digits nothing is shown
            // and hidden inputs are not reset.
            int numMaxResults = _ops[0].Replace(Languages.DECIMAL_SEPARATOR, string.Empty).Length;

            if (numMaxResults <= MAX_DIGITS)
            {
                for (int i = 0; i < numMaxResults; i++)
                {
                    if (i >= DIGIT_DIFF)
                    {
                        _inputsFloor[1][i - DIGIT_DIFF].gameObject.SetActive(true);
                    }

                    _inputsFloor[0][i].gameObject.SetActive(true);

                    // A floor-0 digit is marked crossed when the input above it already has text.
                    if (_inputsFloor[0][i].AboveInput != null && _inputsFloor[0][i].AboveInput.Text != string.Empty)
                    {
                        _inputsFloor[0][i].IsCrossed = true;
                    }
                }

                ResetDisabledElements();
            }
        }

        /// <summary>
        /// Clears only hidden inputs, so the values in visible columns survive a re-layout.
        /// </summary>
        private void ResetDisabledElements()
        {
            for (int i = 0; i < MAX_DIGITS; i++)
            {
                if (i >= DIGIT_DIFF && !_inputsFloor[1][i - DIGIT_DIFF].gameObject.activeSelf)
                {
                    _inputsFloor[1][i - DIGIT_DIFF].ResetInput();
                }

                if (!_inputsFloor[0][i].gameObject.activeSelf)
                {
                    _inputsFloor[0][i].ResetInput();
                }
            }
        }

        private void ResetAllElements()
        {
            for (int i = 0; i < MAX_DIGITS; i++)
            {
                if (i >= DIGIT_DIFF)
                {
                    _inputsFloor[1][i - DIGIT_DIFF].ResetInput();
                }

                _inputsFloor[0][i].ResetInput();
            }
        }

        /// <summary>
        /// Returns the value a column starts from. On floor 0 this is the operand digit at the same
        /// index as the input; on floor 1 it is the numeric value of the input below. Returns −1 if
        /// the input is not found among the operand's digits or its floor is neither 0 nor 1.
        /// </summary>
        private int GetInputOverridingValue(InputLines input)
        {
            int overridingValue = -1;

            if (input.Floor == 0)
            {
                for (int j = 0; j < _ops[0].Length; j++)
                {
                    if (input == _inputsFloor[0][j])
                    {
                        overridingValue = int.Parse(_ops[0][j].ToString());
                        break;
                    }
                }
            }
            else if (input.Floor == 1)
            {
                overridingValue = (int) input.BelowInput.InputField.InputValue;
            }

            return overridingValue;
        }

        /// <summary>
        /// difference is the typed value minus the column's start value: 13 over 3 gives 10, and 2
        /// over 3 gives −1.
        /// </summary>
        private bool IsValueAmongCandidates(InputLines input, out int difference)
        {
            var inputValue = (int) input.InputField.InputValue;
            var overridingValue = GetInputOverridingValue(input);

            difference = inputValue - overridingValue;

            return GetCandidateValues(input).Contains(inputValue);
        }

        /// <summary>
        /// A column's legal values are its start value plus 10 or minus 1, kept only within 0 to
        /// 19. Start 3 gives {13, 2}, start 0 gives {10} and start 9 gives {19, 8}.
        /// </summary>
        private List<int> GetCandidateValues(InputLines input)
        {
            var overridingValue = GetInputOverridingValue(input);
            var candidateValues = new List<int> { overridingValue + 10, overridingValue - 1 };
            var result = new List<int>();

            foreach (var item in candidateValues)
            {
                if (item < 20 && item >= 0)
                {
                    result.Add(item);
                }
            }

            //Overriden final value; We must be able to change it to previous one
            if (overridingValue == 0 && input.IsValueSetFromDeduction)
            {
                // This is the state CompleteDeductibleValues sets up when a 0 has to lend 1.
                result.Add(9);
            }

            return result;
        }

        /// <summary>
        /// Order matters: operands are normalized and stripped of separators before columns are
        /// counted, and separator positions are computed from the stripped length.
        /// </summary>
        private void SetInputs()
        {
            NormalizeOperands();

            DisableAllElements();
            EnableElements();

            SetDecimalSeparators();
        }

        /// <summary>
        /// Only the first operand is normalized to the keyboard's number of decimals. All operands
        /// then lose their separator, so that digit index j matches floor-0 column j.
        /// </summary>
        private void NormalizeOperands()
        {
            string[] normalizedResult = Utils.NormalizeOperands(new[] { _ops[0] },
                Keyboard.DecimalAttributes.NumOfDecimals);

            if (!normalizedResult[0].Equals(_ops[0]))
            {
                _ops[0] = normalizedResult[0];
                OnOperand1IsUpdated?.Invoke(_ops[0]);
            }

            //Remove decimal separator
            for (int i = 0; i < _ops.Length; i++)
            {
                _ops[i] = _ops[i].Replace(Languages.DECIMAL_SEPARATOR, string.Empty);
            }
        }

        private void SetDecimalSeparators()
        {
            int numOfDecimals = Keyboard.DecimalAttributes.NumOfDecimals;

            if (numOfDecimals == 0)
            {
                _decimalSeparatorFloor1.SetActive(false);
                _decimalSeparatorFloor2.SetActive(false);
                return;
            }

            _decimalSeparatorFloor1.SetActive(true);
            _decimalSeparatorFloor2.SetActive(true);
            // With the stripped operand "12345" and 2 decimals, _decimalSeparatorFloor1 goes to
            // sibling index 3 and _decimalSeparatorFloor2 to index 2.
            _decimalSeparatorFloor1.transform.SetSiblingIndex(_ops[0].Length - numOfDecimals);
            _decimalSeparatorFloor2.transform.SetSiblingIndex(_ops[0].Length - numOfDecimals - 1);
        }

        /// <summary>
        /// The operands are copied, so stripping separators later leaves the caller's array
        /// untouched. The canvas is shown only when there are at least two operands,
        /// Utils.IsNegativeResult reports false and isRestaPortant is true. Otherwise the canvas is
        /// disabled, though inputs are still laid out when there are two or more operands and the
        /// keyboard is not in decimal mode.
        /// </summary>
        public void OperationModified(string[] ops, bool isRestaPortant)
        {
            _ops = new string[ops.Length];
            ops.CopyTo(_ops, 0);

            ResetAllElements();

            if (ops.Length < 2 || Utils.IsNegativeResult(ops[0], ops[1]) || !isRestaPortant)
            {
                if (ops.Length > 1 && !Keyboard.DecimalAttributes.IsDecimal)
                {
                    SetInputs();
                }

                IsActive = false;
            }
            else
            {
                SetInputs();
                IsActive = true;
            }
        }
    }
}
