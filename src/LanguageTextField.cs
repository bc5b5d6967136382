/*
 * Sets a translator's text id and an image sprite to match a language, and refreshes them whenever
 * LanguageManager raises its change event. Start resolves the translator, subscribes and applies
 * the current language at once; OnDestroy unsubscribes. The language comes either from
 * LanguageManager or from the serialized fixed value, depending on _autoSelectLanguage.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;

public class LanguageTextField : MonoBehaviour {
    /// <summary>
    /// Indexed 0, 1 and 2 for Catalan, Spanish and English, so it needs at least three entries
    /// whenever an image is assigned.
    /// </summary>
    [SerializeField] private Sprite[] _languageSprites;
    [SerializeField] private Image _languageImage;
    [SerializeField] private SystemLanguage _currentLanguage = SystemLanguage.Catalan;
    [SerializeField] private bool _autoSelectLanguage = true;
    [SerializeField] private TextTranslator _targetTranslator;

    /// <summary>
    /// Only these three languages have text ids; any other language falls back to the Catalan id,
    /// matching the sprite fallback.
    /// </summary>
    private Dictionary<SystemLanguage, string> _languageTextIds = new Dictionary<SystemLanguage, string> {
        { SystemLanguage.Catalan, "S3737" },
        { SystemLanguage.Spanish, "S3738" },
        { SystemLanguage.English, "S3739" }
    };

    void Start() {
        if (_targetTranslator == null) {
            _targetTranslator = GetComponent<TextTranslator>();
        }

        LanguageManager.OnLanguageIsModified += UpdateField;
        UpdateField(LanguageManager.CurrentLanguage);
    }

    private void OnDestroy() {
        // Removes the handler from the static event so this destroyed component is not called
        // again.
        LanguageManager.OnLanguageIsModified -= UpdateField;
    }

    private void UpdateField(SystemLanguage providedLanguage) {
        // The event argument is not read; auto mode asks LanguageManager directly.
        SystemLanguage languageToUse = _autoSelectLanguage ? LanguageManager.CurrentLanguage : _currentLanguage;
        
        if (_targetTranslator != null) {
            string textId;
            if (!_languageTextIds.TryGetValue(languageToUse, out textId)) {
                textId = _languageTextIds[SystemLanguage.Catalan];
            }
            _targetTranslator.Id = textId;
        }

        int spriteIndex;

        switch (languageToUse) {
            case SystemLanguage.Catalan: spriteIndex = 0; break;
            case SystemLanguage.Spanish: spriteIndex = 1; break;
            case SystemLanguage.English: spriteIndex = 2; break;
            // Unlisted languages, such as French, use sprite 0, the Catalan one.
            default: spriteIndex = 0; break;
        }

        if (_languageImage != null) {
            _languageImage.sprite = _languageSprites[spriteIndex];
        }
    }
}
