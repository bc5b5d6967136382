/*
 * Collects, on one scene component, references to the Motor 2 generators, controller, resources
 * and helper components. These are assigned in the inspector and exposed as read-only properties,
 * so other Motor 2 code can reach all of them through a single object. The only member created in
 * code is an M2Utils instance, which is made when the component is constructed and can be replaced
 * only from inside this class.
 */
using Contents.Motors.Commons;
using UnityEngine;
namespace Contents.Motors.Motor2
{
    public class M2Dependencies : MonoBehaviour
    {
        [SerializeField] private ImageAttributes _imageGenerator;
        [SerializeField] private NumberGenerator _numberGenerator;
        [SerializeField] private OperationGenerator _operationGenerator;
        [SerializeField] private M2ResourcesManager _resources;
        [SerializeField] private Motor2Controller _motorController;
        [SerializeField] private MeasureImageGenerator _measureImageGenerator;
        [SerializeField] private GeometryImageGenerator _geometryImageGenerator;
        [SerializeField] private TableGenerator _tableGenerator;
        [SerializeField] private RectangularModelGenerator _rectangularModelGenerator;
        [SerializeField] private StatisticGenerator _statisticGenerator;
        /// <summary>
        /// Exposed only as a plain MonoBehaviour, so callers get no more than the base component
        /// API from it.
        /// </summary>
        [SerializeField] private MonoBehaviour _coroutineHolder;
        [SerializeField] private RouletteCreator _rouletteCreator;
        [SerializeField] private InteractiveFractionText _interactiveFractionText;
        public ImageAttributes ImageGenerator => _imageGenerator;
        public NumberGenerator NumberGenerator => _numberGenerator;
        public OperationGenerator OperationGenerator => _operationGenerator;
        public M2ResourcesManager Resources => _resources;
        public Motor2Controller MotorController => _motorController;
        public M2Utils Utils { get; private set; } = new M2Utils();
        public TableGenerator TableGenerator => _tableGenerator;
        public MeasureImageGenerator MeasureImageGenerator => _measureImageGenerator;
        public GeometryImageGenerator GeometryImageGenerator => _geometryImageGenerator;
        public RectangularModelGenerator RectangularModelGenerator => _rectangularModelGenerator;
        public StatisticGenerator StatisticGenerator => _statisticGenerator;
        public MonoBehaviour CoroutineHolder => _coroutineHolder;
        public RouletteCreator RouletteCreator => _rouletteCreator;
        public InteractiveFractionText InteractiveFractionText => _interactiveFractionText;
    }
}
