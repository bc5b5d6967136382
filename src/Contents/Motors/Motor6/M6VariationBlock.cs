/*
 * Base class for the per-variation generators. The public GenerateVariation stores the
 * dependencies, calls ResetVariation, and then lets the subclass's protected overload build the
 * result. Help uses the stored dependencies, so it needs an earlier GenerateVariation call.
 */
namespace Contents.Motors.Motor6
{
    public abstract class M6VariationBlock
    {
        protected abstract Motor6Controller.Motor6Variation GenerateVariation(int variation);

        protected M6Dependencies Dependencies { get; private set; }


        public Motor6Controller.Motor6Variation GenerateVariation(int variation, M6Dependencies depencencies)
        {
            Dependencies = depencencies;
            ResetVariation();
            return GenerateVariation(variation);
        }
        public virtual void ResetVariation() { }

        public virtual void Help(int variation, bool calledByHelper) => Dependencies.MotorController.StartHelp(calledByHelper);
    }
}
