/*
 * Gives help and an automatic answer while the pupil works through one step of the written
 * division: selecting grid elements, finding a coefficient, multiplying it by the divisor, or
 * subtracting. Help picks a routine from a table keyed by the current operation sub-state; each
 * routine shows a hint text and flashes or shakes the relevant elements. A multiplication error
 * with a coefficient such as 14 hands over to the strategy help, and a subtraction error may open
 * a vertical subtraction widget. Solve computes the expected value for the sub-state, writes it
 * into the current operand and reuses the controller's green flash before calling back.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using UnityEngine.Events;
using Utils;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70SolvingOperationHelpState : A70HelpStateHandler
    {
        /// <summary>
        /// Keyed by SolvingOperationStates cast to int; a sub-state missing here throws in Help.
        /// </summary>
        private readonly Dictionary<int, UnityAction> _helpActions;

        public A70SolvingOperationHelpState(A70HelpController helpController) : base(helpController)
        {
            _helpActions = new Dictionary<int, UnityAction>()
            {
                {(int)A70Controller.SolvingOperationStates.SelectingGrid, SelectingGridHelp },
                {(int)A70Controller.SolvingOperationStates.ResolvingCoefficient, ResolvingCoefficientHelp },
                {(int)A70Controller.SolvingOperationStates.MultiplyingCoefficient, MultiplyingCoefficientHelp },
                {(int)A70Controller.SolvingOperationStates.ResolvingSubtraction, ResolvingSubtractionHelp }
            };
        }

        public override void Help()
        {
            // The metric is sent before dispatch, for every sub-state.
            HelpController.ActivityController.MetricsHandler.TriggerAction(A70Metric.MetricAction.MistakeInOperation);
            _helpActions[(int)HelpController.ActivityController.OperationState]();
        }

        private void SelectingGridHelp()
        {
            HelpController.ActivityController.TriggerHelpText("S4646");
            HelpController.ActivityController.Grid.SetAvailableElementsToSelected();
            HelpController.ActivityController.Grid.ShakeAllActiveElements();
        }

        private void ResolvingCoefficientHelp()
        {
            HelpController.ActivityController.TriggerHelpText("S4644");
            HelpController.IncorrectAnimationActiveOperand();
        }

        private void MultiplyingCoefficientHelp()
        {
            // Reads the last coefficient entered; int.Parse throws if the field is empty or not a
            // number.
            var coefficient = int.Parse(HelpController.ActivityController.Operation.Coefficients[HelpController.ActivityController.Operation.Coefficients.Count - 1].InputField.Text);
            
            // Check 10-multiplication cases
            if (ShouldStrategyHelpTrigger(coefficient)) {
                // Coefficients such as 14 or 23 go to the strategy help, while 5 or 20 get the
                // text hint.
                HelpController.StrategyHelp(A70StrategyHelp.StrategyHelpType.ExceedsMultiplicationValues);
            } else {
                HelpController.ActivityController.TriggerHelpText(GetMultiplyingCoefficientHelpId(coefficient), new[]
                {
                    TextTranslator.ValueToId(HelpController.ActivityController.Division.Divisor),
                    TextTranslator.ValueToId(coefficient)
                });
                HelpController.IncorrectAnimationActiveOperand();
            }
        }
        
        private bool ShouldStrategyHelpTrigger(int coefficient) {
            // 14 gives true; 20 and 7 give false.
            return coefficient >= 10 && coefficient % 10 != 0;
        }

        private string GetMultiplyingCoefficientHelpId(int coefficient) {
            // Reached only when the strategy check is false, so C316 covers non-zero values under
            // 10 and C105 covers whole tens, including 0.
            return coefficient % 10 != 0 ? "C316" : "C105";
        }

        private void ResolvingSubtractionHelp()
        {
            var remaindersCount = HelpController.ActivityController.Operation.Remainders.Count;
            int[] operands;
            
            // Needs at least two remainder entries. Up to two entries, the subtraction starts from
            // the dividend; later rounds subtract the entry two back from the one three back, so
            // five entries use indexes 2 and 3.
            if (remaindersCount <= 2) {
                operands = new[]
                {
                    HelpController.ActivityController.Operation.Division.Dividend,
                    int.Parse(HelpController.ActivityController.Operation.Remainders[remaindersCount - 2].InputField.Text)
                };      
            } else {
                operands = new[]
                {
                    int.Parse(HelpController.ActivityController.Operation.Remainders[remaindersCount - 3].InputField.Text),
                    int.Parse(HelpController.ActivityController.Operation.Remainders[remaindersCount - 2].InputField.Text)
                }; 
            }
            
            var triggerVerticalOperationsHelp = HelpController.ShouldOperationTriggerVerticalOperationsHelp(operands, VerticalOpsManager.OperationType.Resta);
            // The operand is reselected only when no widget is opened.
            HelpController.IncorrectAnimationActiveOperand(!triggerVerticalOperationsHelp);
            HelpController.ActivityController.TriggerLightAnimation();
            
            // The extra lock is applied whether or not the widget opens.
            HelpController.AdditionalInterfaceLockFor(A70HelpController.MINIMUM_INTERFACE_LOCK_TIME);

            if (triggerVerticalOperationsHelp)
            {
                HelpController.ActivityController.VerticalOperations.InstantiateVerticalOperation(operands, VerticalOpsManager.OperationType.Resta);
            }
        }

        public override void Solve(UnityAction onSolveCallback)
        {
            // SelectingGrid and any other sub-state leave the result at 0.
            var result = 0;
            switch (HelpController.ActivityController.OperationState)
            {
                case A70Controller.SolvingOperationStates.ResolvingCoefficient:
                    result = HelpController.ActivityController.Grid.SelectedElements;
                    break;
                case A70Controller.SolvingOperationStates.MultiplyingCoefficient:
                    // Example: last coefficient 6 with divisor 4 gives 24.
                    result = int.Parse(HelpController.ActivityController.Operation.Coefficients[HelpController.ActivityController.Operation.Coefficients.Count - 1].InputField.Text) *
                             HelpController.ActivityController.Division.Divisor;
                    break;
                case A70Controller.SolvingOperationStates.ResolvingSubtraction:
                    // Example: dividend 50 with 48 elements removed from the grid gives 2.
                    result = HelpController.ActivityController.Division.Dividend - HelpController.ActivityController.Grid.RemovedElements;
                    break;
            }
            
            HelpController.ActivityController.LockUI();
            HelpController.CurrentOperand.InputField.Text = result.NumberToString();
            HelpController.ColorTextWaitForCallback(onSolveCallback);
        }
    }
}
