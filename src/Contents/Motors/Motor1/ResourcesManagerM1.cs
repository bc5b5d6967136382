/*
 * Serves as a scene registry of Inspector-assigned references, such as a grid container, images,
 * prefabs, sprites and data lists, that other code reads through getter-only properties. Nothing
 * here creates, checks or changes these references, so one left unassigned in the Inspector shows
 * up as null only where a caller uses it. Arrays and lists are handed out as the same instances,
 * so callers can change their contents even though they cannot replace them. The nested
 * serializable structs group related references so they are edited as one block in the Inspector.
 * Their getters return copies of the struct, but the references inside still point to the same
 * objects.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class ResourcesManagerM1 : MonoBehaviour
    {
        /// <summary>
        /// The grid Transform and the GridLayoutGroup are assigned separately, and nothing here
        /// ties them to the same object, so only the Inspector assignment keeps them consistent.
        /// </summary>
        [SerializeField] private Transform _gridLayout;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        [SerializeField] private Image _centerImage;
        [SerializeField] private Image _imageVariationContainer;
        /// <summary>
        /// Typed as Image rather than GameObject, so Instantiate on it returns the Image component
        /// of the new copy directly.
        /// </summary>
        [SerializeField] private Image _imageContainerPrefab;
        [SerializeField] private TextMeshProUGUI _additionalStatementText;

        //C10
        [SerializeField] private GameObject _ballPrefab;

        //C11
        [SerializeField] private GameObject _prefabContainer;

        //C12
        [SerializeField] private GameObject _fruitsPrefab;

        // C13
        [SerializeField] private GameObject _umbrella;

        // C15
        [SerializeField] private GameObject _worm;

        // C19
        [SerializeField] private GameObject _clock;

        // C22
        [SerializeField] private GameObject _notePrefab;
        [SerializeField] private Sprite _xImage;

        //C25
        [SerializeField] private Sprite _measureSprite;

        //C26
        [SerializeField] private GameObject _textAndImagePrefab;

        //C29
        [SerializeField] private Sprite _matchSprite;

        //C31
        [SerializeField] private Motor1ButtonComponents[] _motor1ButtonComponents;

        //C32
        [SerializeField] private NumericLineHelp3Numbers _numericLineHelp3Numbers;

        //C36
        [SerializeField] private List<EstimationMeasure> _estimatedItemsList;

        //C36-C37
        [SerializeField] private EstimationImageType _measureEstimation;

        //B11
        [SerializeField] private Sprite[] _colorShapeSeries01;
        [SerializeField] private Sprite[] _colorShapeSeriesB11;
        /// <summary>
        /// Two statement tables of the same element type sit side by side; which one a caller gets
        /// depends only on the property it reads.
        /// </summary>
        [SerializeField] private B11VariationBlock.B11StatementContent[] _variation600Statements;
        [SerializeField] private B11VariationBlock.B11StatementContent[] _variation601Statements;

        // C39 / C41 /
        [SerializeField] private GameObject _dodecagon;

        // C40
        [SerializeField] private E13VariationBlock.E13Statement[] _optionsE13;

        //D4042
        [SerializeField] private TwoItemsComparer _twoItemComparation;
        /// <summary>
        /// Being a List, entries can be added or removed at runtime through PolygonLists, and every
        /// later reader of this component sees the change.
        /// </summary>
        [SerializeField] private List<C21VariationBlock.GeometryList> _polygonLists;

        // D49
        [SerializeField] private OrientationGrid _orientationGrid;

        // D10, C35
        [SerializeField] private Sprite _beeRobotSprite;

        //D43
        [SerializeField] private C27VariationsObjects _c27Objects;

        //C24
        [SerializeField] private C24VariationsObjects _c24Objects;

        //D35
        [SerializeField] private D35VariationsObjects _d35Objects;

        //E7
        [SerializeField] private List<GameObject> _liquidContainerPrefabs;

        //E8
        [SerializeField] private A54VariationBlock.D54VariationsObjects _d54VariationsObjects;

        //E11
        [SerializeField] private GameObject _fractionSeriesGeneratorPrefab;

        //C30 112 //C28_216 
        [SerializeField] private GameObject _popUpHelpIncreasingContainer;

        /// <summary>
        /// Every property below is getter-only and returns its backing field unchanged, with no
        /// null check or lazy loading.
        /// </summary>
        public Transform GridLayout { get => _gridLayout; }
        public GridLayoutGroup GridLayoutGroup { get => _gridLayoutGroup; }
        public Image CenterImage { get => _centerImage; }
        public Image ImageVariationContainer { get => _imageVariationContainer; }
        public Image ImageContainerPrefab { get => _imageContainerPrefab; }
        public TextMeshProUGUI AdditionalStatementText { get => _additionalStatementText; }
        public GameObject BallPrefab { get => _ballPrefab; }
        public GameObject PrefabContainer { get => _prefabContainer; }
        public GameObject FruitsPrefab { get => _fruitsPrefab; }
        public GameObject Umbrella { get => _umbrella; }
        public GameObject Worm { get => _worm; }
        public GameObject Clock { get => _clock; }
        public GameObject NotePrefab { get => _notePrefab; }
        public Sprite XImage { get => _xImage; }
        public Sprite MatchSprite { get => _matchSprite; }
        /// <summary>
        /// Returns the serialized array itself, so the element order set in the Inspector is the
        /// order callers index, and writing an element changes what every later caller sees.
        /// </summary>
        public Motor1ButtonComponents[] ButtonComponents { get => _motor1ButtonComponents; }
        public Sprite[] ColorShapeSeries01 { get => _colorShapeSeries01; }
        public Sprite[] ColorShapeSeriesB11 { get => _colorShapeSeriesB11; }
        public B11VariationBlock.B11StatementContent[] Variation600Statements { get => _variation600Statements; }
        public B11VariationBlock.B11StatementContent[] Variation601Statements { get => _variation601Statements; }
        public GameObject Dodecagon { get => _dodecagon; }
        public NumericLineHelp3Numbers NumericLineHelp3Numbers { get => _numericLineHelp3Numbers; }
        public E13VariationBlock.E13Statement[] E13Stataments { get => _optionsE13; }
        public TwoItemsComparer TwoItemComparation { get => _twoItemComparation; }
        public List<EstimationMeasure> EstimatedItemsList { get => _estimatedItemsList; }
        /// <summary>
        /// EstimationImageType is a struct, so this hands out a copy; its fields have getters only,
        /// so the copy cannot be edited, but the GameObject, Images and text it refers to are the
        /// live scene objects.
        /// </summary>
        public EstimationImageType MeasureEstimation { get => _measureEstimation; }
        public Sprite MeasureSprite { get => _measureSprite; }
        public GameObject TextAndImagePrefab { get => _textAndImagePrefab; }
        public List<C21VariationBlock.GeometryList> PolygonLists { get => _polygonLists; }
        public OrientationGrid OrientationGrid { get => _orientationGrid; }
        public Sprite BeeRobotSprite { get => _beeRobotSprite; }


        /// <summary>
        /// These return struct copies, yet the arrays inside them, such as PointPositions and
        /// ObjectPositions, are the serialized arrays themselves, so changing an element through a
        /// copy changes it for every caller.
        /// </summary>
        public C27VariationsObjects C27Objects { get => _c27Objects; }
        public C24VariationsObjects C24Objects { get => _c24Objects; }
        public D35VariationsObjects D35Objects { get => _d35Objects; }

        public List<GameObject> LiquidContainerPrefabs { get => _liquidContainerPrefabs; }

        public A54VariationBlock.D54VariationsObjects D54Objects { get => _d54VariationsObjects; }

        public GameObject FractionSeriesGeneratorPrefab { get => _fractionSeriesGeneratorPrefab; }

        public GameObject PopUpHelpIncreasingContainer { get => _popUpHelpIncreasingContainer; }

        /// <summary>
        /// Groups a GameObject, two Images and a text field so they are assigned together; all four
        /// are private and only readable from outside.
        /// </summary>
        [System.Serializable]
        public struct EstimationImageType
        {
            [SerializeField] private GameObject _estimationGameObject;
            [SerializeField] private Image _reference;
            [SerializeField] private TextMeshProUGUI _referenceText;
            [SerializeField] private Image _estimation;

            public GameObject EstimationGameObject { get => _estimationGameObject; }
            public Image Reference { get => _reference; }
            public TextMeshProUGUI ReferenceText { get => _referenceText; }
            public Image Estimation { get => _estimation; }
        }

        /// <summary>
        /// Pairs one GameObject with an array of Transforms whose length is whatever the Inspector
        /// holds, so callers must bound indexes by PointPositions.Length.
        /// </summary>
        [System.Serializable]
        public struct C27VariationsObjects
        {
            [SerializeField] private GameObject _point;
            [SerializeField] private Transform[] _pointPositions;

            public GameObject Point { get => _point; }
            public Transform[] PointPositions { get => _pointPositions; }
        }
        /// <summary>
        /// Holds two Transform arrays, two single GameObjects and two GameObject arrays; nothing
        /// here enforces the index layout described in the Tooltip or any array length.
        /// </summary>
        [System.Serializable]
        public struct C24VariationsObjects
        {
            [Tooltip("0 is small object position, 1 is medium, 2 is big and so on for every object for a total of 4 (Darrere, Sota, Sobre, Davant)"), SerializeField] private Transform[] _objectPositions;
            [SerializeField] private Transform[] _fridgePositions;
            [SerializeField] private GameObject _bedPrefab;
            [SerializeField] private GameObject _bedShadow;

            [SerializeField] private GameObject[] _objects;
            [SerializeField] private GameObject[] _objects2;

            public Transform[] ObjectPositions { get => _objectPositions; }
            public Transform[] FridgePositions { get => _fridgePositions; }
            public GameObject BedPrefab { get => _bedPrefab; }
            public GameObject BedShadow { get => _bedShadow; }
            public GameObject[] Objects { get => _objects; }
            public GameObject[] Objects2 { get => _objects2; }
        }

        /// <summary>
        /// Bundles a content GameObject with two Images and a text field, assigned together in the
        /// Inspector.
        /// </summary>
        [System.Serializable]
        public struct D35VariationsObjects
        {
            [SerializeField] private GameObject _d35VariationsContent;
            [SerializeField] private Image _smallObject;
            [SerializeField] private Image _bigObject;
            [SerializeField] private TextMeshProUGUI _weight;

            public GameObject D35VariationsContent { get => _d35VariationsContent; }
            public Image SmallObject { get => _smallObject; }
            public Image BigObject { get => _bigObject; }
            public TextMeshProUGUI Weight { get => _weight; }
        }
    }
}
