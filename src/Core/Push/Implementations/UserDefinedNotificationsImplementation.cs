/*
 * Schedules weekly repeating local notifications from the day and time entries kept in
 * persistence, giving each one the numeric value of its day of week as its id. Scheduling runs in
 * a fixed order: cancel the existing notifications, load the stored entries, build the title and
 * text sources, then create one notification per entry. The B2C path then cancels today's entry
 * and schedules it again. That second step reuses the fields filled during scheduling, so it has
 * to run after initialization.
 */
using CleanProject.Scripts.Core.Push.Data;
using CleanProject.Scripts.Core.Push.Implementations;
using CleanProject.Scripts.Core.Push.Interfaces;
using CleanProject.Scripts.Core.Push.Persistance;
using CleanProject.Scripts.Core.Push.Text;
using CleanProject.Scripts.Core.Push.TimeParser;
using System;
using System.Collections.Generic;

namespace Core.Push.Implementations
{
    public class UserDefinedNotificationsImplementation : BaseNotificationsImplementation
    {
        /// <summary>
        /// 604800 seconds, used as the repeat interval, so each entry fires once a week.
        /// </summary>
        private const int SECONDS_IN_A_WEEK = 7 * 24 * 60 * 60;
        private const int DAYS_TO_POSTPONE = 7;

        private UserDefinedScheduledNotificationsTextData _title;
        private UserDefinedScheduledNotificationsTextData _text;
        private UserDefinedNotificationsData _userDefinedNotifications;
        private IPersistance _persistanceService;

        public override void InitializePredefinedNotifications()
        {
            ScheduleRepeatingUserDefinedNotifications();
        }

        public override void InitializePredefinedNotificationsForB2C()
        {
            InitializePredefinedNotifications();

            PostponeCurrentDailyNotification();
        }

        private void ScheduleRepeatingUserDefinedNotifications()
        {
            CancelDailyNotifications();
            CancelUserDefinedNotifications();
            GetNotificationsFromPersistance();
            GetNotificationsText();
            CreateNotifications();
        }

        private void GetNotificationsFromPersistance()
        {
            _persistanceService = new NotificationsPersistanceService();

            _userDefinedNotifications = _persistanceService.GetUserDefinedNotifications();
        }

        private void GetNotificationsText()
        {
            _title = new UserDefinedScheduledNotificationsTextData(new UserDefinedTitles());
            _text = new UserDefinedScheduledNotificationsTextData(new UserDefinedTexts());
        }

        private void CreateNotifications()
        {
            // A null result from persistence means no stored entries, and nothing is scheduled.
            if (_userDefinedNotifications == null)
            {
                return;
            }

            for (int i = 0; i < _userDefinedNotifications.DailyData.Length; i++)
            {
                DateTime day = CreateDateTimeObject(_userDefinedNotifications.DailyData[i]);

                Dictionary<string, string> userData = GetUserData(_userDefinedNotifications.DailyData[i].DayOfWeek);

                // The id is the day of week (Sunday is 0, Saturday is 6), so entries for the same
                // day share one id, and PostponeCurrentDailyNotification cancels by that id.
                UTNotifications.Manager.Instance.ScheduleNotificationRepeating(day,
                    SECONDS_IN_A_WEEK,
                    _title.GetText(),
                    _text.GetText(),
                    (int)_userDefinedNotifications.DailyData[i].DayOfWeek,
                    userData,
                    JALLEVIA_PROFILE);
            }
        }

        private Dictionary<string, string> GetUserData(DayOfWeek internalNotificationIdType)
        {
            Dictionary<string, string> userData = new Dictionary<string, string>();
            // A new GUID is generated on every call, so each rescheduling gives the notification a
            // different GUID.
            userData.Add(key: "notifiction GUID", value: Guid.NewGuid().ToString());
            userData.Add(key: "notification Internal Id", value: internalNotificationIdType.ToString());

            return userData;
        }

        private DateTime CreateDateTimeObject(DailyNotificationData dailyNotificationData)
        {
            TimerUtility timer = new TimerUtility(dailyNotificationData.DayOfWeek, dailyNotificationData.Hour, dailyNotificationData.Minutes);
            DateTime notificationDateTime = timer.GetDateTime();

            notificationDateTime = PostPoneNotificationIfHasPassed(notificationDateTime);

            return notificationDateTime;
        }

        private DateTime PostPoneNotificationIfHasPassed(DateTime notificationDateTime)
        {
            // For example, if it is Monday 10:00 now, a Monday 09:30 entry has passed and moves to
            // the following Monday 09:30, while a Monday 10:30 entry is left as it is.
            if (NotificationHasPassed(notificationDateTime))
            {
                return notificationDateTime.AddDays(DAYS_TO_POSTPONE);
            }

            return notificationDateTime;
        }

        private bool NotificationHasPassed(DateTime notificationDateTime)
        {
            // Only a time on today's date can count as passed, and a time equal to now counts as
            // passed too; a time on any other date returns false.
            if (notificationDateTime.Date == DateTime.Now.Date)
            {
                if (notificationDateTime.TimeOfDay <= DateTime.Now.TimeOfDay)
                {
                    return true;
                }
            }

            return false;
        }

        private void PostponeCurrentDailyNotification()
        {
            if (_userDefinedNotifications == null)
            {
                return;
            }

            for (int i = 0; i < _userDefinedNotifications.DailyData.Length; i++)
            {
                if (TodayHasANotification(_userDefinedNotifications.DailyData[i]))
                {
                    // This cancels with today's day-of-week value, which is the id
                    // CreateNotifications gave this entry. The replacement is scheduled with no
                    // user data dictionary.
                    CancelNotification((int)DateTime.Now.DayOfWeek);
                    PostponeTodayNotification(_userDefinedNotifications.DailyData[i]);
                }
            }
        }

        private void PostponeTodayNotification(DailyNotificationData dailyData)
        {
            DateTime datetimeToPostPone = GetTimerToPostone(dailyData).GetDateTime();

            UTNotifications.Manager.Instance.ScheduleNotificationRepeating(datetimeToPostPone,
                SECONDS_IN_A_WEEK,
                _title.GetText(),
                _text.GetText(),
                (int)DateTime.Now.DayOfWeek,
                null,
                JALLEVIA_PROFILE);
        }

        private static bool TodayHasANotification(DailyNotificationData dailyData)
        {
            return dailyData.DayOfWeek == DateTime.Now.DayOfWeek;
        }

        private static TimerUtility GetTimerToPostone(DailyNotificationData dailyData)
        {
            // Casting back to DayOfWeek gives a number outside the named days, for example
            // Wednesday (3) becomes 10, and that number is what TimerUtility receives.
            return new TimerUtility(
                dailyOfWeek: (DayOfWeek)dailyData.DayOfWeek + 7,
                hour: dailyData.Hour,
                minutes: dailyData.Minutes);
        }
    }
}
