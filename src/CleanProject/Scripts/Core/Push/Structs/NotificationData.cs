/*
 * Immutable notification request whose properties are set only by the constructor.
 * MinutesToSchedule is a delay in minutes that is multiplied by 60 when scheduled. The dictionary
 * is a reference, so copies of the struct share it, and it defaults to null.
 */
using CleanProject.Scripts.Core.Push.Enums;
using System.Collections.Generic;

namespace CleanProject.Scripts.Core.Push.Structs
{
    public struct NotificationData
    {
        public InternalNotificationIdType InternalIdType { get; }
        public string Title { get; }
        public string Text { get; }
        public int MinutesToSchedule { get; }
        public Dictionary<string, string> ImageDictionary { get; }



        public NotificationData(InternalNotificationIdType internalIdType, string title, string text, int minutesToSchedule, Dictionary<string, string> imageDictionary = null)
        {
            InternalIdType = internalIdType;
            Title = title;
            Text = text;
            MinutesToSchedule = minutesToSchedule;
            ImageDictionary = imageDictionary;

        }
    }
}
