/*
 * Asset-menu entry for division with decimals, reporting HasDecimals as true. It has no
 * AddReminder flag, so Operation adds no remainder for it.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESDivisionDecimals")]
    public class ScriptableDivisionDecimals : ScriptableOperation
    {
        public override bool HasDecimals { get; } = true;
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Division;
    }
}
