/*
 * Holds simple text entities, keyed by id, in one static map for the whole program.
 * TranslationsAPIHandler clears and refills it, and the setter replaces the map itself.
 */
using System.Collections.Generic;
using Core.TranslationModule.Entities;

namespace Core.TranslationModule.Dictionaries
{
    public static class TextTranslationDictionary
    {
        #region Attributes
        private static Dictionary<string, TextTranslatorEntity> _textTranslations = new Dictionary<string, TextTranslatorEntity>();
        #endregion

        #region Properties
        public static Dictionary<string, TextTranslatorEntity> TextTranslations { get => _textTranslations; set => _textTranslations = value; }
        #endregion
    }
}
