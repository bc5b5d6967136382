/*
 * Holds the scene references a Motor5 variation needs and exposes each through a read-only
 * property: image attributes, number and operation generators, the resources manager, the
 * controller, a measure image generator and a weight prefab. Each property returns the reference
 * assigned in the Inspector. Only Utils is created in code.
 */
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor5
{
    public class M5Dependencies : MonoBehaviour
    {
        [SerializeField]
        private ImageAttributes _imageGenerator;

        [SerializeField]
        private NumberGenerator _numberGenerator;

        [SerializeField]
        private OperationGenerator _operationGenerator;

        [SerializeField]
        private M5ResourcesManager _resources;

        [SerializeField]
        private Motor5Controller _motorController;

        [SerializeField]
        private MeasureImageGenerator _measureImageGenerator;

        [SerializeField]
        private GameObject _weightPrefab;

        public ImageAttributes ImageGenerator
        {
            get { return _imageGenerator; }
        }

        public NumberGenerator NumberGenerator
        {
            get { return _numberGenerator; }
        }

        public OperationGenerator OperationGenerator
        {
            get { return _operationGenerator; }
        }

        public M5ResourcesManager Resources
        {
            get { return _resources; }
        }

        public Motor5Controller MotorController
        {
            get { return _motorController; }
        }

        public MeasureImageGenerator MeasureImgGenerator
        {
            get { return _measureImageGenerator; }
        }

        public GameObject WeightPrefab
        {
            get { return _weightPrefab; }
        }

        /// <summary>
        /// One M5Utils instance is created with the component. The private setter stops other
        /// classes from replacing it.
        /// </summary>
        public M5Utils Utils { get; private set; } = new M5Utils();
    }
}
