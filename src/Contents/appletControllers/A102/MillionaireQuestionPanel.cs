/*
 * One answer panel that shows a single generated operation. SetOperation stores the operation and
 * shows its text, or for square roots hands the number to a SquareRootEquality widget.
 * CorrectAnswer and IncorrectAnswer reveal the result, color the panel, mark it solved and lock
 * its button, while ResetPanel returns it to blank. A click raises the static OnClick event with
 * the panel's id.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace Contents.AppletControllers.A102
{
    public class MillionaireQuestionPanel : MonoBehaviour
    {
        public delegate void OnClickEvent(int id);
        /// <summary>
        /// Static, so one subscription hears every panel, and the id tells the panels apart.
        /// </summary>
        public static event OnClickEvent OnClick;

        [SerializeField] Button _button;
        [SerializeField] Image _backgroundImage;
        [SerializeField] Image _typeImage;
        [SerializeField] TextMeshProUGUI _text;
        [SerializeField]
        private Contents.Motors.Commons.SquareRootEquality _squareRoot;
        private A102StatementGenerator.Operation _operation;
        [SerializeField] int _id;
        [SerializeField]
        private UnityEngine.Color _normalColor;
        [SerializeField]
        private UnityEngine.Color _selectedColor;
        [SerializeField]
        private UnityEngine.Color _correctColor;
        [SerializeField]
        private UnityEngine.Color _incorrectColor;

        public TextMeshProUGUI Text { get { return _text; } }
        /// <summary>
        /// Operation is a struct, so this getter hands out a copy. OperationSolved reads and writes
        /// the stored field itself.
        /// </summary>
        public A102StatementGenerator.Operation Operation { get => _operation; set => _operation = value; }
        public bool OperationSolved {
            get
            {
                return _operation.solved;
            }
            set
            {
                _operation.solved = value;
            }
        }
        public Button Button { get => _button; }

        public void SetOperation(A102StatementGenerator.Operation operation, int id)
        {
            _operation = operation;
            _id = id;

            // Square roots are drawn by the widget, with operandA as the number under the root.
            // Other operations use their text, which already ends with the equal sign added by the
            // statement generator.
            if (operation.operationMath != A102StatementGenerator.OperationMath.Sqrt)
            {
                _text.text = _operation.text;
            }
            else
            {
                _squareRoot.gameObject.SetActive(true);
                _text.text = "";
                _squareRoot.SetNumber(_operation.operandA);
                _squareRoot.ShowResult(false);
            }
        }

        public void SelectOperation()
        {
            OnClick?.Invoke(_id);
        }

        public void CorrectAnswer()
        {
            if (_operation.operationMath != A102StatementGenerator.OperationMath.Sqrt)
            {
                // Appends the answer after that equal sign; e.g. the text 143 - 67 = becomes 143 -
                // 67 = 76.
                _text.text += _operation.result.ToString();
            }
            else
            {
                _squareRoot.SetResult(_operation.result);
                _squareRoot.ShowResult(true);
            }

            _backgroundImage.color = _correctColor;
            _operation.solved = true;
            _button.interactable = false;
        }

        public void IncorrectAnswer()
        {
            if (_operation.operationMath != A102StatementGenerator.OperationMath.Sqrt)
            {
                // Reveals the right answer even after a wrong choice. Only the background color
                // differs from CorrectAnswer.
                _text.text += _operation.result.ToString();
            }
            else
            {
                _squareRoot.SetResult(_operation.result);
                _squareRoot.ShowResult(true);
            }
            _backgroundImage.color = _incorrectColor;
            _operation.solved = true;

            _button.interactable = false;
        }

        public void SetTypeImage(Sprite sprite)
        {
            _typeImage.sprite = sprite;
            _typeImage.gameObject.SetActive(true);
        }
                
        public void ResetPanel(bool lockOptions = false)
        {
            _typeImage.gameObject.SetActive(false);
            _text.text = string.Empty;
            _backgroundImage.color = _normalColor;
            _operation.solved = false;
            // Clearing the text and the solved flag readies the panel for a new SetOperation, and
            // the button stays locked when lockOptions is true.
            _button.interactable = !lockOptions;
        }
    }
}
