/*
 * Asks, with a yes/no panel drawn above the operation, whether the distribution is finished. The
 * answer is checked against the last remainder. A remainder at least as large as the divisor sends
 * the user back to solving; otherwise the state moves on to adding coefficients. The help or
 * statement text shown depends on both the answer and the remainder.
 */
namespace Contents.AppletControllers.DistributionDivision
{
    public class A70DistributionFinishedState : A70StateHandler
    {
        public A70DistributionFinishedState(A70Controller controller) : base(controller)
        {
            // The panel callbacks are wired once, when the state object is built, not on each
            // entry.
            Controller.DistributionFinishedPanel.Initialize(DistributionFinishedPanelYesResponse,
                DistributionFinishedPanelNoResponse);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Controller.LockUI();
            Controller.Keyboard.CloseAnimatedNumericKeyboard();
            Controller.DistributionFinishedPanel.Open();
            // The operation canvas is lifted to the panel's sorting layer and order so it stays
            // visible together with the panel; OnExit restores it.
            Controller.Operation.ChangeCanvasParameters(Controller.DistributionFinishedPanel.CanvasLayerOrder, Controller.DistributionFinishedPanel.CanvasLayerId, true);
        }
        
        public override void OnExit()
        {
            Controller.DistributionFinishedPanel.Close();
            Controller.Operation.CanvasOriginalState();
            Controller.UnLockUI();
        }

        public override void OnSubmitButton()
        { }

        public override bool IsSubmitButtonActive()
        {
            return false;
        }

        public override bool IsValidInput()
        {
            return false;
        }

        public override SubmitNextStateType SubmitNextState()
        {
            return SubmitNextStateType.Continue;
        }

        private void DistributionFinishedPanelYesResponse()
        {
            HandleFinishedOperationSolving(true);
        }
        
        private void DistributionFinishedPanelNoResponse()
        {
            HandleFinishedOperationSolving(false);
        }

        private void HandleFinishedOperationSolving(bool finishedDistributionResponse)
        {
            var lastRemainder = int.Parse(Controller.Operation.LastRemainder.InputField.Text);
            // Example with divisor 6: a remainder of 8 can still be shared, so the user returns to
            // SolvingOperation, while a remainder of 4 moves on.
            if (lastRemainder >= Controller.Operation.Division.Divisor)
            {
                if (!finishedDistributionResponse)
                {
                    Controller.SetStatementText(textId: "S4639");
                }
                else
                {
                    // Answering yes while more could still be distributed shows a help text built
                    // from the remainder and the divisor.
                    Controller.TriggerHelpText(
                        "C317",
                        new[]
                        {
                            Core.TranslationModule.Components.TextTranslator.ValueToId(lastRemainder), 
                            Core.TranslationModule.Components.TextTranslator.ValueToId(Controller.Division.Divisor)
                        },
                        null);
                }
                
                Controller.ChangeState(A70Controller.ActivityStates.SolvingOperation);
                return;
            }
            
            if (!finishedDistributionResponse)
            {
                // Answering no when the distribution is in fact finished shows a help text with
                // the divisor, and the quotient statement is passed as its callback.
                Controller.TriggerHelpText(
                    "C318",
                    new[]
                    {
                        Core.TranslationModule.Components.TextTranslator.ValueToId(
                            Controller.Division.Divisor)
                    },
                    HandleAndTriggerQuotientsText);
            }
            else
            {
                HandleAndTriggerQuotientsText();
            }
                
            Controller.ChangeState(A70Controller.ActivityStates.AddingCoefficients);
        }
        
        private void HandleAndTriggerQuotientsText()
        {
            // The quotient statement only applies when there are several coefficients to add. This
            // matches AddingCoefficients, which skips straight to the questions for one
            // coefficient or none.
            if (Controller.Operation.Coefficients.Count > 1)
            {
                Controller.SetStatementText(textId: "S4650");
            }
        }
    }
}
