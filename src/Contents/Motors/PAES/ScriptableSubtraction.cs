/*
 * Operation asset whose type is Subtraction, created from the PAESSubtraction asset menu entry.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESSubtraction")]
    public class ScriptableSubtraction : ScriptableOperation
    {
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Subtraction;
    }
}
