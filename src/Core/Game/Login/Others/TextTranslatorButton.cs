using Core.TranslationModule.Components;
using UnityEngine;

namespace Core.Others
{
    /// <summary>
    /// A link whose address is a translated text, so each language opens its own page.
    /// </summary>
    public class TextTranslatorButton : MonoBehaviour
    {
        [SerializeField] private string _textId = string.Empty;

        public string TextId
        {
            get => _textId;
            set => _textId = value;
        }

        public void OpenUrl()
        {
            var url = TextTranslator.GetCurrentLanguageValue(_textId, 0, out bool found);
            if (found && !string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
            else
            {
                Debug.LogWarning("No address for text " + _textId);
            }
        }
    }
}
