using System.Collections.Generic;

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// Handles the evaluation method of the distribution division widget.
    /// </summary>
    public class DDWidgetEvaluationHandler {
        /// <summary>
        /// Identifies the failing operand by its row index together with the part of the operand
        /// that was wrong.
        /// </summary>
        public readonly struct WidgetOperandResult {
            public WidgetOperandResult(int index, DDWidgetOperand.WidgetOperandType incorrectOperand) {
                Index = index;
                IncorrectOperand = incorrectOperand;
            }

            public int Index { get; }
            public DDWidgetOperand.WidgetOperandType IncorrectOperand { get; }
        }
        
        private readonly List<DDWidgetOperand> _widgetOperands;
        private DDWidgetEvaluation _evaluationMethod;
        private readonly DDWidgetResult _resultOperand;
        
        public DDWidgetEvaluationHandler(List<DDWidgetOperand> widgetOperands, DDWidgetResult resultOperand) {
            _widgetOperands = widgetOperands;
            _resultOperand = resultOperand;
        }
        
        /// <summary>
        /// Creates the evaluation method of the widget.
        /// </summary>
        /// <param name="activeDecimals">Current configuration for division with decimals</param>
        /// <param name="evaluation">DDWidgetEvaluation.EvaluationCallback with callbacks for DD operand evaluation.</param>
        /// <param name="resultEvaluation">DDWidgetEvaluation.EvaluationCallback with callbacks for DD result operand evaluation.</param>
        /// <param name="inputParameters">DDOperand.InputParameters with respective floating points to use.</param>
        public void CreateEvaluationMethod(bool activeDecimals, DDWidgetEvaluation.EvaluationCallback evaluation, DDWidgetEvaluation.EvaluationCallback resultEvaluation, DDOperand.InputParameters inputParameters) {
            // Decimal mode picks the float evaluator and every other case picks the integer one.
            // This must be called before any Evaluate method, otherwise _evaluationMethod is null.
            _evaluationMethod = activeDecimals ? 
                new DDEvaluationFloat(evaluation, resultEvaluation, _widgetOperands, inputParameters) :
                new DDEvaluationInt(evaluation, resultEvaluation, _widgetOperands, inputParameters);
        }
        
        /// <summary>
        /// Each Evaluate method only forwards to the evaluator chosen by the latest
        /// CreateEvaluationMethod call.
        /// </summary>
        public void EvaluateAllDivisionOperands(DDOperation currentDivision) => _evaluationMethod.EvaluateOperation(currentDivision);

        /// <summary>
        /// Always evaluates the result operand that was given to the constructor.
        /// </summary>
        public void EvaluateResult(DDOperation currentDivision) => _evaluationMethod.EvaluateResultOperand(currentDivision, _resultOperand);

        public void EvaluateLastOperand(DDOperation currentDivision) => _evaluationMethod.EvaluateLastOperand(currentDivision);
    }
}
