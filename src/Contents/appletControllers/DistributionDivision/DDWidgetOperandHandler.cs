/*
 * Wires one row's input fields so that typing builds the row step by step. A non-empty coefficient
 * creates a product field, the first selection of the product creates the dividend field, and a
 * filled row can add the next row. Editing a coefficient clears the result field, asks the widget
 * to clear operands after this row and removes the row's product and dividend from the operation
 * controller. Initialize must run after the row's Coefficient and Index are set, as
 * DDWidgetOperand's constructor does.
 */
using Core.EventManager;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDWidgetOperandHandler
    {
        private readonly DDWidget _widgetController;
        private DDWidgetOperand _widgetOperand;
        private bool _isFirstOperand;

        private bool ShouldResultInputFieldBeActive => _widgetOperand.AreInputFieldsFilled;

        public DDWidgetOperandHandler(DDWidget widget)
        {
            _widgetController = widget;
        }
        
        public void Initialize(DDWidgetOperand widgetOperand)
        {
            _widgetOperand = widgetOperand;
            // An index of 0 or below counts as the first row.
            _isFirstOperand = _widgetOperand.Index <= 0;

            HandleSiblingIndexes();
            _widgetOperand.Coefficient.InputField.OnValueIsModifiedEvent.AddListener(HandleAttachedOperands);

            if (_isFirstOperand) return;
            HandleResultInputStateListener(_widgetOperand.Coefficient);
                     
            _widgetOperand.Coefficient.InputField.OnSelectEvent.AddListener(EvaluatePreviousWidgetOperands);
        }

        private void HandleSiblingIndexes()
        {
            // Each row takes two sibling slots: the separator at 2·index and the coefficient at
            // 2·index+1, so row 0 uses slots 0 and 1 and row 2 uses slots 4 and 5.
            var indexSibling = _widgetOperand.Index * 2 + 1;

            if (_widgetOperand.Coefficient.Separator != null)
                _widgetOperand.Coefficient.Separator.transform.SetSiblingIndex(indexSibling - 1);
            
            _widgetOperand.Coefficient.Transform.SetSiblingIndex(indexSibling);
        }
        
        /// <summary>
        /// Any edit to this operand empties the result field, if one exists, and restores the
        /// operand's default text colour.
        /// </summary>
        public void AddTextColorListeners(DDOperand operand)
        {
            operand.InputField.OnValueIsModifiedEvent
                .AddListener(_ =>
                {
                    if (!_widgetController.ResultOperand.IsOperandNull) _widgetController.ResultOperand.ClearInputField();
                    operand.TextColorToDefault();
                });
        }

        /// <summary>
        /// A new product is created only for non-empty coefficient text. Clearing the coefficient
        /// leaves the row with no new product.
        /// </summary>
        private void HandleAttachedOperands(string input)
        {
            _widgetController.ResultOperand.ClearInputField();
            
            CheckInputsAndCreateNextOperand();
            RemoveAttachedOperands();
                
            if (string.IsNullOrEmpty(input)) return;
            
            GenerateProductOperand(); 
        }

        /// <summary>
        /// Selecting the empty coefficient of the last row triggers evaluation of all rows.
        /// </summary>
        private void EvaluatePreviousWidgetOperands(GameObject selectedObject)
        {
            if (_widgetOperand.Index == _widgetController.TotalWidgetOperands - 1 && 
                _widgetOperand.Coefficient.InputField.IsNullOrEmpty)
            {
                _widgetController.EvaluateAllDivisionOperands();
            }
        }

        /// <summary>
        /// Registers only for the first row's fields. Edits there enable the result field only
        /// while that row's three fields are all filled.
        /// </summary>
        private void HandleResultInputStateListener(DDOperand operand)
        {
            if (!_isFirstOperand) return;
            
            operand.InputField.OnValueIsModifiedEvent.AddListener(HandleResultInputFieldState);
        }
        
        private void RemoveAttachedOperands()
        {
            if (!_widgetOperand.IsProductNull)
                _widgetController.OperationController.RemoveOperandFromList(
                    DDOperationController.OperandType.Remainder,
                    _widgetOperand.Product);

            if (!_widgetOperand.IsDividendNull)
                _widgetController.OperationController.RemoveOperandFromList(
                    DDOperationController.OperandType.Remainder,
                    _widgetOperand.Dividend);
        }

        private void HandleResultInputFieldState(string input)
        {
            _widgetController.ResultOperand.ActiveInputField = ShouldResultInputFieldBeActive;
        }

        /// <summary>
        /// Also serves as a value-changed listener, where the edited text lands in the unused
        /// parameter. A next row is added only when this row is filled, has no next row yet, and
        /// the operation is not finished.
        /// </summary>
        private void CheckInputsAndCreateNextOperand(string input = "")
        {
            _widgetController.ClearOperandStartingAt(_widgetOperand.Index + 1);

            if (!_widgetOperand.CanNextOperandBeCreated || _widgetController.IsOperationFinished) return;
            
            _widgetOperand.NextWidgetOperand = _widgetController.AddWidgetOperands();
        }
        
        private void GenerateProductOperand()
        {
            _widgetOperand.Product = (DDInteractiveOperand) _widgetController.OperationController.AddOperand(
                 DDOperationController.OperandType.Remainder, false);
             
            _widgetOperand.Product.InputField.OnValueIsModifiedEvent.AddListener(CheckInputsAndCreateNextOperand);
            _widgetOperand.Product.InputField.OnSelectEvent.AddListener(GeneratePartialDividend);
             
            HandleResultInputStateListener(_widgetOperand.Product);
        }

        /// <summary>
        /// The first selection creates the dividend. A later selection, once both are assigned,
        /// swaps this listener for one that empties the dividend whenever the product changes.
        /// </summary>
        private void GeneratePartialDividend(GameObject selectedObject)
        {
            if (_widgetOperand.AreAllOperandsAssigned)
            {
                _widgetOperand.Product.InputField.OnSelectEvent.RemoveListener(GeneratePartialDividend);
                _widgetOperand.Product.InputField.OnValueIsModifiedEvent.AddListener(DividendValueIsModified);

                return;
            }

            _widgetOperand.Dividend = (DDInteractiveOperand) _widgetController.OperationController.AddOperand(
                DDOperationController.OperandType.Remainder, false);
            
            _widgetOperand.Dividend.InputField.OnValueIsModifiedEvent.AddListener(CheckInputsAndCreateNextOperand);
             
            HandleResultInputStateListener(_widgetOperand.Dividend);
        }

        private void DividendValueIsModified(string input)
        {
            _widgetOperand.Dividend.InputField.Text = string.Empty;
            // Raising the event by hand runs the dividend's own listeners with empty text, so its
            // colour resets and rows after it are cleared.
            _widgetOperand.Dividend.InputField.OnValueIsModifiedEvent.Invoke(string.Empty);
        }
    }
}
