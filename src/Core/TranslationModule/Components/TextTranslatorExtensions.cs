namespace Core.TranslationModule.Components
{
    /// <summary>
    /// TextTranslator.ValueToId in the extension form some callers use (text.ValueToId(true)).
    /// </summary>
    public static class TextTranslatorExtensions
    {
        public static string ValueToId(this string value, bool isNumber = false) => TextTranslator.ValueToId(value, isNumber);
    }
}
