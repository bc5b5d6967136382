namespace Contents.Motors.Motor5
{
    /// <summary>
    /// Base class for one generator per variation id. Subclasses build a Statement and may override
    /// Help and ResetVariation.
    /// </summary>
    public abstract class M5VariationBlock
    {
        protected M5Dependencies Dependencies { get; private set; }

        /// <summary>
        /// Dependencies must be set before ResetVariation and the abstract generator run, because
        /// both may use them.
        /// </summary>
        public Motor5Controller.Statement GenerateVariation(string variation, M5Dependencies depencencies)
        {
            Dependencies = depencencies;
            // Clears per-statement state before generating, so leftovers from the previous
            // statement cannot affect uniqueness checks.
            ResetVariation();
            return GenerateVariation(variation);
        }

        /// <summary>
        /// Base Generation
        /// </summary>
        /// <param name="variation"></param>

        protected abstract Motor5Controller.Statement GenerateVariation(string variation);

        /// <summary>
        /// If the Variation has to reset something once a statement is generated (list or a counter for example)
        /// this method will be called
        /// </summary>
        public virtual void ResetVariation()
        {
        }

        /// <param name="calledByHelper">
        /// TRUE:   An Autohelp has been activated  (Must not be triggered)
        /// FALSE:  The manual HelpButton has been pressed   (May be triggered)
        /// </param>
        public virtual void Help(string variation, bool calledByHelper)
        {
            // Both help paths go through the motor controller. Overrides call this first and then
            // add their own visuals.
            Dependencies.MotorController.StartHelp(calledByHelper);
        }
    }
}
