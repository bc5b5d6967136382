/*
 * Asset-menu entry for whole-number division. Operation reads its AddReminder flag to decide
 * whether a random amount is subtracted from A before dividing.
 */
using MyBox;
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESDivision")]
    public class ScriptableDivision : ScriptableOperation
    {
        [SerializeField, Separator("Division")] private bool _addReminder;
        
        public bool AddReminder => _addReminder;
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Division;
    }
}
