/*
 * Wraps a numeric input field for entering an answer: it shows or hides a container object,
 * toggles whether the field accepts input, and converts the typed text to a float. Initialize
 * wires the field's value-modified event so that the submit button is locked while the field text
 * is empty and unlocked otherwise. The three-argument overload also keeps the statement and player
 * texts at the same, smaller font size on each edit. Initialize has to run before the user types,
 * because the listeners read the button and texts that it stores.
 */
using Contents.AppletControllers.A146;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace Contents.AppletControllers.A146
{
    public class InputNumberController : MonoBehaviour
    {
        [SerializeField]
        GameObject _gameObject;

        [SerializeField]
        QuavezoInputField _inputField;

        /// <summary>
        /// Set only by Initialize; SubmitButtonLocker reads it on every edit, so it must be
        /// assigned before the field changes.
        /// </summary>
        UIComponent _submitButton;
        TextMeshProUGUI _statementText;
        TextMeshProUGUI _playerText;

        TextComparer _textComparer = new();

        public void SetStatus(bool status)
        {
            _gameObject.SetActive(status);
        }
        public void SetInteractabilityStatus(bool status)
        {
            _inputField.interactable = status;
        }
        public void Initialize(UIComponent submitButton)
        {
            _submitButton = submitButton;

            // Each Initialize call adds the listener again, so calling it twice makes the handler
            // run twice per edit.
            _inputField.OnValueIsModifiedEvent.AddListener(SubmitButtonLocker);
        }
        public void Initialize(UIComponent submitButton, TextMeshProUGUI statementText, TextMeshProUGUI playerText)
        {
            _submitButton = submitButton;

            // Only this overload stores the texts that CompareText resizes.
            _statementText = statementText;
            _playerText = playerText;

            _inputField.OnValueIsModifiedEvent.AddListener(SubmitButtonLocker);
            _inputField.OnValueIsModifiedEvent.AddListener(CompareText);
        }

        public float GetInputFieldNumber()
        {
            string inputNumber = _inputField.FloatText;

            // A null or empty reading yields 0 without calling the converter.
            if (string.IsNullOrEmpty(inputNumber))
            {
                return 0f;
            }

            return UtilFunctions.StringToFloat(inputNumber);
        }

        /// <summary>
        /// Runs on every edit: empty text locks the button and anything else unlocks it, with the
        /// IsLocked checks calling Lock or Unlock only when the state actually changes.
        /// </summary>
        void SubmitButtonLocker(string arg)
        {
            if (IsInputFieldEmpty())
            {
                if (!_submitButton.IsLocked)
                {
                    _submitButton.Lock();
                }
            }
            else
            {
                if (_submitButton.IsLocked)
                {
                    _submitButton.Unlock();
                }
            }
        }

        bool IsInputFieldEmpty()
        {
            // Checks the attached text component rather than FloatText, so emptiness is judged by
            // the displayed text.
            return _inputField.AttachedText.text == string.Empty;
        }

        public void EmptyInputField()
        {
            _inputField.AttachedText.text = string.Empty;
        }

        public void SetMaxCharacters(int maxCharacters)
        {
            _inputField.MaxCharacters = maxCharacters;
        }

        public void ManualSelect()
        {
            _inputField.ManualSelect();
        }

        public void ManualDeselect()
        {
            // Deselection is deferred to the end of the current frame and skipped if the field has
            // already lost focus by then.
            StartCoroutine(ManualDeselectEndFrame());
        }

        private System.Collections.IEnumerator ManualDeselectEndFrame()
        {
            yield return new WaitForEndOfFrame();

            if (_inputField.IsFocused)
            {
                _inputField.Deselect();
            }
        }

        void CompareText(string arg)
        {
            _textComparer.SetSmallestSize(_statementText, _playerText);
        }
    }
}
