/*
 * Builds the four reminder bodies at construction, each as the user's name, a space and a
 * translated string.
 */
using Core.Game.Data;
using Core.TranslationModule.Components;

namespace CleanProject.Scripts.Core.Push.Text
{
    public sealed class DefaultTexts : DefaultTextsDataImplementation
    {
        private const string ONE_DAY_ID = "S4171";
        private const string THIRD_DAY_ID = "S4172";
        private const string EIGHT_DAY_ID = "S4173";
        private const string FOURTEEN_DAY_ID = "S4174";
        /// <summary>
        /// Requires AccountData.User to be non-null. A null name becomes a space, so the body then
        /// starts with two spaces; a name N gives "N " followed by the translation.
        /// </summary>
        private string _userName => AccountData.User.name == null ? _spaceString : AccountData.User.name;
        /// <summary>
        /// Assigned by a field initializer, which C# runs before any constructor, so SetTexts can
        /// already use it.
        /// </summary>
        private string _spaceString = " ";

        public DefaultTexts()
        {
            SetTexts();
        }
        
        protected override void SetTexts()
        {
            OneDayNotification = _userName + _spaceString + TextTranslator.GetCurrentLanguageValue(ONE_DAY_ID, 2, out _, false);
            ThirdDayNotification = _userName + _spaceString + TextTranslator.GetCurrentLanguageValue(THIRD_DAY_ID, 2, out _, false);
            EightDayNotification = _userName + _spaceString + TextTranslator.GetCurrentLanguageValue(EIGHT_DAY_ID, 2, out _, false);
            FourteenDayNotification = _userName + _spaceString + TextTranslator.GetCurrentLanguageValue(FOURTEEN_DAY_ID, 2, out _, false);
        }
    }
}
