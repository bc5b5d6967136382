/*
 * Builds the custom-reminder title once at construction from a single translated string, with no
 * user name.
 */
using Core.TranslationModule.Components;

namespace CleanProject.Scripts.Core.Push.Text
{
    public sealed class UserDefinedTitles : UserDefinedTextDataImplementation
    {
        private const string TITLE_ID = "S4175";

        public UserDefinedTitles()
        {
            SetTexts();
        }

        protected override void SetTexts()
        {
            UserDefinedText = TextTranslator.GetCurrentLanguageValue(TITLE_ID, 2, out _, false);
        }
    }
}
