/*
 * Operation asset whose type is Addition, created from the PAESAddition asset menu entry.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESAddition")]
    public class ScriptableAddition : ScriptableOperation
    {
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Addition;
    }
}
