/*
 * Wraps a Button with a click sound, colors that depend on whether it is interactable, a
 * translatable label and an optional loading effect. Awake records the starting interactable state
 * and the current image and text colors, and adds the click sound. It also subscribes to the
 * loading effect's end, so the stored interactable state and its colors are reapplied when loading
 * finishes. Setting Interactable stores the state, switches the button and swaps between the
 * recorded colors and the non-interactable ones. ShowLoadingText and HideLoadingText swap the
 * translator id to the loading id and back.
 */
using Core.TranslationModule.Components;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.UI.UtilsUI
{
    public class JalleViaButton : MonoBehaviour
    {
        [SerializeField] private Button _attachedButton;
        [SerializeField] private ButtonLoadingEffect _loadingEffect;
        [SerializeField] private TextTranslator _textTranslator;
        [SerializeField] private Image _buttonImage;

        [SerializeField] private Color32 NON_INTERACTABLE_COLOR = new Color32(195, 164, 250,255);
        [SerializeField] private Color32 NON_INTERACTABLE_TEXT_COLOR = new Color32(0, 0, 0,255);
        [SerializeField] private AudioClip _clickSound;
        [SerializeField] private TextMeshProUGUI _buttonText;

        private Color32 _interactableColor = Color.white;
        private Color32 _interactableTextColor = Color.black;
        private bool _interactableColorSet;
        private bool _interactable = true;
        private string _initialTextId = string.Empty;
        private const string LOADING_TEXT_ID = "S3176";
        public Button AttachedButton { get => _attachedButton; }


        private void PlaySoundEffect(AudioClip clip)
        {
            SoundManager.Instance.PlaySoundEffect(clip,1);
        }
        
        public bool Interactable
        {
            get => _attachedButton.interactable;
            set
            {
                // Captures the current colors as the interactable ones only if this runs before
                // Awake; the text color is read only when an image exists. After Awake the flag is
                // true, so colors are never recaptured here.
                if (!_interactableColorSet)
                {
                    _interactableColorSet = true;

                    if (_buttonImage != null)
                    {
                        _interactableColor = _buttonImage.color;
                        if (_buttonText != null)
                        {
                            _interactableTextColor = _buttonText.color;
                        }
                    }
                }


                // Kept apart from the button's own flag so the loading effect's end handler can
                // reapply the last requested state.
                _interactable = value;
                if (_attachedButton != null)
                {
                    _attachedButton.interactable = _interactable;
                }

                if (value)
                {
                    if (_buttonImage != null)
                    {
                        _buttonImage.color = _interactableColor;
                        if (_buttonText != null)
                        {
                            _buttonText.color = _interactableTextColor;
                        }
                    }
                }
                else
                {
                    if (_buttonImage != null)
                    {
                        _buttonImage.color = NON_INTERACTABLE_COLOR;
                        if (_buttonText != null)
                        {
                            _buttonText.color = NON_INTERACTABLE_TEXT_COLOR;
                        }
                    }
                }
            }
        }

        public ButtonLoadingEffect LoadingEffect => _loadingEffect;

        public void ShowLoadingText()
        {
            if(_textTranslator == null)
                return;
            // Only the first call records the original id, so calling this twice still lets
            // HideLoadingText restore the real label rather than the loading one.
            if (_initialTextId == string.Empty)
            {
                _initialTextId = _textTranslator.Id;
            }

            
            _textTranslator.Id = LOADING_TEXT_ID;

        }

        public void HideLoadingText()
        {
            if(_textTranslator == null)
                return;
            _textTranslator.Id = _initialTextId;
        }

        private void OnEnable()
        {
            // Resets the loading visuals each time the button is enabled. Because Awake has
            // already subscribed, this also reapplies the stored interactable state and its
            // colors.
            if (_loadingEffect != null)
            {
                _loadingEffect.OnEndAnimation();
            }
        }

        private void Awake()
        {
            _interactable = _attachedButton.interactable;

            if (!_interactableColorSet)
            {
                _interactableColor = _buttonImage.color;
                if (_buttonText != null)
                {
                    _interactableTextColor = _buttonText.color;
                }
            }
            
            if (_attachedButton != null)
            {
                _attachedButton.onClick.AddListener(() =>
                {
                    PlaySoundEffect(_clickSound);
                });
            }
            
            if (_loadingEffect != null)
            {
                _loadingEffect.OnAnimationEnd += () =>
                {
                    Interactable = _interactable;
                };
            }

            _interactableColorSet = true;
        }

        // Start is called before the first frame update
        void Start()
        {
            
        }
    }
}
