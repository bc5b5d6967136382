/*
 * Asset-menu entry for whole-number multiplication. Operation reads its AddReminder flag to decide
 * whether a random remainder is added to the product and stored as R.
 */
using MyBox;
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "NewPAESOperation", menuName = "PAES/Operation/PAESMultiplication")]
    public class ScriptableMultiplication : ScriptableOperation
    {
        [SerializeField, Separator("Multiplication")] private bool _addReminder;
        
        public bool AddReminder => _addReminder;
        public override Types.OperationType OperationType { get; set; } = Types.OperationType.Multiplication;
    }
}
