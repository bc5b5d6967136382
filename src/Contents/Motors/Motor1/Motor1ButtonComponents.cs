/*
 * Holds the Inspector-assigned parts of one on-screen item: three images, a paper image, a text
 * label, an animator, a FallingObjectDirector and a parent Transform. Callers can read all of
 * these and replace four of them, toggle three, style the label, and spawn or clear prefab copies
 * under the parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class Motor1ButtonComponents : MonoBehaviour
    {
        [SerializeField] private FallingObjectDirector _fallingObjectDirector;
        [SerializeField] private Image _paper;
        [SerializeField] private Animator _animator;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _littleImage;
        [SerializeField] private Image _topImage;
        [SerializeField] private Image _bigImage;
        [SerializeField] private Transform _instantiationTransform;

        public Image BigImage { get => _bigImage; set => _bigImage = value; }
        public Image LittleImage { get => _littleImage; set => _littleImage = value; }
        public Image TopImage { get => _topImage; set => _topImage = value; }
        public TextMeshProUGUI Text { get => _text; set => _text = value; }


        public FallingObjectDirector FallingObject => _fallingObjectDirector;
        public Image Paper => _paper;
        public Transform InstantiationTransform => _instantiationTransform;
        public Animator Animator => _animator;

        public GameObject InstantiateObject(GameObject copy, float scale = 1f)
        {
            // The copy is parented to _instantiationTransform and then given a uniform local scale
            // that replaces the prefab's own scale, so scale 0.5 yields (0.5, 0.5, 0.5) relative
            // to the parent.
            GameObject gameObject = GameObject.Instantiate(copy, _instantiationTransform);
            gameObject.transform.localScale = Vector3.one * scale;
            return gameObject;
        }

        public void HandleActives(bool topImage, bool text, bool littleImage)
        {
            // Only the components' enabled flags change, so the GameObjects stay active and just
            // stop being drawn.
            _topImage.enabled = topImage;
            _text.enabled = text;
            _littleImage.enabled = littleImage;
        }

        public void SetText(int textSize)
        {
            _text.fontSize = textSize;
        }

        public void SetTextStyle(FontStyles style)
        {
            _text.fontStyle = style;
        }

        public void ClearObjects()
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during the
            // loop and every child is reached by index.
            for (int i = 0; i < _instantiationTransform.childCount; i++)
            {
                Destroy(_instantiationTransform.GetChild(i).gameObject);
            }
        }
    }
}
