/*
 * Wraps the optional operand that holds the division's result. Initialize hooks the caller's edit,
 * select and deselect callbacks, adds a listener that restores colours on every edit, and puts the
 * operand into the Result state with its input off. Correctness is stored only as colour: the text
 * colour marks a wrong value and the image colour marks a correct one, and IsIncorrectValue and
 * IsCorrectValue read those colours back.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDWidgetResult
    {
        private DDInteractiveOperand _operand;
        
        /// <summary>
        /// True when no operand is attached, without touching the field.
        /// </summary>
        public bool IsNullOrEmpty => IsOperandNull || _operand.InputField.IsNullOrEmpty;
        public bool IsIncorrectValue => _operand.TextColor == DDWidget.INCORRECT_INPUT_COLOR;
        public bool IsCorrectValue => _operand.InputImageColor == DDWidget.CORRECT_INPUT_IMAGE_COLOR;
        public bool IsOperandNull => _operand == null;
        public string Input => _operand.InputField.Text;
        public string FloatInput => _operand.InputField.FloatText;
        public bool ActiveInputField
        {
            set => _operand.IsActiveInputField = value;
        }

        public void Initialize(DDInteractiveOperand operand, UnityAction<string> onValueIsModified, 
            UnityAction<GameObject> onSelect, UnityAction<GameObject> onDeselect)
        {
            _operand = operand;
            
            _operand.InputField.OnValueIsModifiedEvent.AddListener(onValueIsModified);
            _operand.InputField.OnValueIsModifiedEvent.AddListener(ColorsToDefault);
            _operand.InputField.OnDeselectEvent.AddListener(onDeselect);
            _operand.InputField.OnSelectEvent.AddListener(onSelect);
            
            
            // activeInput is false, so the result stays inactive until ActiveInputField enables
            // it.
            _operand.ChangeState(DDInteractiveOperand.OperandStateType.Result, false,
                DDInteractiveOperand.OperatorType.None);
        }

        public void ClearInputField()
        {
            _operand.InputField.Text = string.Empty;
            // Raising the event by hand runs the caller's edit callback and ColorsToDefault with
            // the now-displayed text, so clearing also resets both colours.
            _operand.InputField.OnValueIsModifiedEvent.Invoke(_operand.InputField.AttachedText.text);
        }
        
        public void IncorrectResultOnOperation()
        {
            _operand.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
        }

        public void CorrectResult()
        {
            _operand.InputImageColor = DDWidget.CORRECT_INPUT_IMAGE_COLOR;
        }

        private void ColorsToDefault(string input)
        {
            _operand.TextColorToDefault();
            _operand.InputImageColorToDefault();
        }
    }
}
