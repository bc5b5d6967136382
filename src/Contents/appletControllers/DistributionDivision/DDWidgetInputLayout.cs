using System.Collections.Generic;
using Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// Handles the position and their assigned layout element for each widget operand text input.
    /// </summary>
    public class DDWidgetInputLayout {
        /// <summary>
        /// Digits per thousands group, used to count how many thousands separators an integer part
        /// needs.
        /// </summary>
        private const float THOUSAND_NUMBER_COUNT = 3f;
        private const float DIGIT_PIXEL_WIDTH = 25.035f;
        private const float SEPARATOR_PIXEL_WIDTH = 12.48f;
        /// <summary>
        /// Width used while the widest input has two digits or fewer in total.
        /// </summary>
        private const float MIN_LAYOUT_WIDTH = 135.08f;
        private const float DEFAULT_LAYOUT_WIDTH = 60f;
        /// <summary>
        /// Extra width added when the widest input is exactly one integer digit plus one decimal
        /// digit.
        /// </summary>
        private const float MIN_LAYOUT_FIRST_EXTENSION_WIDTH = 16.785f;

        /// <summary>
        /// Tracks the running maximum of integer digits and decimal digits across all inputs.
        /// Because it is a struct, it is changed in place through the field and never through a
        /// copy.
        /// </summary>
        private struct MaxDigitValuesHandler {
            public int IntDigits { get; private set; }
            public int FloatDigits { get; private set; }

            public void Reset() => IntDigits = FloatDigits = 0;

            public void CheckIntDigitValue(int value) {
                if (value > IntDigits) {
                    IntDigits = value;
                }
            }

            public void CheckFloatDigitValue(int value) {
                if (value > FloatDigits) {
                    FloatDigits = value;
                }
            }
        }
        
        private List<string> _operandsInput;
        private List<DDOperand> _operands;
        
        private readonly LayoutElement _layoutElement;

        private float _widthForLayoutElements;
        private MaxDigitValuesHandler _maxDigitValuesHandler;

        
        /// <summary>
        /// Amount of digits in the operand values with maximum integer numbers from all input values.
        /// </summary>
        private int MaxIntDigitCount => _maxDigitValuesHandler.IntDigits;

        private int MaxFloatDigitCount => _maxDigitValuesHandler.FloatDigits;

        private bool IsLayoutElementMinimumWidth { get; set; }
        
        /// <summary>
        /// Returns the required value in pixels of the associated layout element that's paired with this input handler, in order for its internal elements
        /// to be positioned at the center of the layout.
        /// </summary>
        private float InputCenterPosition => (_widthForLayoutElements / 2) - SEPARATOR_PIXEL_WIDTH;

        /// <summary>
        /// True only for a one-digit-dot-one-digit input such as 3.5, which gets 135.08 + 16.785 =
        /// 151.865.
        /// </summary>
        private bool DoesInputNeedToResizeFromDefault => MaxFloatDigitCount == 1 &&  MaxIntDigitCount == 1;
        private bool DoesInputDigitsExceedMinLayout => MaxFloatDigitCount + MaxIntDigitCount > 2;
        
        /// <summary>
        /// Returns the amount in pixels of the current highest input field values.
        /// </summary>
        private float LayoutWidthWithCurrentDigitValues => MaxIntDigitCount * DIGIT_PIXEL_WIDTH + SEPARATOR_PIXEL_WIDTH * Mathf.FloorToInt(MaxIntDigitCount / THOUSAND_NUMBER_COUNT);
        /// <summary>
        /// 3 * 25.035 = 75.105, the lowest text start used while the layout is at its minimum
        /// width.
        /// </summary>
        private float InitialLayoutDigitPosition => DIGIT_PIXEL_WIDTH * THOUSAND_NUMBER_COUNT;

        /// <summary>
        /// Constructor to handle the input field layout.
        /// </summary>
        /// <param name="layoutElement">Reference of the layout element for input offset.</param>
        public DDWidgetInputLayout(LayoutElement layoutElement) => _layoutElement = layoutElement;

        /// <summary>
        /// Updates the list containers.
        /// </summary>
        /// <param name="operands">List with operation operands.</param>
        public void UpdateContainers(List<DDOperand> operands) {
            _operands = operands;
            // Empty inputs are left out, so an all-empty row gives zero digit counts.
            _operandsInput = new List<string>();
            
            foreach (var operand in _operands) {
                if (!operand.InputField.IsNullOrEmpty) {
                    _operandsInput.Add(operand.InputField.Text);
                }
            }
        }
        
        /// <summary>
        /// Updates the layout element attached to this handler by readjusting(depending on the case) its minimum width.
        /// </summary>
        public void UpdateLayoutElement() {
            CalculateLayoutPixelWidth();
            // The minimum width is written to the LayoutElement, so the UI layout rebuild is what
            // resizes the row.
            _layoutElement.minWidth = _widthForLayoutElements;
        }

        /// <summary>
        /// Updates the position of the input field rect transforms according to a minimum layout width established in
        /// the widget.
        /// </summary>
        public void UpdateInputFieldTransforms() {
            foreach (var operand in _operands) {
                // Empty inputs keep their position; centring them for the caret is done by
                // HandleEmptyInputFieldForCaret.
                if (operand == null || operand.InputField.IsNullOrEmpty) continue;
                
                var textPosition = operand.AttachedTextRectTransform.anchoredPosition3D;
                textPosition.x = CalculateInputStartingPoint(operand.InputField.Text); 
                operand.AttachedTextRectTransform.anchoredPosition = textPosition;
            }
        }

        /// <summary>
        /// Handles centering the attached textMesh holder of a DDOperand when the input field has no value and are inside the layouts attached to this handler.
        /// </summary>
        /// <param name="operand">Required operand to handle the textMeshHolder reference where the caret is located.</param>
        private void HandleEmptyInputFieldForCaret(DDOperand operand) {
            //Note that this is called only at the moment where the input is empty, therefore we can perform this procedure without checking for the whole operands widths.
            CalculateLayoutPixelWidth();
            // Width was just recalculated, so InputCenterPosition reflects the current digit
            // maxima.
            var textPosition = operand.AttachedTextRectTransform.anchoredPosition3D;
            textPosition.x = InputCenterPosition;
            operand.AttachedTextRectTransform.anchoredPosition = textPosition;
        }

        /// <summary>
        /// Handles centering the attached textMesh holder of a DDOperand when the input field has no value and are inside the layouts attached to this handler.
        /// </summary>
        /// <param name="textMesh">Required TextMeshProUGUI reference of the caret.</param>
        public void HandleEmptyInputFieldForCaret(TMPro.TextMeshProUGUI textMesh) {
            foreach (var operand in _operands) {
                // Only the first operand that owns this text is centred; text from other layouts
                // matches nothing here, so nothing happens.
                if (operand.InputField.AttachedText != textMesh) continue;
                
                HandleEmptyInputFieldForCaret(operand);
                break;
            }
        }

        /// <summary>
        ///  Iterates through the current inputs in order to update the top integer and decimal values.
        /// </summary>
        public void UpdateHighestIntAndFloatValues() {
            // Counts are reset every time, so deleted digits can make the layout narrower again.
            _maxDigitValuesHandler.Reset();

            foreach (var input in _operandsInput) {
                if (input.Contains(Languages.DECIMAL_SEPARATOR)) {
                    _maxDigitValuesHandler.CheckIntDigitValue(GetIntDigitsFromText(input));
                    _maxDigitValuesHandler.CheckFloatDigitValue(GetFloatValueFromText(input));
                }
                else { //Integer value
                    //Remove the thousands point separator in order to calculate the actual digit count
                    var totalIntDigits = input.Replace(Languages.THOUSANDS_SEPARATOR, string.Empty).Length;
                    _maxDigitValuesHandler.CheckIntDigitValue(totalIntDigits);
                }
            }
        }
           
        /// <summary>
        /// Calculates the layout width of the associated layout element.
        /// Note that the first 16.785 pixels of the layout are not hardcoded, but are needed to avoid abrupt
        /// changes to the initial input text position, as instead of changing like the rest of the digits, this
        /// would cause the text to be absent for a bit until most digits are added to the input.
        /// </summary>
        private void CalculateLayoutPixelWidth() {
            //Get the current integer digit values
            var pixels = LayoutWidthWithCurrentDigitValues;
            
            //Get the amount of float value digits if is more than 0.
            if (MaxFloatDigitCount > 0) {
                //Add the digits and the first separator
                pixels += SEPARATOR_PIXEL_WIDTH + MaxFloatDigitCount * DIGIT_PIXEL_WIDTH;
            }

            // Example: "12.34" gives pixels = 50.07 + 12.48 + 50.07 = 112.62, which exceeds two
            // digits, so the width is 172.62.
            _widthForLayoutElements = DoesInputDigitsExceedMinLayout ? pixels + DEFAULT_LAYOUT_WIDTH : MIN_LAYOUT_WIDTH;
            
            // This override runs after the check above and wins for the 1+1 digit case, which
            // would otherwise fall back to the minimum width.
            if (DoesInputNeedToResizeFromDefault) {
                _widthForLayoutElements = MIN_LAYOUT_WIDTH + MIN_LAYOUT_FIRST_EXTENSION_WIDTH;
            }

            // Exact float comparison works because the value is either the constant itself or a
            // computed sum.
            IsLayoutElementMinimumWidth = _widthForLayoutElements == MIN_LAYOUT_WIDTH;
        }

        /// <summary>
        /// Returns the starting point position given a DDOperand input, assuming that an input field does not exceed a layout element bounding box.
        /// </summary>
        /// <param name="input">DDOperand input field to consider in the calculation of the starting position of the input text.</param>
        /// <returns>Starting point position of the text in the DD input width.</returns>
        private float CalculateInputStartingPoint(string input) {
            // Empty text is centred, the same way as the caret placement.
            if (string.IsNullOrEmpty(input)) return InputCenterPosition;

            var ETextPosition = LayoutWidthWithCurrentDigitValues + GetInputFloatValuesInPixels(input);

            // Wider layouts use the computed position as it is; only the minimum layout clamps it.
            if (!IsLayoutElementMinimumWidth) return ETextPosition;
            
            //Prevent abrupt change from the initial text position when inputting the third digit
            return ETextPosition < InitialLayoutDigitPosition ? InitialLayoutDigitPosition: ETextPosition;
        }
        
        /// <summary>
        /// Retrieves the float values of the input text translated into total width of the decimal separator and digits respectively.
        /// </summary>
        /// <param name="input">Input text from a widget operand</param>
        /// <returns>Total value in pixels of the input float numbers including its separator.</returns>
        private float GetInputFloatValuesInPixels(string input) {
            //Check if this input is whole
            if (!input.Contains(Languages.DECIMAL_SEPARATOR)) {
                // Whole numbers in a row that has decimals still reserve space for a separator so
                // their digits line up.
                return MaxFloatDigitCount > 0 ? SEPARATOR_PIXEL_WIDTH : 0;
            }

            // Index 1 exists because the input contains the separator. Any text after a second
            // separator is ignored.
            var floatValue = input.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1];

            if (string.IsNullOrEmpty(floatValue)) { //Empty input = no value after the decimal separator, just add width for the input separator
                // Side effect: this widens the layout element directly while a trailing separator
                // is being typed, such as "12.".
                _layoutElement.minWidth = _widthForLayoutElements + SEPARATOR_PIXEL_WIDTH;
            }

            return floatValue.Length * DIGIT_PIXEL_WIDTH + SEPARATOR_PIXEL_WIDTH;
        }

        private int GetIntDigitsFromText(string text) => text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[0].Replace(Languages.THOUSANDS_SEPARATOR, string.Empty).Length;
        private int GetFloatValueFromText(string text) => text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1].Length; //No need to worry about trailing starting point numbers
    }
}
