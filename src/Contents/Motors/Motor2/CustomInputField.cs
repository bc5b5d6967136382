using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// The answer field of motor 2 with a text before it (such as "A = ") and a text after it
    /// (the units), each of which a statement can show, write and colour.
    /// </summary>
    public class CustomInputField : MonoBehaviour
    {
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private Image _inputBackground;
        [SerializeField] private TextMeshProUGUI _preInputText;
        [SerializeField] private TextMeshProUGUI _postInputText;

        public QuavezoInputField CurrentInputField => _inputField;
        public Image InputBackground => _inputBackground;
        public bool IsFilled => !string.IsNullOrEmpty(_inputField.Text);

        public void ResetInputField()
        {
            _inputField.Text = string.Empty;
            _inputField.enabled = true;
            _inputField.IsLocked = false;
            ResetBackgroundColor();
        }

        /// <summary>
        /// Hides and empties the texts round the field and gives them back their colour.
        /// </summary>
        public void ResetExtraFields()
        {
            SetPreInputText(string.Empty);
            SetPreInputTextColor(Color.black);
            SetPreInputTextActive(false);
            SetPostInputText(string.Empty);
            SetPostInputTextActive(false);
        }

        public void ResetBackgroundColor()
        {
            _inputBackground.color = Color.white;
        }

        public void LockInputField()
        {
            _inputField.IsLocked = true;
            _inputField.enabled = false;
        }

        public void UnlockInputField()
        {
            _inputField.IsLocked = false;
            _inputField.enabled = true;
        }

        public void SetPreInputTextActive(bool active) => _preInputText.gameObject.SetActive(active);

        public void SetPreInputText(string text) => _preInputText.text = text;

        public void SetPreInputTextColor(Color color) => _preInputText.color = color;

        public void SetPostInputTextActive(bool active) => _postInputText.gameObject.SetActive(active);

        public void SetPostInputText(string text) => _postInputText.text = text;
    }
}
