/*
 * Tracks the correctness state of the division's dividend and divisor fields.
 * UpdateInputsWithDivisionResults stores the latest result type and recolours both operands from a
 * table keyed by the type's numeric value. AddOnValueIsModifiedListener hooks one callback to
 * edits on either field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDWidgetDivision
    {
        /// <summary>
        /// Keyed by the int value of DivisionUpdateResultType: 0 and 3 use the default text colour,
        /// and 1 and 2 use the incorrect colour. A value outside 0–3 has no entry.
        /// </summary>
        private readonly Dictionary<int, Color> _colorResultTypes = new()
        {
            {3, DDOperationController.DEFAULT_TEXT_COLOR},
            {0, DDOperationController.DEFAULT_TEXT_COLOR},
            {1, DDWidget.INCORRECT_INPUT_COLOR},
            {2, DDWidget.INCORRECT_INPUT_COLOR}
        };

        private readonly DDOperand _dividend;
        private readonly DDOperand _divisor;
        private DDOperationController.DivisionUpdateResultType _lastResultType;
        
        /// <summary>
        /// Reflects only the most recent UpdateInputsWithDivisionResults call.
        /// </summary>
        public bool IsOperationCorrect => _lastResultType == DDOperationController.DivisionUpdateResultType.Correct;
        
        public DDWidgetDivision(DDOperand dividend, DDOperand divisor)
        {
            _dividend = dividend;
            _divisor = divisor;
        }

        public void UpdateInputsWithDivisionResults(DDOperationController.DivisionUpdateResultType resultType)
        {
            _lastResultType = resultType;
            var indexResultType = (int) _lastResultType;
            
            _dividend.TextColor = _colorResultTypes[indexResultType];
            _divisor.TextColor = _colorResultTypes[indexResultType];
        }
        
        public void AddOnValueIsModifiedListener(UnityAction<string> onValueIsModified)
        {
            _dividend.InputField.OnValueIsModifiedEvent.AddListener(onValueIsModified);
            _divisor.InputField.OnValueIsModifiedEvent.AddListener(onValueIsModified);
        }
    }
}
