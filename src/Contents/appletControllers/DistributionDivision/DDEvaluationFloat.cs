/*
 * Checks a division written as rows of decimal values, where each row holds a coefficient, its
 * product with the divisor, and the dividend left after subtracting that product, and then checks
 * the final result against the row totals. Each public override runs its base step first and then
 * a private pass. That pass reports to the Evaluation callback or the ResultEvaluation callback. A
 * running coefficient total is reset at the start of each row pass and filled as rows pass their
 * checks. The result check reads that total without re-running the rows, so it depends on the most
 * recent row pass. Values come from each field's FloatText through decimal.Parse.
 */
using System;
using System.Collections.Generic;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDEvaluationFloat : DDWidgetEvaluation
    {
        /// <summary>
        /// Mutable struct field, so Reset and Add change this instance in place. It holds the sum
        /// of the coefficients accepted so far in the current pass.
        /// </summary>
        private CoefficientFloatSum _coefficientSum;

        public DDEvaluationFloat(EvaluationCallback evaluation, EvaluationCallback resultEvaluation,
            List<DDWidgetOperand> widgetOperands, DDOperand.InputParameters inputParameters)
            : base(evaluation, resultEvaluation, widgetOperands, inputParameters)
        {
        }

        public override void EvaluateOperation(DDOperation currentDivision)
        {
            base.EvaluateOperation(currentDivision);
            EvaluateOperation(Evaluation);
        }

        public override void EvaluateResultOperand(DDOperation currentDivision, DDWidgetResult resultOperand)
        {
            base.EvaluateResultOperand(currentDivision, resultOperand);
            EvaluateResult();
        }

        /// <summary>
        /// Same row validation as EvaluateOperation, but the outcome goes to ResultEvaluation
        /// instead of Evaluation.
        /// </summary>
        public override void EvaluateLastOperand(DDOperation currentDivision)
        {
            base.EvaluateLastOperand(currentDivision);
            EvaluateOperation(ResultEvaluation);
        }

        /// <summary>
        /// Walks the first OperandsToEvaluate rows in order and stops at the first problem: an
        /// unfilled row reports its first empty field, and a wrong row reports the field that
        /// failed. OnCorrectResult is raised only when every row passes. The fill check runs before
        /// parsing, so decimal.Parse never sees an empty field.
        /// </summary>
        private void EvaluateOperation(EvaluationCallback callback)
        {
            var operandsToEvaluate = OperandsToEvaluate;
            _coefficientSum.Reset();

            for (var index = 0; index < operandsToEvaluate; index++)
            {
                var currentOperand = WidgetOperands[index];

                if (!currentOperand.AreInputFieldsFilled)
                {
                    callback.OnIncorrectResult(new DDWidgetEvaluationHandler.WidgetOperandResult(currentOperand.Index,
                        currentOperand.FirstEmptyInputField()));
                    return;
                }

                // Row 0 is compared with the full dividend, and later rows with the dividend of
                // the row before, which has already passed its own checks in this loop.
                var incorrectOperand = GetIncorrectOperandFromEvaluation(currentOperand,
                    index == 0 ? null : WidgetOperands[index - 1]);

                if (incorrectOperand != DDWidgetOperand.WidgetOperandType.None)
                {
                    callback.OnIncorrectResult(new DDWidgetEvaluationHandler.WidgetOperandResult(currentOperand.Index,
                        incorrectOperand));
                    return;
                }
            }

            callback.OnCorrectResult?.Invoke();
        }

        private DDWidgetOperand.WidgetOperandType GetIncorrectOperandFromEvaluation(DDWidgetOperand operand,
            DDWidgetOperand previousOperand)
        {
            var coefficient = decimal.Parse(operand.Coefficient.InputField.FloatText);
            var product = decimal.Parse(operand.Product.InputField.FloatText);
            var dividend = decimal.Parse(operand.Dividend.InputField.FloatText);

            // Rejects a coefficient that is zero, that exceeds Division.DecimalCoefficient on its
            // own, or that pushes the running total past it. For example, with a limit of 14.5,
            // rows of 10 and then 5 fail on the second row because 15 > 14.5.
            if (coefficient > Division.DecimalCoefficient ||
                coefficient + _coefficientSum.Total > Division.DecimalCoefficient ||
                coefficient == decimal.Zero)
            {
                return DDWidgetOperand.WidgetOperandType.Coefficient;
            }

            // Example: with divisor 7, coefficient 10 requires product 70, and with dividend 100
            // the first row's dividend must then be 30.
            if (product != coefficient * Division.DecimalDivisor) return DDWidgetOperand.WidgetOperandType.Product;

            if (previousOperand == null)
            {
                if (dividend != Division.DecimalDividend - product) return DDWidgetOperand.WidgetOperandType.Dividend;
            }
            else if (dividend != decimal.Parse(previousOperand.Dividend.InputField.FloatText) - product)
            {
                return DDWidgetOperand.WidgetOperandType.Dividend;
            }

            // Added only after all three checks pass, so a rejected row never counts toward the
            // total.
            _coefficientSum.Add(coefficient);
            return DDWidgetOperand.WidgetOperandType.None;
        }
        
        /// <summary>
        /// Accepts the result only if it equals the coefficient total and the second-to-last row's
        /// dividend is a valid remainder: smaller than the divisor, with result × divisor +
        /// remainder equal to the dividend. For example, 14 × 7 + 2 = 100 passes with remainder 2
        /// &lt; 7. Any other case reports index -1 with no field.
        /// </summary>
        private void EvaluateResult()
        {
            var resultOperand = decimal.Parse(ResultOperand.FloatInput);

            if (resultOperand == _coefficientSum.Total)
            {
                var lastRemainder = decimal.Parse(WidgetOperands[^2].Dividend.InputField.FloatText);
                
                if (lastRemainder < Division.DecimalDivisor && 
                    (resultOperand * Division.DecimalDivisor) + lastRemainder == Division.DecimalDividend)
                {
                    ResultEvaluation.OnCorrectResult();
                    return;
                }
            }
                    
            ResultEvaluation.OnIncorrectResult(new DDWidgetEvaluationHandler.WidgetOperandResult(-1,
                DDWidgetOperand.WidgetOperandType.None));
        }

        private struct CoefficientFloatSum
        {
            public decimal Total { get; private set; }
            
            public void Add(decimal sum)
            {
                Total += sum;
            }

            public void Reset()
            {
                Total = decimal.Zero;
            }
        }
    }
}
