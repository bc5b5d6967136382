using UnityEngine;

namespace Contents.Motors.Motor6
{
    /// <summary>
    /// Variation 509 of motor 6. Its generator is not among the game's scripts, so the
    /// motor reports it and gets no statement for it.
    /// </summary>
    public class A121VariationBlock : M6VariationBlock
    {
        protected override Motor6Controller.Motor6Variation GenerateVariation(int variation)
        {
            Debug.LogError("Motor 6 has no generator for variation " + variation);
            return null;
        }
    }
}
