/*
 * Asset holding a list of statements. Initialize shuffles them when randomization is enabled, and
 * GetStatements returns the held array.
 */
using UnityEngine;
using Utils;

namespace Contents.AppletControllers.MotorTrace
{
    [CreateAssetMenu(fileName = "New MT Pack" , menuName = "MT Pack")]
    public class MTPack : ScriptableObject
    {
        [SerializeField] private MTStatement[] _statements;
        [SerializeField] private bool _randomizeOrder;

        public void Initialize()
        {
            if (!_randomizeOrder)
                return;
            _statements.ShuffleArray();
        }

        public MTStatement[] GetStatements()
        {
            // Returns the stored array reference, not a copy.
            return _statements;
        }
    }
}
