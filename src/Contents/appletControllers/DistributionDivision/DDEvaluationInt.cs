/*
 * Integer version of the decimal row checker: it validates rows of coefficient, product and
 * remaining dividend against Division, parsing each field's Text with int.Parse. The public
 * overrides call their base method and then either the private row pass or the result check. The
 * row pass reports to Evaluation or ResultEvaluation. A running coefficient total is shared
 * between the two: the row pass resets and rebuilds it, and the result check reads what the latest
 * row pass left.
 */
using System.Collections.Generic;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDEvaluationInt : DDWidgetEvaluation
    {
        /// <summary>
        /// Struct field that is changed in place. The result check compares against it, so it is
        /// only meaningful after a row pass has run.
        /// </summary>
        private CoefficientSum _coefficientSum;

        public DDEvaluationInt(EvaluationCallback evaluation, EvaluationCallback resultEvaluation,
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

        public override void EvaluateLastOperand(DDOperation currentDivision)
        {
            base.EvaluateLastOperand(currentDivision);
            EvaluateOperation(ResultEvaluation);
        }

        /// <summary>
        /// Stops at the first row that is either unfilled or wrong and reports that row's Index
        /// with the field to highlight. Filling is checked before any parsing, so int.Parse never
        /// receives an empty field.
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
                    callback.OnIncorrectResult.Invoke(
                        new DDWidgetEvaluationHandler.WidgetOperandResult(currentOperand.Index,
                            currentOperand.FirstEmptyInputField()));
                    
                    return;
                }

                // The first row has no predecessor and is measured against Division.Dividend. Each
                // later row uses the previous row's already validated dividend.
                var incorrectOperand = GetIncorrectOperandFromEvaluation(currentOperand,
                    index == 0 ? null : WidgetOperands[index - 1]);

                if (incorrectOperand != DDWidgetOperand.WidgetOperandType.None)
                {
                    callback.OnIncorrectResult.Invoke(
                        new DDWidgetEvaluationHandler.WidgetOperandResult(currentOperand.Index,
                            incorrectOperand));
                    
                    return;
                }
            }

            callback.OnCorrectResult?.Invoke();
        }

        private DDWidgetOperand.WidgetOperandType GetIncorrectOperandFromEvaluation(DDWidgetOperand operand,
            DDWidgetOperand previousOperand)
        {
            var coefficient = int.Parse(operand.Coefficient.InputField.Text);
            var product = int.Parse(operand.Product.InputField.Text);
            var dividend = int.Parse(operand.Dividend.InputField.Text);

            // Example: if Division.Coefficient is 14, rows with coefficients 10 and 5 fail on the
            // second row, since 10 + 5 = 15 > 14. A zero coefficient is rejected as well.
            if (coefficient > Division.Coefficient || coefficient + _coefficientSum.Total > Division.Coefficient ||
                coefficient == 0)
            {
                return DDWidgetOperand.WidgetOperandType.Coefficient;
            }

            // With divisor 7 and coefficient 10, the product must be 70. A first row against
            // dividend 100 must then leave 30.
            if (product != coefficient * Division.Divisor) return DDWidgetOperand.WidgetOperandType.Product;

            if (previousOperand == null)
            {
                if (dividend != Division.Dividend - product) return DDWidgetOperand.WidgetOperandType.Dividend;
            }
            else if (dividend != int.Parse(previousOperand.Dividend.InputField.Text) - product)
            {
                return DDWidgetOperand.WidgetOperandType.Dividend;
            }

            // The total grows only for rows that passed every check.
            _coefficientSum.Add(coefficient);
            return DDWidgetOperand.WidgetOperandType.None;
        }
        
        /// <summary>
        /// Example: dividend 100 and divisor 7 accept a result of 14 when the coefficients sum to
        /// 14 and the second-to-last row's dividend is 2, because 2 &lt; 7 and 14 × 7 + 2 = 100.
        /// Any mismatch reports index -1 with no field.
        /// </summary>
        private void EvaluateResult()
        {
            var resultOperand = int.Parse(ResultOperand.Input);

            if (resultOperand == _coefficientSum.Total)
            {
                var lastRemainder = int.Parse(WidgetOperands[^2].Dividend.InputField.Text);
                
                if (lastRemainder < Division.Divisor && 
                    (resultOperand * Division.Divisor) + lastRemainder == Division.Dividend)
                {
                    ResultEvaluation.OnCorrectResult();
                    return;
                }
            }
                    
            ResultEvaluation.OnIncorrectResult(new DDWidgetEvaluationHandler.WidgetOperandResult(-1,
                DDWidgetOperand.WidgetOperandType.None));
        }

        private struct CoefficientSum
        {
            public int Total { get; private set; }
            
            public void Add(int sum)
            {
                Total += sum;
            }

            public void Reset()
            {
                Total = 0;
            }
        }
    }
}
