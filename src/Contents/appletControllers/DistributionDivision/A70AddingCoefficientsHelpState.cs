/*
 * Gives help and an automatic answer while the pupil adds up the partial coefficients of the
 * division. Help reads every coefficient entry except the last and caches the values. It then asks
 * the help controller whether the sum is hard enough to open a vertical addition widget. Solve
 * later sums that cached list into the current operand and shows it in green before calling back,
 * so it relies on Help having run first.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using Utils;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70AddingCoefficientsHelpState : A70HelpStateHandler
    {
        /// <summary>
        /// Filled by Help and summed by Solve; it starts empty, so a Solve before any Help writes
        /// 0.
        /// </summary>
        private List<int> _coefficientValues = new List<int>();
        
        public A70AddingCoefficientsHelpState(A70HelpController helpController) : base(helpController) { }

        public override void Solve(UnityAction onSolveCallback)
        {
            HelpController.ActivityController.MetricsHandler.TriggerAction(A70Metric.MetricAction.FailedAddingCoefficients);
            HelpController.ActivityController.LockUI();
            // Example: cached values 20, 5 and 2 give 27, which is written as text into the
            // current operand.
            var totalResult = 0;
            foreach (var coefficient in _coefficientValues) {
                totalResult += coefficient;
            }
            HelpController.CurrentOperand.InputField.Text = UtilFunctions.NumberToString(totalResult);
            // Shows the answer in green, waits, unlocks the UI and then invokes the callback.
            HelpController.ColorTextWaitForCallback(onSolveCallback);
        }

        public override void Help()
        {
            HelpController.ActivityController.MetricsHandler.TriggerAction(A70Metric.MetricAction.ErrorAddingCoefficients);

            var coefficients = HelpController.ActivityController.Operation.Coefficients;
            _coefficientValues = new List<int>();
            
            // The last coefficient entry is left out; int.Parse throws if any included field is
            // empty or not a number.
            for (int i = 0; i < coefficients.Count - 1; i++) // NOTE: Skips Instantiated operand
            {
                _coefficientValues.Add(int.Parse(coefficients[i].InputField.Text));
            }

            // True only when some value is over 10 and a digit column sums to more than 10.
            var triggerVerticalOperationsHelp = HelpController.ShouldOperationTriggerVerticalOperationsHelp(_coefficientValues.ToArray(), VerticalOpsManager.OperationType.Suma);

            // The operand is reselected after the red flash only when no widget is opened.
            HelpController.IncorrectAnimationActiveOperand(!triggerVerticalOperationsHelp);
            HelpController.ActivityController.TriggerLightAnimation();

            if (!triggerVerticalOperationsHelp)
            {
                // Keeps the interface locked so the pupil sees the feedback; the widget branch
                // returns without this extra lock.
                HelpController.AdditionalInterfaceLockFor(A70HelpController.MINIMUM_INTERFACE_LOCK_TIME);
                return;
            }

            HelpController.ActivityController.VerticalOperations.InstantiateVerticalOperation(_coefficientValues.ToArray(), VerticalOpsManager.OperationType.Suma);
        }
    }
}
