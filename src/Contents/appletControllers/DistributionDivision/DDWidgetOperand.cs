/*
 * One row of the division, made up of a coefficient that exists from construction and a product
 * and dividend that are attached later. Assigning Product or Dividend puts that operand into its
 * display state and gives it a colour-reset listener through the shared handler. The class answers
 * whether the row is complete. It also reports which field is empty first and marks wrong fields,
 * including the fields whose values depend on them. Rows are chained through NextWidgetOperand.
 */
using System;
using Core.EventManager;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDWidgetOperand
    {
        public enum WidgetOperandType
        {
            None,
            Coefficient,
            Dividend,
            Product
        }

        private readonly UnityAction _onIncorrectOperandWritten;
        private DDInteractiveOperand _product;
        private DDInteractiveOperand _dividend;
        private readonly DDWidgetOperandHandler _operandsHandler;

        public DDInteractiveOperand Coefficient { get; }

        public DDInteractiveOperand Product
        {
            get => _product;
            set
            {
                _product = value;
                // A product is always shown as an active subtraction operator.
                _product.ChangeState(DDInteractiveOperand.OperandStateType.Operator, true, 
                    DDInteractiveOperand.OperatorType.Subtraction);
                _operandsHandler.AddTextColorListeners(_product);
            }
        }

        public DDInteractiveOperand Dividend
        {
            get => _dividend;
            set
            {
                _dividend = value;
                // Sets the Result state, because IsDividendRemainder false selects Result rather
                // than Remainder.
                IsDividendRemainder = false;
                _operandsHandler.AddTextColorListeners(_dividend);
            }
        }

        public bool AreAllOperandsAssigned => !IsProductNull && !IsDividendNull;
        public bool CanNextOperandBeCreated => AreInputFieldsFilled && NextWidgetOperand == null;
        /// <summary>
        /// False while the product or dividend is still unassigned; otherwise true only when all
        /// three fields have text.
        /// </summary>
        public bool AreInputFieldsFilled
        {
            get
            {
                if (!AreAllOperandsAssigned) return false;

                return !Dividend.InputField.IsNullOrEmpty
                       && !Coefficient.InputField.IsNullOrEmpty
                       && !Product.InputField.IsNullOrEmpty;
            }
        }

        public bool IsDividendRemainder
        {
            set => Dividend.ChangeState(value
                    ? DDInteractiveOperand.OperandStateType.Remainder
                    : DDInteractiveOperand.OperandStateType.Result,
                true, DDInteractiveOperand.OperatorType.None);
        }

        public bool IsDividendNull => Dividend == null;

        public bool IsProductNull => Product == null;
        public DDWidgetOperand NextWidgetOperand { get; set; }
        public int Index { get; }

        public DDWidgetOperand(DDInteractiveOperand coefficient, int index, DDWidgetOperandHandler operandsHandler)
        {
            _operandsHandler = operandsHandler;
            Coefficient = coefficient;
            Index = index;
            
            // Coefficient and Index are set first because the handler's Initialize reads both.
            _operandsHandler.Initialize(this);
            _operandsHandler.AddTextColorListeners(coefficient);
        }

        public void ChangeCoefficientState(DDInteractiveOperand.OperandStateType stateType)
        {
            Coefficient.ChangeState(stateType, true, DDInteractiveOperand.OperatorType.None);
        }
        
        public void CoefficientAsLastOperandIndicator()
        {
            Coefficient.ChangeState(DDInteractiveOperand.OperandStateType.Operator, true,
                DDInteractiveOperand.OperatorType.Sum);
        }

        /// <summary>
        /// A wrong field also marks the fields computed from it: a coefficient marks all three, a
        /// product marks itself and the dividend, and a dividend marks only itself.
        /// </summary>
        public void MarkOperandsAsIncorrect(WidgetOperandType incorrectOperand = WidgetOperandType.Coefficient,
            bool select = false)
        {
            switch (incorrectOperand)
            {
                case WidgetOperandType.Coefficient:
                    Coefficient.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    // Returning here also skips the selection, so a row without its product and
                    // dividend gets only a red coefficient.
                    if (!AreAllOperandsAssigned) return;
                    Product.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    Dividend.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    break;
                case WidgetOperandType.Product:
                    Product.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    if (!IsDividendNull) Dividend.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    break;
                case WidgetOperandType.Dividend:
                    Dividend.TextColor = DDWidget.INCORRECT_INPUT_COLOR;
                    break;
            }

            if (!select) return;
            
            SelectInputField(GetInputFromOperandType(incorrectOperand));
        }

        private void SelectInputField(QuavezoInputField inputField)
        {
            if (inputField.IsFocused) return;
            inputField.ManualSelect();
        }

        /// <summary>
        /// Checks in row order, coefficient, then product, then dividend, and returns None when all
        /// are filled.
        /// </summary>
        public WidgetOperandType FirstEmptyInputField()
        {
            if (Coefficient.InputField.IsNullOrEmpty) return WidgetOperandType.Coefficient;
            if (Product.InputField.IsNullOrEmpty) return WidgetOperandType.Product;
            return Dividend.InputField.IsNullOrEmpty ? WidgetOperandType.Dividend : WidgetOperandType.None;
        }

        private QuavezoInputField GetInputFromOperandType(WidgetOperandType operandType)
        {
            switch (operandType)
            {
                case WidgetOperandType.Coefficient:
                    return Coefficient.InputField;
                case WidgetOperandType.Product:
                    return Product.InputField;
                case WidgetOperandType.Dividend:
                    return Dividend.InputField;
                default:
                    Debug.LogError("No operand found with " + operandType);
                    break;
            }

            return null;
        }
        
        public void OperandsTextAsDefault()
        {
            Coefficient.TextColorToDefault();
            Product.TextColorToDefault();
            Dividend.TextColorToDefault();
        }
    }
}
