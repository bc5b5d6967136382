using System.Collections.Generic;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// Parent class for all division widget evaluation methods.
    /// This class contains all the methods necessary in order to evaluate the correctness of the current input state in the widget.
    /// </summary>
    public class DDWidgetEvaluation {
        /// <summary>
        /// Pairs the success and failure handlers for one kind of evaluation; the failure handler
        /// receives which operand row and which part of it was wrong.
        /// </summary>
        public readonly struct EvaluationCallback {
            public EvaluationCallback(UnityAction onCorrectResult, UnityAction<DDWidgetEvaluationHandler.WidgetOperandResult> onIncorrectResult) {
                OnCorrectResult = onCorrectResult;
                OnIncorrectResult = onIncorrectResult;
            }

            public UnityAction OnCorrectResult { get; }
            public UnityAction<DDWidgetEvaluationHandler.WidgetOperandResult> OnIncorrectResult { get; }
        }

        #region Protected Properties

        /// <summary>
        /// Callbacks used when the correction result operand is checked, kept apart from the ones
        /// used for the division operands.
        /// </summary>
        protected EvaluationCallback ResultEvaluation { get; }
        protected EvaluationCallback Evaluation { get; }
        /// <summary>
        /// Set again on every evaluate call, so subclasses always read the division passed in the
        /// latest call.
        /// </summary>
        protected DDOperation Division { get; private set; }
        protected List<DDWidgetOperand> WidgetOperands { get; }
        /// <summary>
        /// Only assigned by EvaluateResultOperand; it stays null until that method has run once.
        /// </summary>
        protected DDWidgetResult ResultOperand { get; private set; }
        protected DDOperand.InputParameters InputParameters { get; }
        
        /// <summary>
        /// Sets the amount of operands necessary for evaluation (determines when the coefficient of the dividend will be checked or not).
        /// </summary>
        protected int OperandsToEvaluate {
            get {
                var widgetOperandCount = WidgetOperands.Count;
                // Reads the last operand, so WidgetOperands must hold at least one entry or this
                // throws. With 4 operands and an empty coefficient input in the last one, the
                // result is 3, so that unfinished row is not evaluated.
                return WidgetOperands[widgetOperandCount - 1].Coefficient.InputField.IsNullOrEmpty
                    ? widgetOperandCount - 1
                    : widgetOperandCount;
            }
        }

        #endregion
        
        /// <summary>
        /// The operand list is stored by reference, so rows added or removed by the caller are seen
        /// on the next evaluation.
        /// </summary>
        protected DDWidgetEvaluation(EvaluationCallback evaluation, EvaluationCallback resultEvaluation, List<DDWidgetOperand> widgetOperands, DDOperand.InputParameters inputParameters) {
            Evaluation = evaluation;
            ResultEvaluation = resultEvaluation;
            WidgetOperands = widgetOperands;
            InputParameters = inputParameters;
        }

        /// <summary>
        /// Evaluates the correctness of all of the input fields of the current division operands.
        /// </summary>
        /// <param name="currentDivision">Current division operation to be evaluated.</param>
        public virtual void EvaluateOperation(DDOperation currentDivision) => Division = currentDivision;

        /// <summary>
        /// Evaluates whether the correction result operand is correct or not.
        /// </summary>
        /// <param name="currentDivision">Current division operation to be evaluated.</param>
        /// <param name="resultOperand">The result operand to be evaluated.</param>
        public virtual void EvaluateResultOperand(DDOperation currentDivision, DDWidgetResult resultOperand) {
            Division = currentDivision;
            ResultOperand = resultOperand;
        }

        /// <summary>
        /// Evaluates whether the last operand is correct or not.
        /// </summary>
        public virtual void EvaluateLastOperand(DDOperation currentDivision) => Division = currentDivision;
    }
}
