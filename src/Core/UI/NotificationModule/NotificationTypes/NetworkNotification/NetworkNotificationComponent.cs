namespace Core.UI.NotificationModule.NotificationTypes.NetworkNotification {
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Network notification component
    /// </summary>
    public class NetworkNotificationComponent : NotificationComponent {
        /// <summary>
        /// Network error notification color
        /// </summary>
        private readonly Color32 NETWORK_ERROR_COLOR = new Color32(34, 34, 34, 255);

        /// <summary>
        /// Network available notification color
        /// </summary>
        private readonly Color32 NETWORK_AVAILABLE_COLOR = new Color32(85, 181, 89, 255);

        /// <summary>
        /// Build the network notification
        /// </summary>
        protected override void BuildNotification() {
            // The base BuildNotification is not called, so the priority colour is never used and
            // the panel colour depends only on the network state.
            var lNotification = (NetworkNotification)AttachedNotification;
            // Sets the translator id rather than the text field directly, so the translator
            // supplies the shown text.
            TextTranslatorComponent.Id = lNotification.Message;
            PanelImage.color = lNotification.IsNetworkError ? NETWORK_ERROR_COLOR : NETWORK_AVAILABLE_COLOR;
        }

        /// <summary>
        /// Check for network notification
        /// </summary>
        /// <param name="notification">Notification to check</param>
        /// <returns></returns>
        public override bool CanBuild(Notification notification) {
            return typeof(NetworkNotification) == notification.GetType();
        }
    }
}
