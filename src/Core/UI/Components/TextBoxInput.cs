/*
 * Builds a text field from button presses. Characters are appended up to a length cap, removed one
 * or three at a time, or cleared, and each change is copied to the shown text. Separate buttons
 * scale a given text's font size within a fixed range and show or hide the calculator and zoom
 * controls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class TextBoxInput : UIComponent
    {
        [SerializeField] private Button _zoomIn;
        [SerializeField] private Button _zoomOut;
        [SerializeField] private TextMeshProUGUI _operationText;
        [SerializeField] private GameObject _calculator;
        [SerializeField] private GameObject _zoomParent;
        [SerializeField] private AudioClip _trashSound;

        private string _displayNumber = string.Empty;
        /// <summary>
        /// Zoom position runs from -1 to 2 and starts at 0. That allows two steps in and one step
        /// out, each changing the font size by 5.
        /// </summary>
        private int _zoomState;
        private int _scaleFactor = 5;
        private int _maxDigits = 20;

        /// <summary>
        /// Acts on the text passed in, not on _operationText. Either zoom direction re-enables the
        /// opposite button.
        /// </summary>
        public void ZoomIn(TextMeshProUGUI operationText)
        {
            _zoomOut.interactable = true;
            if (_zoomState < 2)
            {
                operationText.fontSize += _scaleFactor;
                _zoomState++;
                if (_zoomState == 2)
                {
                    _zoomIn.interactable = false;
                }
            }
        }

        public void ZoomOut(TextMeshProUGUI operationText)
        {
            _zoomIn.interactable = true;
            if (_zoomState > -1)
            {
                operationText.fontSize -= _scaleFactor;
                _zoomState--;
                if (_zoomState == -1)
                {
                    _zoomOut.interactable = false;
                }
            }
        }

        public void AddCharButtonToText(string _newChar)
        {
            // Length is checked before appending, so at 19 characters a multi-character string
            // still goes in whole.
            if (_displayNumber.ToCharArray().Length < _maxDigits)
            {
                _displayNumber += _newChar;
                _operationText.text = _displayNumber;
            }
        }

        public void DeleteLastChar()
        {
            if (_displayNumber != string.Empty)
            {
                char[] SaveChar = _displayNumber.ToCharArray();

                // A trailing space removes three characters, so "12 + " becomes "12". Any other
                // ending removes one character.
                if (SaveChar[SaveChar.Length - 1] == ' ')
                {
                    _displayNumber = _displayNumber.Remove(_displayNumber.Length - 1);
                    _displayNumber = _displayNumber.Remove(_displayNumber.Length - 1);
                    _displayNumber = _displayNumber.Remove(_displayNumber.Length - 1);
                }
                else
                {
                    _displayNumber = _displayNumber.Remove(_displayNumber.Length - 1);
                }

                _operationText.text = _displayNumber;
            }
        }

        public void ClearAllChars()
        {
            _displayNumber = string.Empty;
            // Forces the text mesh to rebuild with a single space before the text is emptied.
            _operationText.text = " ";
            _operationText.ForceMeshUpdate();
            _operationText.text = "";
        }

        public void HideOperationInputs()
        {
            _calculator.SetActive(false);
            _zoomParent.SetActive(false);
        }

        public void ShowOperationInputs()
        {
            _calculator.SetActive(true);
            _zoomParent.SetActive(true);
        }
    }
}
