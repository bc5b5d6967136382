/*
 * Turns a text id into the current language's string, expands the ids and parameter slots inside
 * it, and writes the result to a TextMeshPro label. GetCurrentLanguageValue reads a simple and a
 * composed translation dictionary. DecodeString walks the string, resolving each #id# recursively
 * and filling each {slot} from Parameters, and records every referenced key in DecodedTextKeys.
 * Setting Id or Parameters only marks the component dirty so LateUpdate renders once per frame.
 * SetImmediate, IsMicroStatement, Clear, a finished fetch and a language change render at once,
 * and each render raises OnTextIsUpdated.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Core.TranslationModule.Entities;
using Core.TranslationModule.Dictionaries;
using Core.UI.NotificationModule;

namespace Core.TranslationModule.Components
{
    [ExecuteInEditMode]
    public class TextTranslator : MonoBehaviour
    {

        #region Variables

        /// <summary>
        /// A pair of '#' marks an embedded id, as in #greeting#; ValueToId builds such markers.
        /// </summary>
        private const string ID_PREFIX_SUFFIX = "#";
        private const char ID_PREFIX_SUFFIX_CHAR = '#';

        /// <summary>
        /// An id starting with 'N' is a number whose remaining characters are the value, so N42
        /// stands for 42.
        /// </summary>
        public const string NUMBER_ID_PREFIX = "N";
        /// <summary>
        /// An id starting with 'C' counts as composed even when _isComposed is false.
        /// </summary>
        private const char COMPOSED_PREFIX_CHAR = 'C';
        private const char NUMBER_ID_PREFIX_CHAR = 'N';

        /// <summary>
        /// Translation text writes commas as '~'; every lookup and render turns them into ','.
        /// </summary>
        private const char DOCUMENT_COMMA_CHAR = '~';
        private const char APP_COMMA_CHAR = ',';

        private const char DOCUMENT_PARAMETER_START = '{';
        private const char DOCUMENT_PARAMETER_END = '}';


        /// <summary>
        /// Verbatim string, so this is a backslash followed by n in the source text, replaced by a
        /// real newline when rendering.
        /// </summary>
        private const string DOCUMENT_LINE_BREAK = @"\n";
        private const string APP_LINE_BREAK = "\n";

        //Variables

        [SerializeField] private TextMeshProUGUI _attachedText;

        /// <summary>
        /// Hidden serialized state; the Id and Parameters setters also mark the component dirty,
        /// whereas Clear writes these fields directly.
        /// </summary>
        [SerializeField, HideInInspector] private string _textId = string.Empty;
        [SerializeField, HideInInspector] private bool _isComposed;
        [SerializeField, HideInInspector] private string[] _parameters;

        private bool _isMicroStatement;
        /// <summary>
        /// Set by the Id and Parameters setters and consumed in LateUpdate, so several changes in
        /// one frame produce one render.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Refilled on each render with every key the decoded text referenced, except top-level
        /// references equal to the text's own id; SoundTranslator builds its clip list from it.
        /// </summary>
        public List<string> DecodedTextKeys { get; } = new List<string>();
        /// <summary>
        /// When false, UpdateTextField returns at once, leaving the label, DecodedTextKeys and
        /// listeners untouched; Clear sets it back to true.
        /// </summary>
        public bool AutoUpdate { get; set; } = true;
        #endregion

        public delegate void StringDelegate(string text);

        public event StringDelegate OnTextIsUpdated;


        public string Id
        {
            get => _textId;
            set
            {
                _textId = value;
                _isDirty = true;
            }
        }
        public bool IsComposedText
        {
            get => _isComposed || (!string.IsNullOrEmpty(_textId) && _textId[0] == COMPOSED_PREFIX_CHAR);
            set => _isComposed = value;
        }

        /// <summary>
        /// Counts '{' characters in the current value: "Hi {a}, {b}" splits into three pieces,
        /// giving 2.
        /// </summary>
        public int MaxParametersCount { get
            {
                if (CurrentLanguageValue == null)
                {
                    return 0;
                }

                return CurrentLanguageValue.Split(DOCUMENT_PARAMETER_START).Length - 1;
            } 
        }
        

        public string[] Parameters
        {
            get => _parameters;
            // Integer strings are rewritten into number ids inside the same array the caller
            // passed, so "25" becomes "#N25#". Text such as "2.5" or "Ana" is kept and later
            // inserted literally by DecodeString.
            set
            {
                _parameters = value;
                _isDirty = true;
                if (_parameters == null)
                {
                    return;
                }

                for (int i = 0; i < _parameters.Length; i++)
                {
                    if (int.TryParse(_parameters[i], out int number))
                    {
                        _parameters[i] = ValueToId(number);
                    }
                }
            }
        }
        private string CurrentLanguageValue
        {
            get
            {
                // A number id resolves to its digits without a lookup, so N25 gives 25; any other
                // id is searched in both dictionaries with the micro flag.
                if (IsKeyNumber(_textId))
                {
                    return _textId.Substring(1, _textId.Length - 1);
                }

                return GetCurrentLanguageValue(_textId, 2, out _, IsMicroStatement);
            }
        }
        public TextTranslatorEntity AttachedSimpleTextTranslator
        {
            get
            {
                TextTranslationDictionary.TextTranslations.TryGetValue(_textId, out var trad);
                return trad;
            }
        }
        public TextTranslatorComposedEntity AttachedComposedTextTranslator
        {
            get
            {
                TextTranslationComposedDictionary.TextTranslations.TryGetValue(_textId, out var trad);
                return trad;
            }
        }
        public TextMeshProUGUI AttachedText
        {
            get => _attachedText;
        }
        public bool IsMicroStatement
        {
            get => _isMicroStatement;
            // Re-renders immediately; SetMicroStatementWithoutCallback changes the flag without
            // rendering, and the new value shows at the next UpdateTextField.
            set
            {
                _isMicroStatement = value;
                UpdateTextField();
            }
        }
        /// <summary>
        /// Checks the composed dictionary only when the id is absent from the simple one, and stays
        /// false for languages other than the four handled.
        /// </summary>
        public bool HasMicroStatement
        {
            get
            {
                bool hasMicro = false;

                switch (LanguageManager.CurrentLanguage)
                {
                    case SystemLanguage.Catalan:
                        if (TextTranslationDictionary.TextTranslations.TryGetValue(_textId, out var simpleTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(simpleTrad.microCatText);
                        }
                        else if (TextTranslationComposedDictionary.TextTranslations.TryGetValue(_textId, out var composedTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(composedTrad.microCatText);
                        }
                        break;
                    case SystemLanguage.Spanish:
                        if (TextTranslationDictionary.TextTranslations.TryGetValue(_textId, out var simpleCastTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(simpleCastTrad.microCastText);
                        }
                        else if (TextTranslationComposedDictionary.TextTranslations.TryGetValue(_textId, out var composedCastTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(composedCastTrad.microCastText);
                        }
                        break;
                    case SystemLanguage.English:
                        if (TextTranslationDictionary.TextTranslations.TryGetValue(_textId, out var simpleEngTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(simpleEngTrad.microEngText);
                        }
                        else if (TextTranslationComposedDictionary.TextTranslations.TryGetValue(_textId, out var composedEngTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(composedEngTrad.microEngText);
                        }
                        break;
                    case SystemLanguage.Basque:
                        if (TextTranslationDictionary.TextTranslations.TryGetValue(_textId, out var simpleBaskTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(simpleBaskTrad.microBaskText);
                        }
                        else if (TextTranslationComposedDictionary.TextTranslations.TryGetValue(_textId, out var composedBaskTrad))
                        {
                            hasMicro = !string.IsNullOrEmpty(composedBaskTrad.microBaskText);
                        }
                        break;
                }

                return hasMicro;
            }
        }
        public void SetMicroStatementWithoutCallback(bool isMicrostatement)
        {
            _isMicroStatement = isMicrostatement;
        }

        /// <summary>Updates the text id and parameters and calls the Update</summary>
        public void SetImmediate(string textId, string[] parameters = null)
        {
            // Both setters raise _isDirty; clearing it after the direct render keeps LateUpdate
            // from rendering the same text a second time this frame.
            Id = textId;
            Parameters = parameters;

            _isDirty = false;
            UpdateTextField();
        }

        public static bool IsKeyNumber(string key)
        {
            // Only the first character is checked, so any key starting with 'N' counts; null or
            // empty gives false.
            if (!string.IsNullOrEmpty(key))
            {
                return key[0].ToString() == NUMBER_ID_PREFIX;
            }

            return false;
        }
        /// <summary>
        /// Wraps a value in '#' markers, adding 'N' for numbers: ("5", true) gives #N5# and ("5",
        /// false) gives #5#. The int and float overloads always add the prefix.
        /// </summary>
        public static string ValueToId(string value, bool isNumber = false)
        {
            return ID_PREFIX_SUFFIX + (isNumber ? NUMBER_ID_PREFIX : string.Empty) + value + ID_PREFIX_SUFFIX;
        }
        public static string AddNumberPrefix(int value)
        {
            return NUMBER_ID_PREFIX + value;
        }
        public static string ValueToId(int value)
        {
            return ValueToId(value.ToString(), true);
        }
        public static string ValueToId(float value)
        {
            return ValueToId(value.ToString(), true);
        }

        /// <summary>
        /// Looks the key up in the simple dictionary, then in the composed one.
        /// </summary>
        public static string GetCurrentLanguageValue(string key, out bool found)
        {
            return GetCurrentLanguageValue(key, 2, out found);
        }

        public static string GetCurrentLanguageValue(string key)
        {
            return GetCurrentLanguageValue(key, out _);
        }

        /// <summary>
        /// searchDictionaries picks the source: 0 for the simple dictionary, 1 for the composed
        /// one, and 2 for simple first and composed only on a miss. Any other value returns an
        /// empty string with found false.
        /// </summary>
        public static string GetCurrentLanguageValue(string textId, int searchDictionaries, out bool found, bool isMicroStatement = false)
        {
            string value = string.Empty;
            found = false;

            switch (searchDictionaries)
            {
                case 0:
                    if (TextTranslationDictionary.TextTranslations.TryGetValue(textId, out var trad))
                    {
                        switch (LanguageManager.CurrentLanguage)
                        {
                            case SystemLanguage.Catalan:
                                // Micro text is used only when requested and non-empty; otherwise
                                // the full translation is returned.
                                if (!isMicroStatement)
                                {
                                    value = trad.catTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(trad.microCatText) ? trad.microCatText : trad.catTraduction;
                                }
                                break;
                            case SystemLanguage.Spanish:
                                if (!isMicroStatement)
                                {
                                    value = trad.castTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(trad.microCastText) ? trad.microCastText : trad.castTraduction;
                                }
                                break;
                            case SystemLanguage.English:
                                if (!isMicroStatement)
                                {
                                    value = trad.engTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(trad.microEngText) ? trad.microEngText : trad.engTraduction;
                                }
                                break;
                            case SystemLanguage.Basque:
                                if (!isMicroStatement)
                                {
                                    value = trad.baskTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(trad.microBaskText) ? trad.microBaskText : trad.baskTraduction;
                                }
                                break;
                        }
                        // found is true once the id exists, even when CurrentLanguage is none of
                        // the four handled and value stays empty.
                        found = true;
                    }
                    break;
                case 1:
                    if (TextTranslationComposedDictionary.TextTranslations.TryGetValue(textId, out var composedTrad))
                    {
                        switch (LanguageManager.CurrentLanguage)
                        {
                            case SystemLanguage.Catalan:
                                if (!isMicroStatement)
                                {
                                    value = composedTrad.catTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(composedTrad.microCatText) ? composedTrad.microCatText : composedTrad.catTraduction;
                                }
                                break;
                            case SystemLanguage.Spanish:
                                if (!isMicroStatement)
                                {
                                    value = composedTrad.castTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(composedTrad.microCastText) ? composedTrad.microCastText : composedTrad.castTraduction;
                                }
                                break;
                            case SystemLanguage.English:
                                if (!isMicroStatement)
                                {
                                    value = composedTrad.engTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(composedTrad.microEngText) ? composedTrad.microEngText : composedTrad.engTraduction;
                                }
                                break;
                            case SystemLanguage.Basque:
                                if (!isMicroStatement)
                                {
                                    value = composedTrad.baskTraduction;
                                }
                                else
                                {
                                    value = !string.IsNullOrEmpty(composedTrad.microBaskText) ? composedTrad.microBaskText : composedTrad.baskTraduction;
                                }
                                break;
                        }
                        found = true;
                    }
                    break;
                case 2:
                    value = GetCurrentLanguageValue(textId, 0, out found, isMicroStatement);
                    if (!found)
                    {
                        value = GetCurrentLanguageValue(textId, 1, out found, isMicroStatement);
                    }
                    break;
            }

            // A null translation field becomes an empty string, so DecodeString never receives
            // null from here.
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace(DOCUMENT_COMMA_CHAR, APP_COMMA_CHAR);
        }

        public void UpdateTextField()
        {
            if (!AutoUpdate)
            {
                return;
            }

            // Cleared before decoding so the list reflects only this render. _textId is passed as
            // the key to ignore, so a top-level reference to the text's own id is not recorded.
            DecodedTextKeys.Clear();
            string value = DecodeString(CurrentLanguageValue, _parameters, _textId, DecodedTextKeys, IsMicroStatement);
            // Line-break markers are converted after decoding, so they also work inside text
            // pulled in from referenced ids.
            value = DecodeStringFromDocument(value);

            // Without a label the event still fires, so listeners get the text even with no
            // TextMeshPro target.
            if (_attachedText != null)
            {
                _attachedText.text = value;
            }

            OnTextIsUpdated?.Invoke(value);
        }
        private static string DecodeStringFromDocument(string decodedString)
        {
            decodedString = decodedString.Replace(DOCUMENT_LINE_BREAK, APP_LINE_BREAK);
            decodedString = decodedString.Replace(DOCUMENT_COMMA_CHAR, APP_COMMA_CHAR);

            return decodedString;
        }

        /// <summary>Clears this text translator</summary>
        public void Clear()
        {
            // Fields are written directly instead of through the setters, so nothing is marked
            // dirty; AutoUpdate is forced on so the render below is not skipped.
            _textId = string.Empty;
            _isComposed = false;
            _parameters = null;

            AutoUpdate = true;
            UpdateTextField();
        }

        #region Monobehaviour 

        private void Awake()
        {

            // If translations are not available yet, a fetch starts unless one is already running,
            // and UpdateTextField is subscribed so the label renders again once data arrives.
            if (!TranslationsAPIHandler.IsFetched)
            {
                if (!TranslationsAPIHandler.IsFetching)
                {
                    TranslationsAPIHandler.FetchData();
                }
                TranslationsAPIHandler.OnFetchCompleted += UpdateTextField;
            }


            // Falls back to a TextMeshProUGUI on the same GameObject when none was assigned in the
            // inspector.
            if (_attachedText == null)
            {
                _attachedText = GetComponent<TextMeshProUGUI>();
            }

            UpdateTextField();  

            // Subscribed after the first render; OnDestroy removes this handler.
            LanguageManager.OnLanguageIsModified += OnLanguageIsModified;
        }

        private void LateUpdate()
        {
            // Renders at most once per frame for any number of Id or Parameters changes made
            // before it.
            if (!_isDirty)
            {
                return;
            }
            UpdateTextField();
            _isDirty = false;
        }
        private void OnDestroy()
        {
            LanguageManager.OnLanguageIsModified -= OnLanguageIsModified;
        }
        #endregion

        #region Decoding

        /// <summary>
        /// Scans left to right with two open states: parameterValue is non-null inside {…}, and
        /// idValue is non-null between a pair of '#'. Text outside both is copied unchanged. keyIds
        /// receives each resolved id, and both callers here pass a list.
        /// </summary>
        private static string DecodeString(string encodedString, string[] parameters, string keyToIgnore = "", List<string> keyIds = null, bool isMicroStatement = false)
        {
            if (encodedString == null)
            {
                throw new Exception("Not able to decode a null string");
            }

            string decodedString = string.Empty;

            int i = 0; //encodedString counter

            string parameterValue = null;
            string idValue = null;

            int parameterCounter = 0; //parameter counter

            for (; i < encodedString.Length; i++)
            {
                // The name between braces is collected but never read; slots are filled by
                // position, so the first {…} takes parameters[0], the second parameters[1], and so
                // on.
                if (parameterValue == null && encodedString[i] == DOCUMENT_PARAMETER_START)
                {
                    parameterValue = string.Empty;
                    continue;
                }
                
                if (parameterValue != null)
                {
                    if (encodedString[i] != ID_PREFIX_SUFFIX_CHAR && encodedString[i] != DOCUMENT_PARAMETER_END)
                    {
                        parameterValue += encodedString[i];
                    }
                    else if (encodedString[i] == DOCUMENT_PARAMETER_END)
                    {
                        string value = string.Empty;

                        // A slot past the end of parameters, or any slot when parameters is null,
                        // becomes empty; the counter still advances.
                        if (parameters != null && parameterCounter < parameters.Length)
                        {
                            // Exactly two '#' mark the parameter as an id: "#N3#" splits into
                            // three pieces and loses its markers to become N3, which is recorded
                            // and converted as a number. "#coins#" is decoded from the
                            // dictionaries, and any other parameter, such as "Ana", is inserted
                            // literally.
                            if (parameters[parameterCounter].Split(ID_PREFIX_SUFFIX_CHAR).Length == 3)
                            {
                                string id = parameters[parameterCounter].Replace(ID_PREFIX_SUFFIX, string.Empty);

                                // An id equal to keyToIgnore is inserted as its raw id, unrecorded
                                // and unexpanded.
                                if (id != keyToIgnore)
                                {
                                    keyIds.Add(id);

                                    if (id.Length > 0 && id[0] == NUMBER_ID_PREFIX_CHAR)
                                    {
                                        id = GetNumberByLanguageSeparator(id);
                                    }
                                    else
                                    {
                                        id = DecodeStringIntoText(keyIds, isMicroStatement, id);
                                    }
                                }

                                value = id;
                            }
                            else
                            {
                                value = parameters[parameterCounter];
                            }
                        }
                        decodedString += value;
                        parameterValue = null;

                        parameterCounter += 1;
                    }
                    continue;
                }
                
                // Outside braces, the first '#' opens an id and the next one closes it. In "You
                // have #N5# #coin#", N5 resolves as a number and coin through the dictionaries.
                if (idValue == null && encodedString[i] == ID_PREFIX_SUFFIX_CHAR)
                {
                    idValue = string.Empty;
                    continue;
                }

                if (idValue != null && encodedString[i] == ID_PREFIX_SUFFIX_CHAR)
                {

                    string idText = string.Empty;
                    
                    // Here an id equal to keyToIgnore adds nothing to the output, unlike a
                    // parameter, where the raw id is kept.
                    if (idValue != keyToIgnore)
                    {
                        keyIds.Add(idValue);
                        if (idValue.Length > 0 && idValue[0] == NUMBER_ID_PREFIX_CHAR)
                        {
                            idText = GetNumberByLanguageSeparator(idValue);
                        }
                        else
                        {
                            idText = DecodeStringIntoText(keyIds, isMicroStatement, idValue);
                        }
                    }

                    decodedString += idText;
                    idValue = null;
                    continue;
                }

                // An id left open at the end of the string is dropped, since nothing is appended
                // until the closing '#'.
                if (idValue != null)
                {
                    idValue += encodedString[i];
                    continue;
                }
                
                decodedString += encodedString[i];
            }

            return decodedString;
        }

        /// <summary>
        /// Looks the key up in both dictionaries and decodes that text with no parameters and no
        /// key to ignore, appending nested keys to the same list; any {…} slot inside it therefore
        /// becomes empty.
        /// </summary>
        private static string DecodeStringIntoText(List<string> keyIds, bool isMicroStatement, string keyValue)
        {
            return DecodeString(GetCurrentLanguageValue(keyValue, 2, out _, isMicroStatement), null, null, keyIds, isMicroStatement);
        }
        /// <summary>
        /// Strips the leading 'N' and formats the remaining digits with
        /// UtilFunctions.NumberToString.
        /// </summary>
        private static string GetNumberByLanguageSeparator(string text)
        {
            return Utils.UtilFunctions.NumberToString(text.Substring(1, text.Length - 1));
        }
        #endregion

        /// <summary>
        /// Re-renders on a language change; the resulting OnTextIsUpdated lets SoundTranslator
        /// notice the new language and reload its clips.
        /// </summary>
        private void OnLanguageIsModified(SystemLanguage language)
        {
            UpdateTextField();
        }
    }
}
