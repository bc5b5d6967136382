/*
 * Asset-menu entry for addition with decimals, reporting HasDecimals as true. Like the
 * whole-number version, it gives OperationType no initial value.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESAdditionDecimals")]
    public class ScriptableAdditionDecimals : ScriptableOperation
    {
        public override bool HasDecimals { get; } = true;
        public override Types.OperationType OperationType { get; set; }
    }
}
