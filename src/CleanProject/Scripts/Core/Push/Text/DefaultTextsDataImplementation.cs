/*
 * Holds the four reminder strings, which subclasses fill in SetTexts. SetTexts is empty here, so
 * an instance of this class itself leaves all four null.
 */
namespace CleanProject.Scripts.Core.Push.Text
{
    public class DefaultTextsDataImplementation : AbstractTextData
    {
        public string OneDayNotification { get; protected set; }
        public string ThirdDayNotification { get; protected set; }
        public string EightDayNotification { get; protected set; }
        public string FourteenDayNotification { get; protected set; }
        
        protected override void SetTexts() {}
    }
}
