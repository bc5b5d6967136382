/*
 * Drives the step where the quotients written during the division are added up. On entry it marks
 * the last remainder. With at most one coefficient it jumps straight to the division questions.
 * Otherwise it sums the coefficients, turns the last one into a sum operator and appends an
 * editable result operand. The submit flow then compares the typed total against that stored sum.
 */
namespace Contents.AppletControllers.DistributionDivision
{
    public class A70AddingCoefficientsState : A70StateHandler
    {
        /// <summary>
        /// Sum of the coefficient texts, computed in OnEnter and read by ShouldHelpBeCalled. It
        /// only holds a meaningful value after OnEnter has taken the summing branch.
        /// </summary>
        private int _coefficientsSum;
        
        public A70AddingCoefficientsState(A70Controller controller) : base(controller) { }
        
        public override void OnEnter()
        {
            base.OnEnter();
            
            Controller.Operation.LastRemainder.ChangeState(DDInteractiveOperand.OperandStateType.Remainder,false, DDInteractiveOperand.OperatorType.None);
            Controller.Operation.SetRemainderLine(true);

            // With zero or one coefficient there is nothing to add, so the state is left before
            // any operand is created.
            if (Controller.Operation.Coefficients.Count <= 1)
            {
                Controller.ChangeState(A70Controller.ActivityStates.DivisionQuestions);
                return;
            }
            
            _coefficientsSum = 0;
            foreach (var coefficient in Controller.Operation.Coefficients)
            {
                coefficient.ChangeState(DDInteractiveOperand.OperandStateType.Result,false, DDInteractiveOperand.OperatorType.None);
                // Example: coefficients 10, 5 and 2 give 17. int.Parse throws if a coefficient
                // field holds text that is not a number.
                _coefficientsSum += int.Parse(coefficient.InputField.Text);
            }
            
            Controller.Operation.LastCoefficient.ChangeState(DDInteractiveOperand.OperandStateType.Operator,false, DDInteractiveOperand.OperatorType.Sum);
            Controller.Operation.AddOperand(DDOperationController.OperandType.Result, true);
            // The appended result operand is the only one made editable, and the submit checks
            // below read it through LastInteractiveOperand.
            Controller.Operation.LastInteractiveOperand.ChangeState(DDInteractiveOperand.OperandStateType.Result,true, DDInteractiveOperand.OperatorType.None);
        }
        
        public override void OnExit()
        { }

        public override void OnSubmitButton()
        {
            Controller.Operation.LastInteractiveOperand.IsActiveInputField = false;
            Controller.ChangeState(A70Controller.ActivityStates.DivisionQuestions);
        }

        public override bool IsSubmitButtonActive()
        {
            return !Controller.Operation.LastInteractiveOperand.InputField.IsNullOrEmpty;
        }

        private bool ShouldHelpBeCalled()
        {
            return int.Parse(Controller.Operation.LastInteractiveOperand.InputField.Text) != _coefficientsSum;
        }
        
        public override bool IsValidInput()
        {
            return !Controller.Operation.LastInteractiveOperand.InputField.IsNullOrEmpty;
        }

        public override SubmitNextStateType SubmitNextState()
        {
            if (ShouldHelpBeCalled())
            {
                // A wrong total gives Help while HelpCalls is zero and Solve once it is non-zero.
                return HelpCalls != 0 ? SubmitNextStateType.Solve : SubmitNextStateType.Help;
            }
            return SubmitNextStateType.Continue;
        }
    }
}
