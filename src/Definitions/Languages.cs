/*
 * Holds formatting data for four languages and exposes it through static properties keyed by
 * LanguageManager.CurrentLanguage. Each property re-reads the current language on every access, so
 * a language switch takes effect with no reset here. The last two properties follow the thread's
 * CultureInfo instead, which is independent of the game's language.
 */
using System.Collections.Generic;
using System.Globalization;
using NaughtyAttributes;
using UnityEngine;

namespace Definitions
{
    public class Languages
    {
        /// <summary>
        /// U+00A0 keeps the digit groups of a number on one line, so wrapping never splits it at
        /// its thousands separator.
        /// </summary>
        public const char NON_BREAKING_SPACE = '\u00A0';

        /// <summary>
        /// The same four languages are keys in every dictionary below; adding one here needs an
        /// entry in each of them, or the lookups throw.
        /// </summary>
        public static readonly SystemLanguage[] IMPLEMENTED_LANGUAGES = new SystemLanguage[]
        {
            SystemLanguage.Catalan,
            SystemLanguage.Spanish,
            SystemLanguage.English,
            SystemLanguage.Basque
        };

        public static readonly Dictionary<SystemLanguage, string> LANGUAGE_PREFIXES = new Dictionary<SystemLanguage, string>()
        {
            { SystemLanguage.Catalan, "cat" },
            { SystemLanguage.Spanish, "esp" },
            { SystemLanguage.English, "eng" },
            { SystemLanguage.Basque, "eus" }
        };

        private static readonly Dictionary<SystemLanguage, char> THOUSANDS_SEPARATOR_BY_LANGUAGE = new Dictionary<SystemLanguage, char>()
        {
            { SystemLanguage.Spanish, NON_BREAKING_SPACE },
            { SystemLanguage.Catalan, NON_BREAKING_SPACE },
            { SystemLanguage.English, ',' },
            { SystemLanguage.Basque, NON_BREAKING_SPACE }
        };

        private static readonly Dictionary<SystemLanguage, char> DECIMAL_SEPARATOR_BY_LANGUAGE = new Dictionary<SystemLanguage, char>()
        {
            { SystemLanguage.Spanish, ',' },
            { SystemLanguage.Catalan, ',' },
            { SystemLanguage.English, '.' },
            { SystemLanguage.Basque, ',' },
        };
        private static readonly Dictionary<SystemLanguage, string> DECIMAL_SEPARATOR_AUDIO_KEY_BY_LANGUAGE = new Dictionary<SystemLanguage, string>()
        {
            { SystemLanguage.Catalan, "S4665" },
            { SystemLanguage.Spanish, "S4665" },
            { SystemLanguage.English, "S4665" },
            { SystemLanguage.Basque, "S4665" },
        };

        /// <summary>
        /// Ordinal suffix candidates per language: English lists four, Spanish only one.
        /// </summary>
        public static readonly Dictionary<SystemLanguage, string[]> SUFIXES_BY_LANGUAGES = new Dictionary<SystemLanguage, string[]>()
        {
            { SystemLanguage.Spanish, new string[]{ "º" } },
            { SystemLanguage.Catalan, new string[]{ "r", "n", "t", "è" } },
            { SystemLanguage.English, new string[]{ "th", "st", "nd", "rd" } },
            { SystemLanguage.Basque, new string[]{ "r", "n", "t", "è" } },
        };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the current language is not one
        /// of the four keys.
        /// </summary>
        public static string THOUSANDS_SEPARATOR => THOUSANDS_SEPARATOR_BY_LANGUAGE[LanguageManager.CurrentLanguage].ToString();
        public static char THOUSANDS_SEPARATOR_CHAR => THOUSANDS_SEPARATOR_BY_LANGUAGE[LanguageManager.CurrentLanguage];
        public static string DECIMAL_SEPARATOR_AUDIO_KEY => DECIMAL_SEPARATOR_AUDIO_KEY_BY_LANGUAGE[LanguageManager.CurrentLanguage];
        public static string DECIMAL_SEPARATOR => DECIMAL_SEPARATOR_BY_LANGUAGE[LanguageManager.CurrentLanguage].ToString();
        public static char DECIMAL_SEPARATOR_CHAR => DECIMAL_SEPARATOR_BY_LANGUAGE[LanguageManager.CurrentLanguage];
        /// <summary>
        /// Under a culture such as es-ES this yields "," even when the game is set to English,
        /// where DECIMAL_SEPARATOR gives ".".
        /// </summary>
        public static string CULTURE_DECIMAL_SEPARATOR => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// Builds a new array on each access, in the form string.Split takes as a separator set.
        /// </summary>
        public static char[] CULTURE_DECIMAL_SEPARATOR_CHAR => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
    }
}
