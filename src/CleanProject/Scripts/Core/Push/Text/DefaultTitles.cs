/*
 * Builds the four reminder titles at construction from translated strings, with no user name
 * added. The values reflect the language current when the object is created, so a later language
 * change needs a new instance.
 */
using Core.TranslationModule.Components;

namespace CleanProject.Scripts.Core.Push.Text
{
    public sealed class DefaultTitles : DefaultTextsDataImplementation
    {
        private const string ONE_DAY_ID = "S4167";
        private const string THIRD_DAY_ID = "S4168";
        private const string EIGHT_DAY_ID = "S4169";
        private const string FOURTEEN_DAY_ID= "S4170";
        
        public DefaultTitles()
        {
            SetTexts();
        }
        
        protected override void SetTexts()
        {
            OneDayNotification = TextTranslator.GetCurrentLanguageValue(ONE_DAY_ID, 2, out _, false);
            ThirdDayNotification = TextTranslator.GetCurrentLanguageValue(THIRD_DAY_ID, 2, out _, false);
            EightDayNotification = TextTranslator.GetCurrentLanguageValue(EIGHT_DAY_ID, 2, out _, false);
            FourteenDayNotification = TextTranslator.GetCurrentLanguageValue(FOURTEEN_DAY_ID, 2, out _, false);
        }
    }
}
