/*
 * Subtraction operation asset that also reports HasDecimals as true; it resolves to the same
 * Subtraction generator as the plain subtraction asset.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESSubtractionDecimals")]
    public class ScriptableSubtractionDecimals : ScriptableOperation
    {
        public override bool HasDecimals { get; } = true;
        
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Subtraction;
    }
}
