/*
 * Picks one of four strings from a text set by reminder id type. The same class serves titles and
 * bodies, depending on whether DefaultTitles or DefaultTexts is passed in.
 */
using CleanProject.Scripts.Core.Push.Enums;

namespace CleanProject.Scripts.Core.Push.Text
{
    public class DefaultScheduledNotificationsTextsData
    {
        private readonly DefaultTextsDataImplementation _textData;
        
        public DefaultScheduledNotificationsTextsData(DefaultTextsDataImplementation textData)
        {
            _textData = textData;
        }

        public string GetText(InternalNotificationIdType notification)
        {
            switch (notification)
            {
                case InternalNotificationIdType.FirstDay: return _textData.OneDayNotification;
                case InternalNotificationIdType.ThirdDay: return _textData.ThirdDayNotification;
                case InternalNotificationIdType.EighthDay: return _textData.EightDayNotification;
                case InternalNotificationIdType.FourteenDay: return _textData.FourteenDayNotification;
            }

            // Any other id type returns an empty string. A matched case on a text set whose
            // property was never assigned returns null.
            return string.Empty;
        }
    }
}
