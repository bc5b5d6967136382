/*
 * Collects the Inspector-assigned objects that the Motor1 content uses, such as number, operation,
 * angle, series, probability, measurement, graphics and orientation generators, the resources
 * manager and the motor controller. It exposes each one through a read-only property. Code in this
 * file assigns none of these fields, so each property returns whatever was wired in the scene, or
 * null if nothing was.
 */
using UnityEngine;
using Contents.Motors.Commons.Series;
using Contents.Motors.Commons.SimpleNumericLine;
using Contents.Motors.Motor1;
using Contents.Motors.Probability;

namespace Contents.Motors.Motor1
{
    public class DependenciesM1 : MonoBehaviour
    {
        [SerializeField] private ImageAttributes _imageGenerator;
        [SerializeField] private NumberGenerator _numberGenerator;
        [SerializeField] private OperationGenerator _operationGenerator;
        [SerializeField] private Commons.AngleGenerator _angleGenerator;
        [SerializeField] private ResourcesManagerM1 _resources;
        [SerializeField] private Motor1Controller _motorController;
        [SerializeField] private Commons.MeasureImageGenerator _measureImageGenerator;
        [SerializeField] private SeriesGenerator _seriesGenerator;
        [SerializeField] private RegletCreator _regletGenerator;
        [SerializeField] private SliceImageComparer _sliceImageComparer;
        [SerializeField] private BallQuantityProbabilityMeasurer _ballQuantityProbabilityMeasurer;
        [SerializeField] private ProbabilityMeasurerRoulette _probabilityMeasurerRoulette;
        [SerializeField] private LongitudeMeasurer _longitudeMeasurer;
        [SerializeField] private Commons.StatisticGenerator _statisticGenerator;
        [SerializeField] private GraphicsGenerator _graphicsGenerator;
        [SerializeField] private SurfaceComparer _surfaceComparer;
        [SerializeField] private FractionSeriesGenerator _fractionSeriesGenerator;
        /// <summary>
        /// A MonoBehaviour reference that is exposed as-is under CoroutineHolder.
        /// </summary>
        [SerializeField] private MonoBehaviour _coroutineHolder;
        [SerializeField] private OrientationMovementContainer _orientationMovementContainer;
        [SerializeField] private SimpleNumericLine _simpleNumericLine;
        /// <summary>
        /// Utils is the only dependency built in code instead of assigned in the Inspector.
        /// </summary>
        public M1Utils Utils { get; private set; } = new M1Utils();
        public ImageAttributes ImageGenerator => _imageGenerator;
        public NumberGenerator NumberGenerator => _numberGenerator;
        public OperationGenerator OperationGenerator => _operationGenerator;
        public Commons.AngleGenerator AngleGenerator => _angleGenerator;
        public ResourcesManagerM1 Resources => _resources;
        public Motor1Controller MotorController => _motorController;
        public Commons.MeasureImageGenerator MeasureImageGenerator => _measureImageGenerator;
        public SeriesGenerator SeriesGenerator => _seriesGenerator;
        public RegletCreator RegletGenerator => _regletGenerator;
        public SliceImageComparer SliceImageComparer => _sliceImageComparer;
        public BallQuantityProbabilityMeasurer BallQuantityMeasurer => _ballQuantityProbabilityMeasurer;
        public ProbabilityMeasurerRoulette ProbabilityMeasurerRoulette => _probabilityMeasurerRoulette;
        public LongitudeMeasurer LongitudeMeasurer => _longitudeMeasurer;
        public Commons.StatisticGenerator StatisticGenerator => _statisticGenerator;
        /// <summary>
        /// The property name differs from the field name. Both refer to the same GraphicsGenerator.
        /// </summary>
        public GraphicsGenerator GraphicsGeneratorConsultor => _graphicsGenerator;
        public SurfaceComparer SurfaceComparer => _surfaceComparer;
        public FractionSeriesGenerator FractionSeriesGenerator => _fractionSeriesGenerator;
        public MonoBehaviour CoroutineHolder => _coroutineHolder;
        /// <summary>
        /// This property is write-only. Assigning it passes the action straight to the motor
        /// controller, so _motorController must be assigned before anything sets it.
        /// </summary>
        public UnityEngine.Events.UnityAction OnCorrectSubmitCallback { set => _motorController.SetCorrectSubmitButtonCallback(value); }
        public OrientationMovementContainer OrientationMovementContainer => _orientationMovementContainer;
        public SimpleNumericLine SimpleNumericLine => _simpleNumericLine;
    }
}
