/*
 * Holds scene references set in the inspector. The controller passes them to the variations
 * manager, which gives them to each variation block. Blocks read the controller, the text template
 * and the display zones through these read-only properties.
 */
using UnityEngine;

namespace Contents.Motors.MRN
{
    public class MRNDependencies : MonoBehaviour
    {
        [SerializeField] private MRNController _motorController = null;
        [SerializeField] private MonoBehaviour _coroutineHolder = null;
        [SerializeField] private GameObject _textTemplate = null;
        [SerializeField] private Transform _displayZone = null;
        [SerializeField] private Transform _displayZone3D = null;
        [SerializeField] private GameObject _a159References = null;

        public MRNController MotorController => _motorController;
        public MonoBehaviour CoroutineHolder => _coroutineHolder;
        public Transform DisplayZone => _displayZone;
        public Transform DisplayZone3D => _displayZone3D;
        public GameObject TextTemplate => _textTemplate;
        public GameObject A159References => _a159References;
    }
}
