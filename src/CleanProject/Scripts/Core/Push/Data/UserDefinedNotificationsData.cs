/*
 * Wraps the slot array, because JsonUtility cannot serialize a top-level array.
 */
using System;

namespace CleanProject.Scripts.Core.Push.Data
{
    [Serializable]
    public class UserDefinedNotificationsData
    {
        public DailyNotificationData[] DailyData;
    }
}
