/*
 * Fills a TextMeshPro label with a translated string each time the component is enabled, so the
 * text is set again whenever its object becomes active.
 */
namespace Core.Game.Tour
{
    using TranslationModule.Components;
    using TMPro;
    using UnityEngine;

    public class TourPageTextTranslateSelector : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;

        [SerializeField] private string _jalleviaTranslationId;
        [SerializeField] private string _alleraTranslationId;

        private void OnEnable()
        {
            // The result is read from _alleraTranslationId only.
            _text.SetText(TextTranslator.GetCurrentLanguageValue(_alleraTranslationId, 0, out bool _, false));
        }
    }
}
