using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Variations 242 and 243 of motor 2. Their generator is not among the game's scripts, so the
    /// motor reports it and gets no statement for them.
    /// </summary>
    public class A92VariationBlock : M2VariationBlock
    {
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Debug.LogError("Motor 2 has no generator for variation " + variation);
            return null;
        }
    }
}
