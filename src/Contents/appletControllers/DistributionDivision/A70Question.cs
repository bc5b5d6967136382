/*
 * Represents one question row of the questions panel. It shows the question text, compares the
 * typed answer with the expected result, and can fill in the answer in green. Rich-text color tags
 * are stripped before parsing or recoloring, and the solved flag makes a revealed answer count as
 * correct.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace Contents.AppletControllers.DistributionDivision
{
    [System.Serializable]
    public class A70Question
    {
        [SerializeField] private TextMeshProUGUI _textField;
        [SerializeField] private QuavezoInputField _inputField;

        /// <summary>
        /// Set by Solve and cleared by SetComponents; while it is set, IsResultCorrect skips
        /// parsing and returns true.
        /// </summary>
        private bool _solved;
        
        private A70QuestionsPanel.QuestionParameters _parameters;
        private UnityAction<GameObject> _action;

        public bool IsInputEmpty => _inputField.IsNullOrEmpty;
        public QuavezoInputField InputField => _inputField;
        public A70QuestionsPanel.QuestionType QuestionType => _parameters.QuestionType;

        public bool IsResultCorrect
        {
            get
            {
                if (_solved)
                {
                    return true;
                }
                if (IsInputEmpty)
                {
                    return false;
                }
                // Color tags are stripped first because Solve and ColorText write tagged text into
                // the field. int.Parse throws if what remains is not a number.
                return int.Parse(_inputField.Text.RemoveColorText()) == _parameters.Result;
            }
        }

        public void SetComponents(A70QuestionsPanel.QuestionParameters parameters)
        {
            _parameters = parameters;
            QuestionToInitialState();
        }

        private void QuestionToInitialState()
        {
            _textField.text = _parameters.Text;
            _inputField.enabled = true;
            _solved = false;
            // Clearing the field on every new parameter set keeps a previous answer from being
            // judged against the new result.
            ClearText();
        }

        public void Solve()
        {
            _inputField.Text = _parameters.Result.NumberToString();
            _inputField.Text = _inputField.Text.ColorText(Color.green);
            _solved = true;
        }

        public void Lock()
        {
            _inputField.enabled = false;
        }

        public void ClearText()
        {
            _inputField.Text = string.Empty;
        }

        /// <summary>
        /// Stripping before coloring keeps the tags from nesting when the color is changed more
        /// than once.
        /// </summary>
        public void ColorText(Color color)
        {
            _inputField.Text = _inputField.Text.RemoveColorText();
            _inputField.Text = _inputField.Text.ColorText(color);
        }

        public void SubscribeToInputFieldOnSelect(UnityAction<GameObject> action)
        {
            _action = action;
            _inputField.OnSelectEvent.AddListener(TemporalCall);
        }

        /// <summary>
        /// One-shot handler: the first selection invokes the stored action with null instead of the
        /// selected object, and the listener then removes itself.
        /// </summary>
        private void TemporalCall(GameObject gameObject)
        {
            _action.Invoke(null);
            _inputField.OnSelectEvent.RemoveListener(TemporalCall);
        }
    }
}
