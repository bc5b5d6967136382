/*
 * Replaces any scheduled user-defined and daily notifications with four reminders due 1, 3, 8 and
 * 14 days from now. Both public entry points follow the same path. First, ids 0 to 6 are cancelled
 * if a user schedule is saved, and ids 200 to 203 are cancelled. Then, only while the manager is
 * initialized, localized titles and texts are built and each reminder is scheduled under its
 * internal id type.
 */
using CleanProject.Scripts.Core.Push.Enums;
using CleanProject.Scripts.Core.Push.Text;
using System;
using System.Collections.Generic;

namespace CleanProject.Scripts.Core.Push.Implementations
{
    public class DefaultNotificationsImplementation : BaseNotificationsImplementation
    {
        private DefaultScheduledNotificationsTextsData _titles;
        private DefaultScheduledNotificationsTextsData _texts;

        public override void InitializePredefinedNotifications()
        {
            ScheduleNotifications();
        }


        public override void InitializePredefinedNotificationsForB2C()
        {
            ScheduleNotifications();
        }
        
        private void ScheduleNotifications()
        {
            // Cancelling happens even when the manager is not initialized, so in that case
            // existing notifications are removed and nothing replaces them.
            CancelUserDefinedNotifications();
            CancelDailyNotifications();
            
            SetDefaultNotifications();
        }

        private void CancelDailyNotifications()
        {
            CancelNotification(200);
            CancelNotification(201);
            CancelNotification(202);
            CancelNotification(203);
        }

        private void SetDefaultNotifications()
        {
            if (UTNotifications.Manager.Instance.Initialized)
            {
                // Rebuilt on every call, so titles and texts use the language and user name
                // current at scheduling time. ScheduleAddedDaysNotification needs both set before
                // it runs.
                _titles = new DefaultScheduledNotificationsTextsData(new DefaultTitles());
                _texts = new DefaultScheduledNotificationsTextsData(new DefaultTexts());

                ScheduleAddedDaysNotification(1, InternalNotificationIdType.FirstDay);
                
                ScheduleAddedDaysNotification(3, InternalNotificationIdType.ThirdDay);
                
                ScheduleAddedDaysNotification(8, InternalNotificationIdType.EighthDay);
                
                ScheduleAddedDaysNotification(14, InternalNotificationIdType.FourteenDay);
            }
        }

        private void ScheduleAddedDaysNotification(int daysToAdd, InternalNotificationIdType internalNotificationIdType)
        {
            var dictionary = GetUserData(internalNotificationIdType);
            
            // Uses local time: if called at 21:30, the 3-day reminder is due at 21:30 three days
            // later.
            UTNotifications.Manager.Instance.ScheduleNotification(DateTime.Now.AddDays(daysToAdd),
                _titles.GetText(internalNotificationIdType), _texts.GetText(internalNotificationIdType),
                (int)internalNotificationIdType, dictionary, JALLEVIA_PROFILE);
        }

        private Dictionary<string, string> GetUserData(InternalNotificationIdType internalNotificationIdType)
        {
            Dictionary<string, string> dictionaryToReturn = new Dictionary<string, string>();
            // A new GUID for each notification, plus the enum name such as FirstDay, goes into the
            // dictionary the manager receives.
            dictionaryToReturn.Add("notifiction GUID", Guid.NewGuid().ToString());
            dictionaryToReturn.Add("notification Internal Id", internalNotificationIdType.ToString());
            return dictionaryToReturn;
        }
    }
}
