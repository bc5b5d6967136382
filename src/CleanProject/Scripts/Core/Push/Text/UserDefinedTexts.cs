/*
 * Builds the custom-reminder body once at construction, as the user's name, a space and a
 * translated string.
 */
using Core.Game.Data;
using Core.TranslationModule.Components;

namespace CleanProject.Scripts.Core.Push.Text
{
    public sealed class UserDefinedTexts : UserDefinedTextDataImplementation
    {
        private const string TEXT_ID = "S4176";
        /// <summary>
        /// Needs AccountData.User to be non-null; a null name becomes a space, which gives two
        /// leading spaces.
        /// </summary>
        private string _userName => AccountData.User.name == null ? _spaceString : AccountData.User.name;
        private string _spaceString = " ";

        public UserDefinedTexts()
        {
            SetTexts();
        }

        protected override void SetTexts()
        {
            UserDefinedText = _userName + _spaceString + TextTranslator.GetCurrentLanguageValue(TEXT_ID, 2, out _, false);
        }
    }
}
