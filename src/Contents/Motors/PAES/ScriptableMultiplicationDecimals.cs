/*
 * Asset-menu entry for multiplication with decimals, reporting HasDecimals as true and typed as
 * Multiplication. Lacking AddReminder, it never gets a remainder.
 */
using MyBox;
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESMultiplicationDecimals")]
    public class ScriptableMultiplicationDecimals : ScriptableOperation
    {
        public override bool HasDecimals { get; } = true;
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Multiplication;
    }
}
