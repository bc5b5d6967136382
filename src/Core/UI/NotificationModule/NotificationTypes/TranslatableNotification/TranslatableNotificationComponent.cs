namespace Core.UI.NotificationModule.NotificationTypes.TranslatableNotification {
    using Core.UI.NotificationModule;

    /// <summary>
    /// Translatable notification Core.UI.NotificationModule.Components
    /// </summary>
    public class TranslatableNotificationComponent : NotificationComponent {
        /// <summary>
        /// Update translatable notification building
        /// </summary>
        protected override void BuildNotification() {
            // The base call sets the message and priority colour first, then the translated text
            // replaces the message on the same text.
            base.BuildNotification();

            // This cast is valid because CanBuild only accepts exactly TranslatableNotification.
            var lNotification = (TranslatableNotification)AttachedNotification;
            TextTranslatorComponent.SetImmediate(lNotification.Id, lNotification.Parameters);
        }

        /// <summary>
        /// Check if the current builder can build the given notification
        /// </summary>
        /// <param name="notification">Notification instance to test</param>
        /// <returns>True if compatible, otherwise false</returns>
        public override bool CanBuild(Notification notification) {
            return notification.GetType() == typeof(TranslatableNotification);
        }
    }
}
