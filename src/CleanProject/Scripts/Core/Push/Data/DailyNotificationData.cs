/*
 * Serializable slot of weekday, hour and minute; public fields let JsonUtility store it, and
 * neither Hour nor Minutes is range-checked.
 */
using System;

namespace CleanProject.Scripts.Core.Push.Data
{
    [Serializable]
    public struct DailyNotificationData
    {
        public DayOfWeek DayOfWeek;
        public int Hour;
        public int Minutes;

        public DailyNotificationData(DayOfWeek dayOfWeek, int hour, int minutes)
        {
            DayOfWeek = dayOfWeek;
            Hour = hour;
            Minutes = minutes;
        }
    }
}
