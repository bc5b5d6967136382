/*
 * Asset-menu entry for whole-number addition. OperationType has no initializer, so it stays at the
 * enum's default unless set.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESAddition")]
    public class ScriptableAddition : ScriptableOperation
    {
        public override Types.OperationType OperationType { get; set; }
    }
}
