/*
 * Drives a question panel that shows an operation, limits the answer length and flashes feedback
 * colors. For square-root operations the text shows only " = " and a separate square-root display
 * shows the operand; other operations show their own text. CorrectAnswer and IncorrectAnswer are
 * iterators, so callers must run them as coroutines. ResetPanel then restores the normal color,
 * hides the panel and re-enables the back button.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A102
{
    public class FinalQuestionPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;
        [SerializeField] private Color _correctColor;
        [SerializeField] private Color _incorrectColor;
        [SerializeField] private Color _normalColor;
        [SerializeField] private Button _backButton;
        [SerializeField] private QuavezoInputField _input;
        [SerializeField] private Motors.Commons.SquareRoot _squareRoot;
        public TextMeshProUGUI Text => _text;
        public Image Image => _image;
        public Button BackButton => _backButton;

        public void SetText(A102StatementGenerator.Operation operation)
        {
            gameObject.SetActive(true);
            if (operation.operationMath != A102StatementGenerator.OperationMath.Sqrt)
            {
                _text.text = operation.text;
                return;
            }
            _text.text = " = ";
            _squareRoot.gameObject.SetActive(true);
            // The radicand comes from operandA; the operation's own text is not used in this case.
            _squareRoot.SetNumber(operation.operandA);
        }

        /// <summary>
        /// The limit is applied directly to the answer input field.
        /// </summary>
        public void SetMaxCharacters(int length)
        {
            _input.MaxCharacters = length;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Five 0.2 s steps alternate correct, normal, correct, normal, correct. The image
        /// therefore ends on the correct color, and the back button stays disabled until
        /// ResetPanel.
        /// </summary>
        public IEnumerator CorrectAnswer()
        {
            _backButton.interactable = false;
            var change = true;
            for (var i = 0; i < 5; i++)
            {
                _image.color = change ? _correctColor : _normalColor;
                change = !change;
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Six steps end on the normal color, and the back button is then re-enabled so another
        /// attempt or exit is possible.
        /// </summary>
        public IEnumerator IncorrectAnswer()
        {
            _backButton.interactable = false;
            var change = true;
            for (var i = 0; i < 6; i++)
            {
                _image.color = change ? _incorrectColor : _normalColor;
                change = !change;
                yield return new WaitForSeconds(0.2f);
            }
            _backButton.interactable = true;
        }

        public void ResetPanel()
        {
            _image.color = _normalColor;
            gameObject.SetActive(false);
            _backButton.interactable = true;
        }

    }
}
