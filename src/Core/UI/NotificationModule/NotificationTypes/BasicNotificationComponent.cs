namespace Core.UI.NotificationModule.NotificationTypes {
    /// <summary>
    /// Basic notification Core.UI.NotificationModule.Components
    /// </summary>
    public class BasicNotificationComponent : NotificationComponent {
        /// <summary>
        /// Check if the current builder can build the given notification
        /// </summary>
        /// <param name="notification">Notification instance to test</param>
        /// <returns>True if compatible, otherwise false</returns>
        public override bool CanBuild(Notification notification) {
            // The exact type check excludes subclasses, so only plain Notification objects use
            // this builder.
            return notification.GetType() == typeof(Notification);
        }
    }
}
