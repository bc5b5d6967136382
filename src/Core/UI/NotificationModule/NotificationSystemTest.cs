namespace Core.UI.NotificationModule {
    using NotificationTypes;
    using NotificationTypes.TranslatableNotification;
    using TranslationModule.Components;
    using UnityEngine;

    /// <summary>
    /// Test class
    /// </summary>
    public class NotificationSystemTest : MonoBehaviour {
        /// <summary>
        /// Notification count
        /// </summary>
        private int _notificationCount = 0;

        /// <summary>
        /// Adds a random notification in queue mode
        /// </summary>
        public void AddQueueNotification() {
            // randomValue and _notificationCount are not used to pick the notification; every call
            // shows the same fixed one.
            var randomValue = Random.Range(0, 2);

            Notification lCurrentNotification = new TranslatableNotification("S1", null, Notification.PriorityType.highest, 2.5f);

            // Overwrite mode removes every notification already on screen before showing this one.
            NotificationsSystem.Instance.ShowNotification(lCurrentNotification, NotificationsSystem.NotificationShowMethod.overwrite);
            _notificationCount++;
        }
    }
}
