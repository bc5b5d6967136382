// Stand-in for UTNotifications' manager (a local and push notifications plug-in): keeps the
// notifications it is asked to post or schedule; the device never shows them.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
        public string text;
        public int id;
        public IDictionary<string, string> userData;
        public string notificationProfile;

        public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            this.title = title;
            this.text = text;
            this.id = id;
            this.userData = userData;
            this.notificationProfile = notificationProfile;
        }
    }

    public class Manager
    {
        /// <summary>A notification as the plug-in keeps it: when it first fires and how often it repeats (0: once).</summary>
        public class Scheduled
        {
            public DateTime FireTime;
            public int IntervalSeconds;
            public ReceivedNotification Notification;
        }

        private static Manager _instance;
        public static Manager Instance => _instance ?? (_instance = new Manager());

        public readonly List<Scheduled> Notifications = new List<Scheduled>();
        public bool Initialized { get; private set; }

        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        /// <summary>
        /// Every argument is ignored and true always comes back, whereas the plug-in reports false
        /// when it cannot initialize.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        /// <summary>
        /// Nothing is shown and OnNotificationsReceived is not raised; the entry only waits in
        /// Notifications until cancelled, while the plug-in displays it at once.
        /// </summary>
        public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) =>
            Add(DateTime.Now, 0, title, text, id, userData, notificationProfile);

        /// <summary>
        /// The entry is kept even after FireTime passes and never fires, unlike the plug-in, which
        /// shows it on the device at that time.
        /// </summary>
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) =>
            Add(DateTime.Now.AddSeconds(triggerInSeconds), 0, title, text, id, userData, notificationProfile);

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) =>
            Add(triggerDateTime, 0, title, text, id, userData, notificationProfile);

        public void ScheduleNotificationRepeating(DateTime firstTriggerDateTime, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) =>
            Add(firstTriggerDateTime, intervalSeconds, title, text, id, userData, notificationProfile);

        public void CancelNotification(int id) => Notifications.RemoveAll(n => n.Notification.id == id);

        public void CancelAllNotifications() => Notifications.Clear();

        /// <summary>What the device reports when notifications arrive or one is tapped.</summary>
        public void Receive(IList<ReceivedNotification> notifications) => OnNotificationsReceived?.Invoke(notifications);
        public void Click(ReceivedNotification notification) => OnNotificationClicked?.Invoke(notification);

        private void Add(DateTime time, int interval, string title, string text, int id, IDictionary<string, string> userData, string profile)
        {
            CancelNotification(id);
            Notifications.Add(new Scheduled { FireTime = time, IntervalSeconds = interval, Notification = new ReceivedNotification(title, text, id, userData, profile) });
        }
    }
}
