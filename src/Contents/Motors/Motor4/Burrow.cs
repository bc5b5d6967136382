/*
 * Drives one burrow tile of a grid-based mole game. It picks and rotates the tile sprite from the
 * tile's grid position, shows or hides the mole and its line dots, recolours them, and reports
 * mouse hover as a burrow id through a callback. The mole flag links the calls: ActivateMole sets
 * it, mole recolouring only applies while it is set, DeactivateMole only triggers the hide
 * animation, and DeactivateMoleAnimationEvent hides the mole objects and clears the flag.
 * ActivateDiggingMole is a coroutine that hides the resting mole and moves a separate digging copy
 * along a path of points.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor4
{
    public class Burrow : MonoBehaviour
    {
        [SerializeField] private GameObject _digMolePrefab;
        [SerializeField] private AudioClip _diggingSound;
        [SerializeField] private Image _burrowImage;
        [SerializeField] private Sprite[] _burrowVariations;
        [SerializeField] private Image _burrowBackground;
        [SerializeField] private GameObject[] _mole;
        [SerializeField] private Image _moleHead;
        [SerializeField] private TextMeshProUGUI _burrowText;
        [SerializeField] private Image _image;
        [SerializeField] private Image[] _lineDots;
        [SerializeField] private GridLayoutGroup _gridLayout;
        [SerializeField] private Image _raycaster;

        /// <summary>
        /// True from ActivateMole until DeactivateMoleAnimationEvent runs; it gates mole
        /// recolouring and both deactivation methods.
        /// </summary>
        private bool _activatedMole;
        /// <summary>
        /// Receives this burrow's id on hover enter and UNKOWN_BURROW_ID on exit; it is set with
        /// SetFeedbackCallback.
        /// </summary>
        private System.Action<int> _onMouseFeedbackCallback;
        private int _burrowId;
        private readonly int UNKOWN_BURROW_ID = -1;

        /// <summary>
        /// These are Unity mouse messages; nothing is reported until SetFeedbackCallback has stored
        /// a callback.
        /// </summary>
        private void OnMouseEnter()
        {
            _onMouseFeedbackCallback?.Invoke(_burrowId);
        }

        private void OnMouseExit()
        {
            _onMouseFeedbackCallback?.Invoke(UNKOWN_BURROW_ID);
        }

        public Image Image => _image;
        public GridLayoutGroup GridLayout => _gridLayout;
        public TextMeshProUGUI BurrowText => _burrowText;
        public Image BurrowBackground => _burrowBackground;

        /// <summary>
        /// Colours every line dot except the last two, plus the mole head, but only while the mole
        /// is shown; otherwise the call does nothing.
        /// </summary>
        public void ChangeMoleColor(Color32 colorMole)
        {
            if (_activatedMole)
            {
                for (int i = 0; i < _lineDots.Length - 2; i++)
                {
                    _lineDots[i].color = colorMole;
                }

                _moleHead.color = colorMole;
            }
        }

        /// <summary>
        /// Unlike ChangeMoleColor, this runs whatever the mole state is and colours the background
        /// instead of the head; the same last two dots are left out.
        /// </summary>
        public void ChangeBurrowColor(Color32 color)
        {
            for (int i = 0; i < _lineDots.Length - 2; i++)
            {
                _lineDots[i].color = color;
            }
            _burrowBackground.color = color;
        }

        /// <summary>
        /// Shows every mole object, hides line dots 0 and 2, and resets the head to white, so any
        /// earlier mole colour is cleared.
        /// </summary>
        public void ActivateMole()
        {
            for (int i = 0; i < _mole.Length; i++)
            {
                _mole[i].SetActive(true);
            }

            _lineDots[0].gameObject.SetActive(false);
            _lineDots[2].gameObject.SetActive(false);

            _moleHead.color = Color.white;
            _activatedMole = true;
        }

        /// <summary>
        /// Only fires the "hide" animator trigger; the mole objects and _activatedMole stay as they
        /// are until DeactivateMoleAnimationEvent runs. Needs an Animator on the same object.
        /// </summary>
        public void DeactivateMole()
        {
            if (!_activatedMole)
            {
                return;
            }

            GetComponent<Animator>().SetTrigger("hide");
        }

        /// <summary>
        /// Restores the fixed background colour and whitens the same dots that ChangeBurrowColor
        /// touches.
        /// </summary>
        public void ResetBurrowColors()
        {
            _burrowBackground.color = new Color32(104, 73, 55, 255);

            for (int i = 0; i < _lineDots.Length - 2; i++)
            {
                _lineDots[i].color = Color.white;
            }
        }

        /// <summary>
        /// Hides all mole objects and clears the flag; a second call returns early.
        /// </summary>
        public void DeactivateMoleAnimationEvent()
        {
            if (!_activatedMole)
            {
                return;
            }

            for (int i = 0; i < _mole.Length; i++)
            {
                _mole[i].SetActive(false);
            }

            _activatedMole = false;
        }

        /// <summary>
        /// Puts the grid layout back to its starting cell size, spacing, flexible constraint and
        /// unit scale, and sets the image scale back to one; the -5 vertical spacing makes rows
        /// overlap.
        /// </summary>
        public void ResetBurrow()
        {
            _gridLayout.enabled = true;
            _gridLayout.transform.localScale = Vector3.one;
            _gridLayout.cellSize = new Vector2(80f, 50f);
            _gridLayout.spacing = new Vector2(0f, -5f);
            _gridLayout.constraint = GridLayoutGroup.Constraint.Flexible;

            _image.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// matrix holds the last column and row indices, and position holds the tile's own indices.
        /// Corners use variation 0, left and right edges variation 1, top and bottom edges
        /// variation 2, and inner tiles variation 3, with rotations mirroring the shared sprites.
        /// Example: with matrix (3, 2), position (3, 0) is the right bottom corner, so it gets
        /// variation 0 rotated 180 on both y and z.
        /// </summary>
        public void SetBurrowImage(Vector2 matrix, Vector2 position)
        {
            Sprite burrow = _burrowVariations[0];
            // Rotate below is relative, so the rotation is reset first; without the reset, angles
            // would add up over repeated calls.
            _burrowImage.transform.rotation = Quaternion.identity;
            Vector3 angle = Vector3.zero;

            // Left side of burrow
            if (position.x == 0)
            {
                // Only tiles in the first column get a mole here.
                ActivateMole();

                // left bottom corner
                if (position.y == 0)
                {
                    burrow = _burrowVariations[0];
                }
                // left top corner
                else if (position.y == matrix.y)
                {
                    burrow = _burrowVariations[0];
                    angle.y = 180;
                }
                // left center
                else
                {
                    burrow = _burrowVariations[1];
                }
            }

            // Middle of burrow
            if (position.x != 0 && position.x != matrix.x)
            {
                // Bottom of burrow
                if (position.y == 0)
                {
                    burrow = _burrowVariations[2];
                }
                // Top of burrow
                else if (position.y == matrix.y)
                {
                    burrow = _burrowVariations[2];
                    angle.y = 180;
                }
                // Everything else
                else
                {
                    burrow = _burrowVariations[3];
                }
            }

            // right side of burrow
            if (position.x == matrix.x)
            {
                // Right-column tiles hide line dots 1 and 3. If matrix.x is 0, a tile runs both
                // the left and right branches, and the sprite chosen by the right branch is the
                // one kept.
                _lineDots[1].gameObject.SetActive(false);
                _lineDots[3].gameObject.SetActive(false);
                // right bottom corner
                if (position.y == 0)
                {
                    burrow = _burrowVariations[0];
                    angle.y = 180;
                    angle.z = 180;
                }
                // right top corner
                else if (position.y == matrix.y)
                {
                    burrow = _burrowVariations[0];
                    angle.z = 180;
                }
                // right center
                else
                {
                    burrow = _burrowVariations[1];
                    angle.z = 180;
                }
            }

            _burrowImage.sprite = burrow;
            _burrowImage.transform.Rotate(angle);
        }

        /// <summary>
        /// Font size defaults to 36; the call also makes the text object visible.
        /// </summary>
        public void SetText(string text, int size = 36)
        {
            _burrowText.fontSize = size;
            _burrowText.text = text;
            _burrowText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        /// runs and every child is reached.
        /// </summary>
        public void ClearLayoutElements()
        {
            for (int i = 0; i < _gridLayout.transform.childCount; i++)
            {
                Destroy(_gridLayout.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Hides the resting mole, waits one second, then spawns the digging mole at
        /// initialPosition under parent, scaled by scale and tinted with the head colour. It visits
        /// each point in positions except the last, then heads to a spot below the last point and
        /// destroys itself; positions needs at least one element.
        /// </summary>
        public IEnumerator ActivateDiggingMole(Vector3 initialPosition, Vector3[] positions, Transform parent, float scale)
        {
            DeactivateMole();

            yield return new WaitForSeconds(1f);

            GameObject digMole = Instantiate(_digMolePrefab, initialPosition, Quaternion.identity, parent);
            // Placing it last among siblings makes it draw over the other UI elements under
            // parent.
            digMole.transform.SetAsLastSibling();
            digMole.transform.localScale *= scale;
            digMole.transform.GetChild(digMole.transform.childCount - 1).GetComponent<Image>().color = _moleHead.color;
            digMole.SetActive(true);

            // The path ends 50 units below the final point instead of on it.
            Vector3 lastPosition = positions[positions.Length - 1] - new Vector3(0, 50, 0);

            float elapsedTime = 0;

            for (int i = 0; i < positions.Length - 1; i++)
            {
                SoundManager.Instance.PlaySoundEffect(_diggingSound, 1f, true);

                elapsedTime = 0;

                // A segment ends when the mole is within 0.01 of the point on both x and y; z is
                // not checked.
                while (Mathf.Abs(digMole.transform.position.x - positions[i].x) > 0.01 || Mathf.Abs(digMole.transform.position.y - positions[i].y) > 0.01)
                {
                    // Rotation
                    Vector3 direction = digMole.transform.position - positions[i];
                    // Angle of the vector from the target to the mole, applied around the mole's
                    // forward axis.
                    float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    digMole.transform.rotation = Quaternion.AngleAxis(angle, digMole.transform.forward);

                    // The lerp factor grows with the time spent on this segment. After 1.5 s it is
                    // 0.1, so each frame covers a tenth of the remaining distance; from 15 s on it
                    // is 1 and the mole jumps to the target.
                    digMole.transform.position = Vector3.Lerp(digMole.transform.position, positions[i], elapsedTime / 15f);
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }

            // Move to last position

            elapsedTime = 0;

            while (Mathf.Abs(digMole.transform.position.x - lastPosition.x) > 0.01 || Mathf.Abs(digMole.transform.position.y - lastPosition.y) > 0.01)
            {
                // Rotation
                Vector3 direction = digMole.transform.position - lastPosition;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                digMole.transform.rotation = Quaternion.AngleAxis(angle, digMole.transform.forward);

                // Same easing as the segments above but twice as slow: the factor reaches 1 after
                // 30 s.
                digMole.transform.position = Vector3.Lerp(digMole.transform.position, lastPosition, elapsedTime / 30f);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            Destroy(digMole);
        }

        /// <summary>
        /// Stores the callback and the id it will report on hover.
        /// </summary>
        public void SetFeedbackCallback(System.Action<int> callback, int id)
        {
            _onMouseFeedbackCallback = callback;
            _burrowId = id;
        }

        /// <summary>
        /// Enabling or disabling the raycaster image decides whether pointer raycasts can hit this
        /// burrow.
        /// </summary>
        public void SetRaycasterStatus(bool active)
        {
            _raycaster.enabled = active;
        }
    }
}
