/*
 * Base for the per-state help handlers: each one keeps the shared help controller and must
 * implement Help, while Solve by default just invokes the callback at once.
 */
using Contents.AppletControllers.DistributionDivision;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public abstract class A70HelpStateHandler
    {
        protected A70HelpController HelpController { get; }
        protected A70HelpStateHandler(A70HelpController helpController)
        {
            HelpController = helpController;
        }

        public abstract void Help();

        // Should be overriden when needed
        public virtual void Solve(UnityAction onSolveCallback) 
        {
            onSolveCallback?.Invoke();
        }
    }
}
