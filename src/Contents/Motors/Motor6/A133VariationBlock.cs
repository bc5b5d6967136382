using UnityEngine;

namespace Contents.Motors.Motor6
{
    /// <summary>
    /// Variations 557 and 558 of motor 6. Their generator is not among the game's scripts, so the
    /// motor reports it and gets no statement for them.
    /// </summary>
    public class A133VariationBlock : M6VariationBlock
    {
        protected override Motor6Controller.Motor6Variation GenerateVariation(int variation)
        {
            Debug.LogError("Motor 6 has no generator for variation " + variation);
            return null;
        }
    }
}
