/*
 * Gives Motor4 code one place to reach its generators, resource manager, controller and reglet
 * creator, all assigned in the inspector and exposed read-only.
 */
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class M4Dependencies : MonoBehaviour
    {
        [SerializeField] private ImageAttributes _imageGenerator;
        [SerializeField] private NumberGenerator _numberGenerator;
        [SerializeField] private OperationGenerator _operationGenerator;
        [SerializeField] private M4ResourcesManager _resources;
        [SerializeField] private Motor4Controller _motorController;
        [SerializeField] private RegletCreator _regletGenerator;

        public ImageAttributes ImageGenerator => _imageGenerator;
        public NumberGenerator NumberGenerator => _numberGenerator;
        public OperationGenerator OperationGenerator => _operationGenerator;
        public M4ResourcesManager Resources => _resources;
        public Motor4Controller MotorController => _motorController;
        public RegletCreator RegletGenerator => _regletGenerator;
        /// <summary>
        /// Created along with the component rather than assigned in the inspector; the private
        /// setter stops other classes from replacing it.
        /// </summary>
        public M4Utils Utils { get; private set; } = new M4Utils();
    }
}
