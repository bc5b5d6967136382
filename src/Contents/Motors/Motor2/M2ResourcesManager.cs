/*
 * Holds the scene objects that Motor2 variation code works with, so those objects are reached
 * through one component. Each serialized field is assigned in the Unity inspector and exposed
 * through a matching getter. Variation blocks get this component as the Resources of their
 * M2Dependencies, so they reach any of these references through one object. Apart from two
 * members, the state here is fixed in the scene: IsTextBox is ordinary run-time state, and
 * ImagesContainerImage can be replaced at run time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    public class M2ResourcesManager : MonoBehaviour
    {
        #region SerializeField Variables

        /// <summary>
        /// Every serialized field starts as null and stays null unless it is assigned in the
        /// inspector. Its getter then returns null with no check, so a missing link only shows when
        /// a caller dereferences it.
        /// </summary>
        [SerializeField] private RectTransform _truckTransform = null;

        /// <summary>
        /// Several tables exist side by side. M2Utils.SetTable takes an array of this type, shows
        /// the entry at one index and hides all the others.
        /// </summary>
        [SerializeField] private Commons.TableController[] _tables = null;

        [SerializeField] private Balance _balance = null;

        [SerializeField] private Commons.MeasureImageGenerator _measureImageGenerator = null;

        [SerializeField] private GameObject _whiteBackground = null;

        [SerializeField] private Image _centerImg = null;

        [SerializeField] private Image _additionalImage = null;

        [SerializeField] private RectTransform _measurer2D = null;

        [SerializeField] private TextMeshProUGUI _variationText = null;

        [SerializeField] private TextMeshProUGUI _variationTextHelp = null;

        [SerializeField] private Image _statementImage = null;

        [SerializeField] private GameObject _imagesContainer = null;

        /// <summary>
        /// This is the only serialized reference that has a public setter, through
        /// ImagesContainerImage. Code can therefore point it at another Image at run time, and
        /// later reads get the replacement.
        /// </summary>
        [SerializeField] private Image _imagesContainerImage = null;

        [SerializeField] private GridLayoutGroup _gridLayout = null;

        [SerializeField] private GameObject _slicedCircleRepresentation = null;

        [SerializeField] private GameObject _slicedBarRepresentation = null;

        [SerializeField] private GameObject _slicedImageRepresentation = null;

        [SerializeField] private GameObject _interactiveFractionParent = null;

        [SerializeField] private GameObject _multipleInputFields = null;

        [SerializeField] private GameObject _customInputFieldParent = null;

        [SerializeField] private Commons.MeasurerObjects _measurer = null;

        /// <summary>
        /// The grid component and its GameObject are kept as two separate references. One is used
        /// to call the grid's logic, the other to activate or deactivate the whole grid.
        /// </summary>
        [SerializeField] private Commons.CoordinatesGrid _coordinatesGridScript = null;

        [SerializeField] private GameObject _coordinatesGridGameObject = null;

        /// <summary>
        /// This is a single GridDot held apart from the grid's own dots and exposed as PreviewDot.
        /// </summary>
        [SerializeField] private Commons.GridDot _previewDot = null;

        [SerializeField] private DotCircularArea _dotCircularAreaScript = null;

        [SerializeField] private RectTransform _dotAreasParent = null;

        [SerializeField] private GameObject _intersectionDot = null;

        [SerializeField] private RectTransform _intersectionDotsParent = null;

        [SerializeField] private GeometricHelpController _geometricHelpScript = null;

        [SerializeField] private Transform _widgetZoneParent = null;

        [SerializeField] private GameObject _manipulativeZoneBaffleGameObject = null;

        [SerializeField] private RectTransform _tutorialHandTransform = null;


        /// <summary>
        /// These four arrays match variation ids 417, 420, 424 and 428. M2VariationsManager maps
        /// exactly those ids to B7VariationBlock, whose nested B7StatementContent type they hold.
        /// </summary>
        [SerializeField] private B7VariationBlock.B7StatementContent[] _variation417Statements = null;

        [SerializeField] private B7VariationBlock.B7StatementContent[] _variation420Statements = null;

        [SerializeField] private B7VariationBlock.B7StatementContent[] _variation424Statements = null;

        [SerializeField] private B7VariationBlock.B7StatementContent[] _variation428Statements = null;

        #endregion SerializeField Variables

        #region Public Variables

        public RectTransform TruckTransform { get { return _truckTransform; } }

        public Commons.TableController[] Tables { get { return _tables; } }

        public Balance Balance { get { return _balance; } }

        public Commons.MeasureImageGenerator MeasureImageGenerator { get { return _measureImageGenerator; } }

        public GameObject WhiteBackground { get { return _whiteBackground; } }

        public Image CenterImg { get { return _centerImg; } }

        public Image AdditionalImage { get { return _additionalImage; } }

        /// <summary>
        /// This value is not serialized and has no backing field. It starts as false and changes
        /// only when code assigns it.
        /// </summary>
        public bool IsTextBox { get; set; }

        public RectTransform Measurer2D { get { return _measurer2D; } }

        public TextMeshProUGUI VariationText { get { return _variationText; } }

        public TextMeshProUGUI VariationTextHelp { get { return _variationTextHelp; } }

        public Image StatementImage { get { return _statementImage; } }

        public Commons.MeasurerObjects Measurer { get { return _measurer; } }

        public GameObject ImagesContainer { get { return _imagesContainer; } }

        /// <summary>
        /// The setter replaces the serialized reference itself, so the change lasts for the life of
        /// this component.
        /// </summary>
        public Image ImagesContainerImage { get { return _imagesContainerImage; } set { _imagesContainerImage = value; } }

        public GameObject InteractiveFractionParent { get { return _interactiveFractionParent; } }

        public GameObject MultipleInputFieldsParent { get { return _multipleInputFields; } }

        public GameObject CustomInputFieldParent { get { return _customInputFieldParent; } }

        public GridLayoutGroup GridLayout { get { return _gridLayout; } }

        public GameObject SlicedCircleRepresentation { get { return _slicedCircleRepresentation; } }

        public GameObject SlicedBarRepresentation { get { return _slicedBarRepresentation; } }

        public GameObject SlicedImageRepresentation { get { return _slicedImageRepresentation; } }

        public Commons.CoordinatesGrid CoordinatesGridScript { get { return _coordinatesGridScript; } }

        public GameObject CoordinatesGridGameObject { get { return _coordinatesGridGameObject; } }

        public DotCircularArea DotCircularAreaScript { get { return _dotCircularAreaScript; } }

        public RectTransform DotAreasParent { get { return _dotAreasParent; } }

        public GameObject IntersectionDot { get { return _intersectionDot; } }

        public RectTransform IntersectionDotsParent { get { return _intersectionDotsParent; } }

        public RectTransform TutorialHandTransform { get { return _tutorialHandTransform; } }

        public Commons.GridDot PreviewDot { get { return _previewDot; } }

        public GeometricHelpController GeometricHelpScript { get { return _geometricHelpScript; } }

        /// <summary>
        /// This is white with zero alpha. Assigning it to an image's color makes the image
        /// invisible without deactivating its GameObject, so the object keeps its place in layout.
        /// The value is created once for each instance and cannot be reassigned.
        /// </summary>
        public Color TransparentColor { get; } = new Color(1f, 1f, 1f, 0f);

        public Transform WidgetZoneParent { get { return _widgetZoneParent; } }

        public GameObject ManipulativeZoneBaffleGameObject { get { return _manipulativeZoneBaffleGameObject; } }

        /// <summary>
        /// The getters return the serialized arrays themselves, so changes made to their elements
        /// are seen by every caller.
        /// </summary>
        public B7VariationBlock.B7StatementContent[] Variation417Statements { get { return _variation417Statements; } }

        public B7VariationBlock.B7StatementContent[] Variation420Statements { get { return _variation420Statements; } }

        public B7VariationBlock.B7StatementContent[] Variation424Statements { get { return _variation424Statements; } }

        public B7VariationBlock.B7StatementContent[] Variation428Statements { get { return _variation428Statements; } }

        #endregion Public Variables
    }
}
