/*
 * String keys and fallback values for notification storage and notification identifiers.
 */
namespace CleanProject.Scripts.Core.Push.Constants
{
    public static class NotificationsConstants
    {
        /// <summary>
        /// Changing any of these strings changes the key or value that is written and looked up, so
        /// data saved under the old text is no longer matched.
        /// </summary>
        public const string USER_DEFINED_NOTIFICATIONS = "userDefinedNotifications";
        public const string USER_ACCEPTED_NOTIFICATIONS = "userAcceptedNotifications";

        public const string NOTIFICATION_GUID = "notifiction GUID";
        public const string NOTIFICATION_INTERNAL_ID = "notification Internal Id";

        public const string UNKNOWN_GUID = "Unknown GUID";
        public const string UNKNOWN_INTERNAL_ID = "Unknown Internal Id";
    }
}
