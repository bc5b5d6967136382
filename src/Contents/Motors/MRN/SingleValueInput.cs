/*
 * Single-field numeric answer input. Initialize sets the character and decimal limits, builds the
 * color map, and rebroadcasts each edit as an OnInputValueIsModified event that carries an
 * is-empty flag. TriggerAnimation locks the field, shows a correct or incorrect color for the
 * configured time, unlocks, and then runs the caller's callback. The color is left in place until
 * the caller resets it.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MRN
{
    public class SingleValueInput : MRNInput
    {
        public enum AnimationType
        {
            Correct,
            Incorrect,
        }

        [SerializeField] private Image _inputImage = null;
        [SerializeField] private QuavezoInputField _inputField = null;
 
        Dictionary<AnimationType, InputColorsConfiguration.InputColorType> _animationTypes;

        private UnityEngine.Events.UnityAction _animationCallback;

        public Image InputImage => _inputImage;
        public QuavezoInputField InputField => _inputField;
        /// <summary>
        /// This writes the displayed text directly, which Solve uses to show the answer.
        /// </summary>
        public string TextField
        {
            set
            {
                _inputField.AttachedText.text = value;
            }
        }
        
        public string Text => _inputField.Text;
        public string FloatText => _inputField.FloatText;

        /// <summary>
        /// These toggle the field component's enabled state, unlike the coroutine, which calls the
        /// field's own Lock and Unlock.
        /// </summary>
        public override void Lock()
        {
            _inputField.enabled = false;
        }

        public override void Unlock()
        {
            _inputField.enabled = true;
        }

        /// <summary>
        /// With the defaults, the field accepts up to 3 characters and whole numbers only. This
        /// must run before TriggerAnimation, because it builds _animationTypes.
        /// </summary>
        public void Initialize(int maxCharacters = 3, bool decimalValues = false, int maxDecimalValues = 3)
        {
            InitializeAnimationsContainer();
            SetInputValuesToInput(maxCharacters, decimalValues, maxDecimalValues);

            _inputField.OnValueIsModifiedEvent.AddListener(OnInputFieldValueIsModified);
        }

        private void OnInputFieldValueIsModified(string input)
        {
            // The flag is true when the field is empty.
            Core.EventManager.EventManager.TriggerEvent(new OnInputValueIsModified(string.IsNullOrEmpty(_inputField.AttachedText.text)));
        }

        public override bool AreInputsFilled()
        {
            return !string.IsNullOrEmpty(_inputField.AttachedText.text);
        }

        private void SetInputValuesToInput(int maxCharacters, bool decimalValues, int maxDecimalValues)
        {
            InputField.MaxCharacters = maxCharacters;

            if (!decimalValues)
            {
                InputField.ActiveDecimalValues = false;
                return;
            }

            InputField.ActiveDecimalValues = true;
            InputField.MaxDecimalValues = maxDecimalValues;
        }

        private void InitializeAnimationsContainer()
        {
            _animationTypes = new Dictionary<AnimationType, InputColorsConfiguration.InputColorType>()
            {
                { AnimationType.Correct, InputColors.Correct },
                { AnimationType.Incorrect, InputColors.Incorrect },
            };
        }

        /// <summary>
        /// A second call before the first animation ends replaces the stored callback, so only the
        /// latest callback runs.
        /// </summary>
        public void TriggerAnimation(AnimationType type, UnityEngine.Events.UnityAction callback = null)
        {
            _animationCallback = callback;
            StartCoroutine(InputColorTypeAnimation(_animationTypes[type]));
        }

        private IEnumerator InputColorTypeAnimation(InputColorsConfiguration.InputColorType colorType)
        {
            _inputField.Lock();
            _inputImage.color = colorType.Color;
            // The wait length comes from the color entry for this animation type.
            yield return new WaitForSeconds(colorType.LockTimeInSeconds);
            _inputField.Unlock(false);
            TriggerCallback();
        }

        private void TriggerCallback()
        {
            _animationCallback?.Invoke();
        }

        public void ResetText()
        {
            // The change event is invoked by hand so listeners, including the empty-state
            // broadcast, see the cleared value.
            _inputField.Text = string.Empty;
            _inputField.OnValueIsModifiedEvent.Invoke(_inputField.AttachedText.text);
        }
    }
}
