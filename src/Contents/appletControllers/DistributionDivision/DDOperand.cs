/*
 * Base UI operand that wraps one input field with its background image, animator and layout
 * references. Initialize applies the character limits, resets the colors, shows the object and
 * subscribes to the field's events. From then on, edits and selections are re-raised as global
 * events through Core.EventManager. Text colour and image colour are exposed as properties that
 * other classes also read as correct or incorrect markers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDOperand : MonoBehaviour
    {
        public readonly struct InputParameters
        {
            public int MaxCharacters { get; }
            public int MaxDecimalCharacters { get; }
            public bool ActiveDecimals { get; }
            
            /// <summary>
            /// maxDecimalCharacters is ignored when decimals are off, and MaxDecimalCharacters is
            /// forced to 0 in that case. For example, (5, false, 3) gives 0 decimal characters.
            /// </summary>
            public InputParameters(int maxCharacters, bool activeDecimals, int maxDecimalCharacters = 3)
            {
                MaxCharacters = maxCharacters;
                ActiveDecimals = activeDecimals;
                
                if (!activeDecimals)
                {
                    MaxDecimalCharacters = 0;
                    return;
                }
                
                MaxDecimalCharacters = maxDecimalCharacters;
            }
        }

        /// <summary>
        /// Animator parameter hash computed once per instance for TriggerFeedback.
        /// </summary>
        private readonly int _zoomAnimatorTrigger = Animator.StringToHash("Zoom");
        
        /// <summary>
        /// Created once per operand and reused for every value-changed notification.
        /// </summary>
        private readonly OnInputFieldValueIsModified _onInputFieldValueIsModifiedEvent = new();
        private Color _defaultTextColor;
        private Color _currentTextColor;
        private OnInputFieldSelected _onInputFieldSelectedEvent;
        
        [Header("Operand references")]
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private DDInputImage _inputFieldImage;
        [SerializeField] private Animator _animator;

        [Header("Object references")] [SerializeField]
        private GameObject _gameObject;
        [SerializeField] private Transform _transform;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private RectTransform _attachedTextRectTransform;
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;
        
        public RectTransform AttachedTextRectTransform => _attachedTextRectTransform;
        public string Text
        {
            get => _inputField.Text;
            set => _inputField.Text = value;
        }

        public string FloatText => _inputField.FloatText;
        
        public bool IsActiveInputField
        {
            get => _inputField.enabled && _inputFieldImage.Enabled;
            // The chained assignment sets both the field and the image to the same value. The
            // getter is true only while both are enabled.
            set => _inputField.enabled = _inputFieldImage.Enabled = value;
        }

        public Color TextColor
        {
            get => _currentTextColor;
            set
            {
                // Writing a colour equal to the current one is a no-op and does not touch the
                // attached text.
                if (value == _currentTextColor) return;
                 
                _currentTextColor = value;
                InputField.AttachedText.color = value;
            }
        }

        public Color InputImageColor
        {
            get => _inputFieldImage.Color;
            set => _inputFieldImage.ApplyColor(value);
        }

        public QuavezoInputField InputField => _inputField;
        public Transform Transform => _transform;
        
        public GameObject GameObject => _gameObject;
        
        /// <summary>
        /// Order matters: the limits and image setup come first, then the default colour is applied
        /// through TextColor, and only then does the object become active and start listening to
        /// its field.
        /// </summary>
        public virtual void Initialize(InputParameters inputParameters, Color defaultTextColor)
        {
            ApplyInputParameters(inputParameters);
            _inputFieldImage.Init();

            _defaultTextColor = defaultTextColor;
            TextColorToDefault();
            
            _gameObject.SetActive(true);
            AddOperandListeners();
        }

        private void AddOperandListeners()
        {
            _onInputFieldSelectedEvent = new OnInputFieldSelected(this);

            _inputField.OnValueIsModifiedEvent.AddListener(OnValueIsModifiedThrowEvent);
            _inputField.OnSelectEvent.AddListener(OnInputSelectedThrowEvent);
        }

        public void TriggerFeedback()
        {
            _animator.SetTrigger(_zoomAnimatorTrigger);
        }

        public void TextColorToDefault()
        {
            TextColor = _defaultTextColor;
        }

        public void InputImageColorToDefault()
        {
            _inputFieldImage.ColorToDefault();
        }

        private void ApplyInputParameters(InputParameters inputParameters)
        {
            InputField.MaxCharacters = inputParameters.MaxCharacters;
            InputField.ActiveDecimalValues = inputParameters.ActiveDecimals;
            InputField.MaxDecimalValues = inputParameters.MaxDecimalCharacters;

            // The horizontal layout group is disabled when decimals are allowed and enabled
            // otherwise.
            _horizontalLayoutGroup.enabled = !inputParameters.ActiveDecimals;
        }

        public void MarkLayoutForRebuild()
        {
            LayoutRebuilder.MarkLayoutForRebuild(_rectTransform);
        }
        
        public virtual void Destroy()
        {
            // The one-argument call resolves to Unity's static Object.Destroy, not this
            // parameterless method, so this does not recurse.
            Destroy(_gameObject);
        }
        
        private void OnValueIsModifiedThrowEvent(string input)
        {
           // The edited text is dropped; listeners only learn that some field of this operand
           // changed.
           Core.EventManager.EventManager.TriggerEvent(_onInputFieldValueIsModifiedEvent);
        }
        
        private void OnInputSelectedThrowEvent(GameObject selectedObject)
        {
            Core.EventManager.EventManager.TriggerEvent(_onInputFieldSelectedEvent);
        }
    }
}
