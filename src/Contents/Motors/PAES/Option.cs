/*
 * One entry in the PAES option list. InitFields wires its button to raise Selected with the
 * option's index. UpdateTexts translates the two parts of the composed id into FirstText and
 * SecondText and shows them on either side of a blank separator. Lock and Unlock only toggle the
 * button's interactable flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Core.TranslationModule.Components.TextTranslator;

namespace Contents.Motors.PAES
{
    [System.Serializable]
    public class Option : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _optionText;
        [SerializeField] private Button _button;

        private const string SEPARATOR = " ___ ";
        /// <summary>
        /// Evento que salta cuando la opción es seleccionada.
        /// Pasa el identificador de la opción seleccionada.
        /// </summary>
        public IntUnityEvent Selected = new IntUnityEvent();

        public GameObject OptionObject { get; private set; }
        public Button Button => _button;
        public string FirstText { get; set; }
        public string SecondText { get; set; }
        public TextMeshProUGUI OptionTextMesh => _optionText;

        public void InitFields(GameObject option, int id, string composedId)
        {
            OptionObject = option;
            _button.onClick.AddListener(() => ButtonAction(id));
            UpdateTexts(composedId);
        }

        public void UpdateTexts(string composedId)
        {
            var textParameters = new System.Collections.Generic.Dictionary<int, string>();
            // Parameter 0 goes before SEPARATOR and parameter 1 after it. The separator is written
            // even when both are missing.
            Utils.ExtractSimpleIds(Utils.CleanComposedId(composedId), textParameters);

            _optionText.text = "";
            // FirstText and SecondText are not reset here, so a missing part keeps the value from
            // an earlier call.
            if (textParameters.ContainsKey(0))
            {
                FirstText = GetCurrentLanguageValue(textParameters[0], 0, out _, false);
                _optionText.text += FirstText;
            }

            _optionText.text += SEPARATOR;

            if (textParameters.ContainsKey(1))
            {
                SecondText = GetCurrentLanguageValue(textParameters[1], 0, out _, false);
                _optionText.text += SecondText;
            }
        }

        /// <summary>
        /// Only the shown text is cleared; FirstText and SecondText stay set.
        /// </summary>
        public void Clean()
        {
            _optionText.text = "";
        }

        public void Lock()
        {
            _button.interactable = false;
        }
        
        public void Unlock()
        {
            _button.interactable = true;
        }
        
        private void ButtonAction(int buttonId)
        {
            Selected.Invoke(buttonId);
        }
    }
}
