/*
 * Contract for a push notification service. Its commands schedule a notification, show one
 * immediately, cancel one by id or cancel all, and set up the predefined notifications. Its events
 * report scheduling success or failure, initialization, receipt and clicks.
 */
using System;
using CleanProject.Scripts.Core.Push.Structs;

namespace CleanProject.Scripts.Core.Push.Interfaces
{
    public interface IPushNotification
    {
        #region Commands

        void ScheduleNotification(NotificationData notificationData);
        void ImmediateNotification(NotificationData notificationData);
        void CancelNotification(int id);
        void CancelAllNotification();
        void CancelAwaitUntilPopup();
        void InitializePredefinedNotifications();
        bool IsInitialized();

        #endregion

        #region Events

        /// <summary>
        /// The events use plain EventHandler, so handlers receive EventArgs and must cast it to
        /// reach any notification payload.
        /// </summary>
        event EventHandler OnNotificationScheduled;
        event EventHandler OnNotificationFailedToSchedule;
        event EventHandler OnServiceInitialized;
        event EventHandler OnNotificationReceived;
        event EventHandler OnNotificationClicked;

        #endregion
    }
}
