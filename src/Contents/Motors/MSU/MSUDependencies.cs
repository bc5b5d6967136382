/*
 * Inspector-assigned scene references and prefabs, exposed as read-only getters. The controller
 * passes this component to the MSUVariationsManager constructor, so the variations manager reaches
 * all of these references through one object.
 */
using Contents.Motors.Commons;
using Contents.Motors.MSU.D70;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    public class MSUDependencies : MonoBehaviour
    {
        /// <summary>
        /// The controller also points back here through its _dependencies field, so both references
        /// must be set in the scene.
        /// </summary>
        [SerializeField] private MSUController _motorController;
        [SerializeField] private Transform _displayZone;
        [SerializeField] private Transform _displayZone3D;
        /// <summary>
        /// Typed only as MonoBehaviour, so any component can be assigned. A coroutine needs a
        /// MonoBehaviour to run on.
        /// </summary>
        [SerializeField] private MonoBehaviour _coroutineHolder;
        [SerializeField] private GameObject _textTemplate;
        [SerializeField] private B22Display _B22Display;
        [SerializeField] private GameObject _shapePatternPrefab;
        [SerializeField] private B27Display _b27Display;
        [SerializeField] private GameObject _displayImage;
        /// <summary>
        /// The arrays are returned as they are, not copied, so a caller that changes an element
        /// changes the serialized array too.
        /// </summary>
        [SerializeField] private GameObject[] _randomSprites;
        [SerializeField] private NumberAsSprites _numberAsSprites;
        [SerializeField] private GameObject _patternImage;
        [SerializeField] private GameObject[] _tetrisShapes;
        [SerializeField] private D70SpritesList _d70SpritesList;
        [SerializeField] private Image _d70SlicedImage;

        public MonoBehaviour CoroutineHolder => _coroutineHolder;
        public MSUController MotorController => _motorController;
        public Transform DisplayZone => _displayZone;
        public Transform DisplayZone3D => _displayZone3D;
        public GameObject TextTemplate => _textTemplate;
        public B22Display B22Display => _B22Display;
        public GameObject ShapePatternPrefab => _shapePatternPrefab;
        public B27Display B27Display => _b27Display;
        public GameObject PatternImage => _patternImage;
        public GameObject DisplayImage => _displayImage;
        public GameObject[] RandomSprites => _randomSprites; 
        public NumberAsSprites NumberAsSprites => _numberAsSprites;
        public GameObject[] TetrisShapes => _tetrisShapes;
        public D70SpritesList D70SpritesList => _d70SpritesList;
        public Image D70SlicedImage => _d70SlicedImage;
    }
}
