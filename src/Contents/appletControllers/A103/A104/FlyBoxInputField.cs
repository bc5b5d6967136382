/*
 * One editable slot of the inputs fly box. For each Status, SwitchState sets the background
 * colour, the image type, the optional sign text and the field's lock flag. The manager locks
 * filled slots and hides empty ones after a correct submission. The wrapped field's deselect and
 * value-change events are re-raised with this slot as the argument, and a click focuses the field
 * at once and again one frame later.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Contents.AppletControllers.A103.A104
{
    public class FlyBoxInputField : MonoBehaviour, IPointerClickHandler
    {
        public enum Status
        {
            LockedNoContent,
            Unlocked,
            Hidden,
            LockedWithContent
        }

        /// <summary>
        /// Holds the last value passed to SwitchState. Until the first call it keeps its default,
        /// LockedNoContent.
        /// </summary>
        public Status BoxStatus { get; private set; }

        [SerializeField] private Image _bgImage;
        [SerializeField] QuavezoInputField _inputField;
        [SerializeField] GameObject _plusLockedSignText;

        private readonly Color32 LOCKED_WITH_CONTENT_BG_COLOR = new Color32(255, 224, 191, 255);
        private readonly Color32 UNLOCKED_SIGN_COLOR = Color.black;

        private readonly Color32 LOCKED_BG_COLOR = new Color32(255, 197, 134, 255);
        private readonly Color32 UNLOCKED_BG_COLOR = Color.white;

        public event UnityAction<FlyBoxInputField> OnBoxSelected;
        public event UnityAction<FlyBoxInputField> OnBoxDeselected;
        public event UnityAction<FlyBoxInputField> OnContentModified;

        IEnumerator _selectCoroutine;

        public TextMeshProUGUI Text => _inputField.AttachedText;
        public QuavezoInputField InputField => _inputField;
        /// <summary>
        /// An optional sign label assigned from outside; each case in SwitchState that touches it
        /// checks it for null first.
        /// </summary>
        public TextMeshProUGUI TextSign { get; set; }

        private void Awake()
        {
            // Hooked in Awake so the listeners exist before anything can select or edit the field.
            // The discarded argument is replaced by this slot.
            _inputField.OnDeselectEvent.AddListener((_) =>
            {
                OnBoxDeselected?.Invoke(this);
            });

            _inputField.OnValueIsModifiedEvent.AddListener((_) =>
            {
                OnContentModified?.Invoke(this);
            });
        }

        private void OnDestroy()
        {
            _inputField.OnSelectEvent.RemoveAllListeners();
        }

        public void ResetField()
        {
            Text.text = string.Empty;
        }

        public void SwitchState(Status newStatus)
        {
            BoxStatus = newStatus;

            switch (newStatus)
            {               
                // Clears any typed text and shows the sign in the locked colour, together with
                // _plusLockedSignText.
                case Status.LockedNoContent:

                    if (Text.text != string.Empty) Text.text = string.Empty;

                    _bgImage.gameObject.SetActive(true);
                    _bgImage.color = LOCKED_BG_COLOR;
                    _bgImage.type = Image.Type.Simple;

                    if (TextSign != null)
                    {
                        TextSign.gameObject.SetActive(true);
                        TextSign.color = LOCKED_BG_COLOR;
                        _plusLockedSignText.SetActive(true);
                    }

                    _inputField.IsLocked = true;
                    break;
                // Keeps the text and only recolours and locks; the image type and the sign stay as
                // they were.
                case Status.LockedWithContent:
                    _bgImage.gameObject.SetActive(true);
                    _bgImage.color = LOCKED_WITH_CONTENT_BG_COLOR;
                    _inputField.IsLocked = true;

                    break;
                case Status.Unlocked:

                    if (TextSign != null)
                    {
                        TextSign.color = UNLOCKED_SIGN_COLOR;
                        TextSign.gameObject.SetActive(true);

                        _plusLockedSignText.SetActive(false);
                    }

                    _bgImage.gameObject.SetActive(true);
                    _bgImage.color = UNLOCKED_BG_COLOR;
                    _bgImage.type = Image.Type.Sliced;
                    _inputField.IsLocked = false;
                    break;

                // Hides the background and the sign but leaves IsLocked unchanged.
                case Status.Hidden:
                    _bgImage.gameObject.SetActive(false);
                    if (TextSign != null) TextSign.gameObject.SetActive(false);
                    break;

                default:
                    break;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(!InputField.IsFocused)
            {
                InputField.ManualSelect();
                OnBoxSelected?.Invoke(this);

                // _selectCoroutine blocks a second reselect while one is pending, and the
                // coroutine clears it after running.
                if (_selectCoroutine == null)
                {
                    _selectCoroutine = EnsureSelectionOnClickOnClick();
                    StartCoroutine(_selectCoroutine);
                }
            }
            
        }

        /// <summary>
        /// Waits one frame and then selects again, so the selection is reapplied after the rest of
        /// the click's event handling.
        /// </summary>
        IEnumerator EnsureSelectionOnClickOnClick()
        {
            yield return null;
            InputField.ManualSelect();
            _selectCoroutine = null;
        }
    }
}
