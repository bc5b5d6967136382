/*
 * Wraps an input field and its background so division screens can read and write its text and
 * switch it between an editable look and a locked look.
 */
using Definitions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Contents.AppletControllers.A103
{
    public class ScreenInputField : MonoBehaviour
    {
        readonly Color32 ALPHA = new Color32(1, 0, 0, 30);

        //atributos
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private Image _bgFieldImg;

        public QuavezoInputField InputField { get => _inputField; set => _inputField = value; }
        public string Text { get => _inputField.AttachedText.text; set => _inputField.AttachedText.text = value; }
        /// <summary>
        /// Derived from interactability, so code that sets interactable directly changes this too.
        /// </summary>
        public bool IsLocked => !InputField.IsInteractable();

        /// <summary>
        /// Locked shows white text on a mostly transparent background; Unlock restores black text
        /// on white.
        /// </summary>
        public void Lock()
        {
            InputField.interactable = false;
            InputField.AttachedText.color = Color.white;
            _bgFieldImg.color = ALPHA;
        }

        public void Unlock()
        {
            InputField.interactable = true;
            InputField.AttachedText.color = Color.black;
            _bgFieldImg.color = Color.white;
        }
    }
}
