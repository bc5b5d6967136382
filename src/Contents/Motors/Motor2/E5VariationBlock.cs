using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Variations 597 and 598 of motor 2. Their generator is not among the game's scripts, so the
    /// motor reports it and gets no statement for them.
    /// </summary>
    public class E5VariationBlock : M2VariationBlock
    {
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Debug.LogError("Motor 2 has no generator for variation " + variation);
            return null;
        }
    }
}
