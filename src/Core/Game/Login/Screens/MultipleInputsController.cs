using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// A code typed one character a box (school codes, postal codes). Only the first
    /// MaxInputLength boxes are shown; a filled box moves the selection to the next one.
    /// </summary>
    public class MultipleInputsController : MonoBehaviour
    {
        [SerializeField] private TMP_InputField[] _inputs = null;

        private int _maxInputLength = -1;

        public event UnityAction OnMultipleInputsAreFilled;
        public event UnityAction OnAnyInputIsModified;

        public TMP_InputField[] AttachedInputs => _inputs;

        private int ActiveLength => _maxInputLength < 0 ? _inputs.Length : Mathf.Min(_maxInputLength, _inputs.Length);

        /// <summary>The characters of the shown boxes, in order.</summary>
        public string InnerText
        {
            get
            {
                var text = new StringBuilder();
                for (int i = 0; i < ActiveLength; i++)
                {
                    text.Append(_inputs[i].text);
                }
                return text.ToString();
            }
        }

        private void Awake()
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                int index = i;
                _inputs[i].onValueChanged.AddListener(value => OnInputChanged(index, value));
            }
        }

        private void OnInputChanged(int index, string value)
        {
            // A box keeps one character: the last one typed.
            if (value.Length > 1)
            {
                _inputs[index].SetTextWithoutNotify(value.Substring(value.Length - 1));
            }

            OnAnyInputIsModified?.Invoke();

            if (value.Length > 0 && index + 1 < ActiveLength)
            {
                _inputs[index + 1].Select();
            }

            if (InnerText.Length == ActiveLength)
            {
                OnMultipleInputsAreFilled?.Invoke();
            }
        }

        /// <summary>Empties every box; notify raises OnAnyInputIsModified once.</summary>
        public void ClearAllInputValues(bool notify = true)
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].SetTextWithoutNotify(string.Empty);
            }
            if (notify)
            {
                OnAnyInputIsModified?.Invoke();
            }
        }

        public void SetMaxInputLength(int length)
        {
            _maxInputLength = length;
            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].gameObject.SetActive(i < ActiveLength);
            }
            ClearAllInputValues();
        }
    }
}
