namespace UTNotifications
{
    public enum PushNotificationsProvider
        {
            APNS,
            FCM,
    #if !UTNOTIFICATIONS_FREE
            ADM,
            WNS
    #endif
        }
}
