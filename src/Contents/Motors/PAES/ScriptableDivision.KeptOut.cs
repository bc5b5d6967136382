/*
 * Operation asset whose type is Division, created from the PAESDivision asset menu entry.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESDivision")]
    public class ScriptableDivision : ScriptableOperation
    {
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Division;
    }
}
