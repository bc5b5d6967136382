/*
 * Base class for the A70 activity states. It holds the controller and a help-call counter, which
 * OnEnter resets and OnHelpCalled increments, and subclasses decide submit behaviour, button
 * activity, input validity and the next submit outcome.
 */
using Contents.AppletControllers.DistributionDivision;

namespace Contents.AppletControllers.DistributionDivision
{
    public abstract class A70StateHandler
    {
        /// <summary>
        /// The outcome of a submit: show help, show the solution, or continue normally.
        /// </summary>
        public enum SubmitNextStateType
        {
            Help,
            Solve,
            Continue
        }

        protected int HelpCalls { get; private set; }

        protected A70Controller Controller { get; }

        protected A70StateHandler(A70Controller controller)
        {
            this.Controller = controller;
        }

        public virtual void OnEnter()
        {
            ResetHelpCalls();
        }

        public abstract void OnExit();

        public abstract void OnSubmitButton();

        public abstract bool IsSubmitButtonActive();

        public abstract bool IsValidInput();

        public abstract SubmitNextStateType SubmitNextState();

        /// <summary>
        /// Increments the counter that subclasses read in SubmitNextState. It is only reset by
        /// OnEnter or ResetHelpCalls.
        /// </summary>
        public void OnHelpCalled()
        {
            HelpCalls++;
        }

        public void ResetHelpCalls()
        {
            HelpCalls = 0;
        }
    }
}
