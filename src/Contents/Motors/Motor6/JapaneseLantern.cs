/*
 * A clickable UI lantern that toggles a pressed state and tints its image between colors, and can
 * show text or a grid of sprites. Awake finds the child grid and text, hides both, clears the
 * flags and disables the animator. SetImages or AddToGridLayout fill the grid, and
 * GetGridLayoutParameters sizes it by child count. Each Play*Animation method enables the animator
 * and sets a trigger. The matching *AnimationEvent method disables it again and sets the final
 * pressed state and color. LockCorrect and the Lock/Unlock methods control whether clicks are
 * taken, through the image's raycastTarget.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace Contents.Motors.Motor6
{
    public class JapaneseLantern : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GridLayoutGroup _gridLayout;
        [SerializeField] private AudioClip _openSound;
        /// <summary>
        /// Indexed by state: 0 for unpressed, 1 for pressed, 2 for the end of the swing animation,
        /// so three entries are needed once SwingAnimationEvent runs.
        /// </summary>
        [SerializeField] private Color[] _imageColors;
        [SerializeField] private GameObject _borderImage = default;
        [SerializeField] private Image _imageClone = null;
        public Image _image = null;
        public TextMeshProUGUI _textMesh = null;
        Animator _animator = null;
        public bool _correct;
        public bool _locked;
        public bool _pressed;
        public bool _up;
        /// <summary>
        /// Clicks count only while the image is a raycast target. When locked, the flag does not
        /// toggle, but the color is still refreshed, and the sound plays if the lantern is pressed.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_image.raycastTarget)
            {
                if (!_locked)
                    _pressed = !_pressed;

                _image.color = _pressed ? _imageColors[1] : _imageColors[0];

                if (_pressed)
                    SoundManager.Instance.PlaySoundEffect(_openSound, 1, true);
            }
         
        }
        /// <summary>
        /// True when the pressed state matches _correct: a correct lantern that is pressed, or a
        /// wrong one left unpressed (for example _correct false and _pressed false gives true).
        /// </summary>
        public bool CorrectAnswer => !_correct ? !_pressed : _pressed;
        public bool HasImages => _gridLayout.transform.childCount > 0;
        public int ImagesCount => _gridLayout.transform.childCount;
        public bool ButtonInteractable => _image.raycastTarget;
        public RectTransform _string;
        public void SetUp(bool isUp)
        {
            _up = isUp;
            // Only raises the top offset to 700; passing false leaves the current offset as it is.
            if (_up) _string.offsetMax = new Vector2(_string.offsetMax.x, 700);
        }
        public void SetText(string text, int textSize = 100)
        {
            // The text object is hidden in Awake and shown on the first SetText.
            if (!_textMesh.gameObject.activeSelf) _textMesh.gameObject.SetActive(true);
            _textMesh.text = text;
            _textMesh.fontSize = textSize;
        }
        /// <summary>
        /// Sets state and color directly, with no sound, and ignores both the lock and
        /// raycastTarget.
        /// </summary>
        public void SimulatePress(bool pressed)
        {
            _pressed = pressed;
            _image.color = _pressed ? _imageColors[1] : _imageColors[0];
        }

        public void SetImages(Sprite[] sprites)
        {
            if (!_gridLayout.gameObject.activeSelf) _gridLayout.gameObject.SetActive(true);
            for (int i = 0; i < sprites.Length; i++)
            {
                GameObject newImage = GameObject.Instantiate(_imageClone.gameObject, _imageClone.transform.localPosition, Quaternion.identity);
                // worldPositionStays is false, so the grid layout, not the clone's position,
                // places the copy; the copy is then activated in case the template is inactive.
                newImage.transform.SetParent(_gridLayout.transform, false);
                newImage.GetComponent<Image>().sprite = sprites[i];
                newImage.SetActive(true);
            }
            // The template is destroyed after cloning, so ImageClone returns null afterwards.
            GameObject.Destroy(_imageClone.gameObject);
            _imageClone = null;

            // Sized by sprite count; for example, 6 sprites give a cell size of 50 and a
            // constraint count of 3.
            var (cellSize, constraintCount) = GetGridLayoutParameters(sprites.Length);

            _gridLayout.cellSize = new Vector2(cellSize, cellSize);
            _gridLayout.constraintCount = constraintCount;
        }
        public void UpdateGridLayout()
        {
            var childAmount = _gridLayout.transform.childCount;
            var (cellSize, constraintCount) = GetGridLayoutParameters(childAmount);

            _gridLayout.cellSize = new Vector2(cellSize, cellSize);
            _gridLayout.constraintCount = constraintCount;
        }
        /// <summary>
        /// Counts 0–1 give 150 with 4; 2–4 give 80 with 2; 5–9 give 50 with 3; 10–14 give 40 with
        /// 3; 15 or more keep the defaults, 30 with 4.
        /// </summary>
        public (int cellSize, int constraintCount) GetGridLayoutParameters(int childAmount)
        {
            var cellSize = 30;
            var constraintCount = 4;

            if (childAmount < 2)
                cellSize = 150;

            else if (childAmount > 1 && childAmount < 5)
            {
                cellSize = 80;
                constraintCount = 2;
            }
            else if (childAmount > 4 && childAmount < 10)
            {
                cellSize = 50;
                constraintCount = 3;
            }

            else if (childAmount > 9 && childAmount < 15)
            {
                cellSize = 40;
                constraintCount = 3;
            }

            return (cellSize, constraintCount);
        }
        public T AddToGridLayout<T>(GameObject gameObjectToAdd) where T : Component
        {
            // The grid was hidden in Awake, so it is shown before the child is added.
            _gridLayout.gameObject.SetActive(true);
            return Extensions.InstantiateAndGet<T>(gameObjectToAdd, _gridLayout.transform);
        }
        
        public GridLayoutGroup LanternsGridLayout => _gridLayout;
        public Image ImageClone => _imageClone;
        public GameObject BorderImage => _borderImage;
        public void PlayIncorrectAnimation()
        {
            _animator.enabled = true;
            _animator.SetTrigger("incorrect");
        }
        public void IncorrectAnimationEvent()
        {
            _animator.enabled = false;
            _pressed = false;
            _image.color = _pressed ? _imageColors[1] : _imageColors[0];
        }
        public void PlayCorrectAnimation()
        {
            _animator.enabled = true;
            _animator.SetTrigger("correct");
        }
        public void CorrectAnimationEvent()
        {
            _animator.enabled = false;
            _pressed = false;
            _image.color = _pressed ? _imageColors[1] : _imageColors[0];
        }

        public void PlaySwingAnimation()
        {
            _animator.enabled = true;
            // The trigger depends on _up as set by SetUp.
            if(_up)
                _animator.SetTrigger("swing");
            else
                _animator.SetTrigger("swingInverse");
        }
        public void SwingAnimationEvent()
        {
            _animator.enabled = false;
            _pressed = true;
            // Unlike the other animation ends, the lantern is left pressed and takes the third
            // color.
            _image.color = _imageColors[2];
        }
        public void LockCorrect()
        {
            // Setting _locked keeps UnlockButton from re-enabling clicks; the color is not changed
            // here.
            _correct = _locked = _pressed = true;
            _image.raycastTarget = false;
        }
        public void LockButton() => _image.raycastTarget = false;
        public void UnlockButton()
        {
            if (!_locked)
                _image.raycastTarget = true;
        }
        public void CleanGridLayout()
        {
            // Destroy is deferred until the end of the frame, so childCount, HasImages and
            // UpdateGridLayout still see these children within the same frame.
            foreach (Transform child in _gridLayout.transform)
                Destroy(child.gameObject);
        }
        public void Awake()
        {
            // Replaces the serialized grid reference with the first GridLayoutGroup found on this
            // object or its children. _locked is not reset here.
            _gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();
            _gridLayout.transform.gameObject.SetActive(false);
            _textMesh = transform.GetComponentInChildren<TextMeshProUGUI>();
            _textMesh.gameObject.SetActive(false);
            _correct = _pressed = false;
            _image.color = _imageColors[0];

            _animator = GetComponent<Animator>();
            _animator.enabled = false;
        }
    }
}
