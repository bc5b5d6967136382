/*
 * Serializable text entry with an id, four audio fields, a search key, four translation fields and
 * four micro text fields. Its field names serve as the serialized keys.
 */
using Utils;

namespace Core.TranslationModule.Entities
{
    [System.Serializable]
    public struct TextTranslatorEntity
    {
        public string id;
        public string audio;
        public string audioTet;
        public string audioSuperTet;
        public string audioSuperMegaTet;
        public string keySearch;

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
