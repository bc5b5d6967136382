namespace Core.UI.NotificationModule {
    using System;
    using NotificationTypes;
    using UnityEngine;
    using UnityEngine.Assertions;

    /// <summary>
    /// Check the available UINotificationBuilders and outputs the instances of the notifications Core.UI.NotificationModule.Components
    /// </summary>
    public class NotificationComponentFactory : MonoBehaviour {
        /// <summary>
        /// Notification builders list
        /// </summary>
        [SerializeField] private NotificationComponent[] _notificationBuilders;

        /// <summary>
        /// Construct a notification UI
        /// </summary>
        /// <param name="notification">Notification to create</param>
        /// <param name="parent">Parent gameobject transform</param>
        /// <returns>Notification Core.UI.NotificationModule.Components instance</returns>
        /// <exception cref="Exception">No ugi notification builder found</exception>
        public NotificationComponent Construct(Notification notification, Transform parent = null) {
            // The builders are tried in inspector order and the first match wins, so a more
            // specific builder must come before a more general one.
            var lBuilder = GetFirstCompatibleNotificationBuilder(notification);

            if(lBuilder == null) {
                // A notification type with no matching builder is an error, not a silent skip.
                throw new Exception("Unable to find any notification builder for notification type: " + notification.GetType());
            }

            // The builder is a prefab; it is cloned under the parent and activated before Init, so
            // Awake has already cached its components when BuildNotification runs.
            var lInstance = Instantiate(lBuilder, parent);

            lInstance.gameObject.SetActive(true);
            lInstance.Init(notification);

            return lInstance;
        }

        /// <summary>
        /// Check for the firs compatible notification
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        private NotificationComponent GetFirstCompatibleNotificationBuilder(Notification notification) {
            NotificationComponent lCompatibleBuilder = null;

            for(var i = 0; i < _notificationBuilders.Length; i++) {
                if(_notificationBuilders[i].CanBuild(notification)) {
                    lCompatibleBuilder = _notificationBuilders[i];
                    break;
                }
            }

            return lCompatibleBuilder;
        }
    }
}
