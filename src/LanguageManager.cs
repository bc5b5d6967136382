/*
 * Holds the app language as static state. It maps short codes such as "cat" to SystemLanguage
 * values and maps the current language to a prefix such as "CAT_". Each assignment to
 * CurrentLanguage raises OnLanguageIsModified.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manage the app language build order (depending on the country)
/// </summary>
public static class LanguageManager
{
    #region Private Variables

    private static readonly Dictionary<SystemLanguage, string> LANGUAGE_PREFIXES = new Dictionary<SystemLanguage, string>
    {
        { SystemLanguage.Catalan, "CAT_" },
        { SystemLanguage.Spanish, "ESP_" },
        { SystemLanguage.English, "ENG_" },
        { SystemLanguage.Basque, "EUS_"}
    };

    private static readonly Dictionary<string, SystemLanguage> PREFIXES_LANGUAGES = new Dictionary<string, SystemLanguage>
    {
        { "cat", SystemLanguage.Catalan },
        { "esp", SystemLanguage.Spanish },
        { "eng", SystemLanguage.English },
        { "eu", SystemLanguage.Basque }
    };

    #endregion Private Variables

    #region Public Methods

    public static void SetLanguage(string language)
    {
        // Codes are matched exactly and in lower case; for example, "eu" selects Basque. An
        // unknown code throws KeyNotFoundException and leaves the language unchanged.
        CurrentLanguage = PREFIXES_LANGUAGES[language];
    }

    #endregion Public Methods

    #region Properties Getter/Setter

    /// <summary>
    /// Starts as Catalan, and this initial value raises no event.
    /// </summary>
    [SerializeField]
    private static SystemLanguage _currentLanguage = SystemLanguage.Catalan;

    public static SystemLanguage CurrentLanguage
    {
        get
        {
            return _currentLanguage;
        }

        set
        {
            _currentLanguage = value;
            // Listeners are notified on every assignment, even when the value is unchanged.
            OnLanguageIsModified?.Invoke(_currentLanguage);
        }
    }

    /// <summary>
    /// For example, Basque yields "EUS_"; any language outside the four mapped ones throws
    /// KeyNotFoundException.
    /// </summary>
    public static string CurrentLanguagePrefix => LANGUAGE_PREFIXES[CurrentLanguage];

    #endregion PropertiesGetter/Setter

    #region Events/Delegates/Actions

    public delegate void LanguageDelegate(SystemLanguage language);

    public static event LanguageDelegate OnLanguageIsModified;

    #endregion Events/Delegates/Actions
}
