/*
 * Holds composed text entities, keyed by id, in one static map shared by the whole program.
 * TranslationsAPIHandler clears and refills it, and the setter can swap the entire map.
 */
using System.Collections.Generic;
using Core.TranslationModule.Entities;

namespace Core.TranslationModule.Dictionaries
{
    public static class TextTranslationComposedDictionary
    {
        #region Attributes
        private static Dictionary<string, TextTranslatorComposedEntity> _textTranslations = new Dictionary<string, TextTranslatorComposedEntity>();
        #endregion

        #region Properties
        public static Dictionary<string, TextTranslatorComposedEntity> TextTranslations { get => _textTranslations; set => _textTranslations = value; }
        #endregion
    }
}
