/*
 * Sends local notifications through the UTNotifications manager singleton and passes on what the
 * manager reports back. InitializeNotificationService attaches the received and clicked handlers
 * and starts the manager. Each incoming notification is wrapped, reported to the server service,
 * and then raised as an event. Scheduling uses the notification's internal id type as the
 * notification id, so cancelling by that id targets it. Protected helpers cancel fixed groups of
 * ids for subclasses to use before they schedule again.
 */
using CleanProject.Scripts.Core.Push.Interfaces;
using CleanProject.Scripts.Core.Push.Persistance;
using CleanProject.Scripts.Core.Push.Structs;
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Push.Data;
using Core.Push.Services;
using Core.Push.Services.Interfaces;

namespace CleanProject.Scripts.Core.Push.Implementations
{
    public class BaseNotificationsImplementation : IPushNotification
    {
        public event EventHandler OnNotificationScheduled;
        public event EventHandler OnNotificationFailedToSchedule;
        public event EventHandler OnServiceInitialized;
        public event EventHandler OnNotificationReceived;
        public event EventHandler OnNotificationClicked;
        
        protected const string JALLEVIA_PROFILE = "jallevia";
        private const int SECONDS_IN_A_MINUTE = 60;
        /// <summary>
        /// Shared by both incoming-notification handlers below and created together with the
        /// instance.
        /// </summary>
        private readonly INotificationsDataToServer _sendNotificationDataToServerService = new SendNotificationsDataToServerService();
        private CancellationTokenSource _cancelTokenSource;

        public bool IsInitialized()
        {
            // Reads the manager's own flag, which is shared by every instance of this class.
            return UTNotifications.Manager.Instance.Initialized;
        }
        
        public void ScheduleNotification(NotificationData notificationData)
        {
            // Minutes are converted to seconds for the manager, so 90 minutes becomes 5400. Values
            // above int.MaxValue / 60, about 35.8 million minutes, overflow in the unchecked
            // multiplication.
            UTNotifications.Manager.Instance.ScheduleNotification(
                notificationData.MinutesToSchedule * SECONDS_IN_A_MINUTE, 
                notificationData.Title, 
                notificationData.Text,
                (int)notificationData.InternalIdType,
                notificationData.ImageDictionary,
                JALLEVIA_PROFILE);
        }

        public virtual void ImmediateNotification(NotificationData notificationData)
        {
            // Posts the notification at once and ignores MinutesToSchedule.
            UTNotifications.Manager.Instance.PostLocalNotification(
                notificationData.Title, 
                notificationData.Text, 
                (int) notificationData.InternalIdType,
                notificationData.ImageDictionary,
                JALLEVIA_PROFILE);
        }

        public virtual void CancelNotification(int id)
        {
            UTNotifications.Manager.Instance.CancelNotification(id);
        }

        public virtual void CancelAllNotification()
        {
            UTNotifications.Manager.Instance.CancelAllNotifications();
        }
        
        /// <summary>
        /// Contains no await, so it runs to completion synchronously before it returns.
        /// </summary>
        public async void InitializeNotificationService()
        {
            // Only the instance that finds the manager uninitialized attaches its handlers. An
            // instance that calls this later gets no received or clicked events through its own
            // handlers.
            if (!UTNotifications.Manager.Instance.Initialized)
            {
                UTNotifications.Manager.Instance.OnNotificationClicked += NotificationClicked;
                UTNotifications.Manager.Instance.OnNotificationsReceived += NotificationReceived;
                UTNotifications.Manager.Instance.Initialize(true);
            }

            // Raised whether or not Initialize was called here, and straight after that call
            // rather than on any completion signal from the manager.
            OnServiceInitialized?.Invoke(this, EventArgs.Empty);
        }

        public void CancelAwaitUntilPopup()
        {
        }

        private void ServiceInitialized()
        {
        }
        
        ~BaseNotificationsImplementation()
        {
            UTNotifications.Manager.Instance.OnNotificationClicked -= NotificationClicked;
            UTNotifications.Manager.Instance.OnNotificationsReceived -= NotificationReceived;
        }
        
        /// <summary>
        /// An empty list does nothing. Each item is reported to the server before the local event
        /// fires; passing ReceivedNotificationData as event args requires it to derive from
        /// EventArgs.
        /// </summary>
        private void NotificationReceived(IList<UTNotifications.ReceivedNotification> receivednotifications)
        {
            for (var i = 0; i < receivednotifications.Count; i++)
            {
                var receivedNotificationData = new ReceivedNotificationData(receivednotifications[i]);
                _sendNotificationDataToServerService.SendNotificationReceivedInfo(this, receivedNotificationData);
                OnNotificationReceived?.Invoke(this, receivedNotificationData);
            }
        }

        private void NotificationClicked(UTNotifications.ReceivedNotification clickednotification)
        {
            var receivedNotificationData = new ReceivedNotificationData(clickednotification);
            _sendNotificationDataToServerService.SendNotificationClickedInfo(this, receivedNotificationData);
            OnNotificationClicked?.Invoke(this, receivedNotificationData);
        }

        protected void CancelUserDefinedNotifications()
        {
            NotificationsPersistanceService notificationsPersistanceService = new NotificationsPersistanceService();

            // Ids 0 to 6 are cancelled only while a saved user-defined schedule exists.
            // DeleteUserDefinedNotifications must therefore run after this call, or these seven
            // ids are left untouched.
            if (notificationsPersistanceService.UserHasDefinedNotifications())
            {
                CancelNotification(0);
                CancelNotification(1);
                CancelNotification(2);
                CancelNotification(3);
                CancelNotification(4);
                CancelNotification(5);
                CancelNotification(6);
            }
        }

        protected void CancelDailyNotifications()
        {
            // The four ids 200 to 203 are cancelled every time, with no check.
            CancelNotification(200);
            CancelNotification(201);
            CancelNotification(202);
            CancelNotification(203);
        }

        /// <summary>
        /// Empty here; DefaultNotificationsImplementation overrides both methods to cancel and
        /// reschedule.
        /// </summary>
        public virtual void InitializePredefinedNotifications()
        {
        }

        public virtual void InitializePredefinedNotificationsForB2C()
        {
        }
    }
}
