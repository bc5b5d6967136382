/*
 * Serializable text entry keyed by id and scene, with four translation fields and four matching
 * micro text fields.
 */
using UnityEngine;

namespace Core.TranslationModule.Entities
{
    [System.Serializable]
    public struct TextTranslatorComposedEntity
    {
        public string id;
        public string scene;

        public string catTraduction;
        public string castTraduction;
        public string engTraduction;
        public string baskTraduction;

        public string microCatText;
        public string microCastText;
        public string microEngText;
        public string microBaskText;
    }
}
