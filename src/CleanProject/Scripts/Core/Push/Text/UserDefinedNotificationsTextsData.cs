/*
 * Follows the pattern of the default text classes for a single custom-reminder string. The wrapper
 * returns whatever UserDefinedText a subclass set, and the base type leaves it null because its
 * SetTexts is empty.
 */
namespace CleanProject.Scripts.Core.Push.Text
{
    public class UserDefinedScheduledNotificationsTextData
    {
        private readonly UserDefinedTextDataImplementation _textData;
        
        public UserDefinedScheduledNotificationsTextData(UserDefinedTextDataImplementation textData)
        {
            _textData = textData;
        }
        
        public string GetText()
        {
            return _textData.UserDefinedText;
        }
    }

    public class UserDefinedTextDataImplementation : AbstractTextData
    {
        public string UserDefinedText { get; protected set; }
        
        protected override void SetTexts() { }
    }
}
