/*
 * Base for variation builders: the public entry point stores the shared dependencies and clears
 * state, then hands the id to the subclass's protected overload.
 */
using UnityEngine;
using static Contents.Motors.Motor4.Motor4Controller;

namespace Contents.Motors.Motor4 {
    public abstract class M4VariationBlock {
        protected M4Dependencies Dependencies { get; private set; }
        public Statement GenerateVariation(string variation, M4Dependencies depencencies) {
            Dependencies = depencencies;
            ResetStatement();
            
            return GenerateVariation(variation);
        }
        protected abstract Statement GenerateVariation(string variation);

        public virtual void ResetStatement() {}

        /// <summary>
        /// Reads Dependencies, which only GenerateVariation sets, so a block must generate before
        /// it can help.
        /// </summary>
        public virtual void Help(string variation, bool calledByHelper) {
            Dependencies.MotorController.StartHelp(calledByHelper);
        }
    }
}
