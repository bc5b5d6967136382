/*
 * Base class for the per-variation generators. The public GenerateVariation stores the
 * dependencies, calls ResetStatement, then hands off to the subclass's protected overload.
 * MotorController and Resources therefore work only after that first call.
 */
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public abstract class M2VariationBlock
    {
        protected abstract Motor2Controller.Statement GenerateVariation(string variation);

        protected M2Dependencies Dependencies { get; private set; }
        protected Motor2Controller MotorController => Dependencies.MotorController;
        protected M2ResourcesManager Resources => Dependencies.Resources;

        public Motor2Controller.Statement GenerateVariation(string variation, M2Dependencies depencencies)
        {
            // The dependencies are stored before ResetStatement runs, so an override of
            // ResetStatement can already use Resources.
            Dependencies = depencencies;
            ResetStatement();
            return GenerateVariation(variation);
        }

        public virtual void ResetStatement() { }

        /// <summary>
        /// By default this only starts the controller's generic help. It still needs Dependencies,
        /// so it works only after GenerateVariation has run.
        /// </summary>
        public virtual void Help(string variation, bool calledByHelper)
        {
            Dependencies.MotorController.StartHelp(calledByHelper);
        }

        public virtual void PreSubmitButtonClick() { }
    }
}
