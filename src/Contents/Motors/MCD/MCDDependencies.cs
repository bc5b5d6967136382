/*
 * Holds components wired in the inspector: the motor controller, the tutorial hand controller and
 * a MonoBehaviour that can host coroutines. MCDController passes this to the variation manager's
 * Init.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDDependencies : MonoBehaviour
    {
        [SerializeField]
        private MCDController _motorController;
        [SerializeField]
        private Core.UI.TutorialHand.TutorialHandController _tutorialHandController;
        public MCDController MotorController => _motorController;

        public Core.UI.TutorialHand.TutorialHandController TutorialHandController => _tutorialHandController;

        [SerializeField]
        private MonoBehaviour _coroutineHolder;
        public MonoBehaviour CoroutineHolder => _coroutineHolder;
    }

}
