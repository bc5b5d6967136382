/*
 * Declares the notification operations the game uses: initialize the service, set up notifications
 * at login (optionally with the user's own settings) or for B2C, schedule, fire immediately or
 * cancel by id or all at once, and record the user's accept or decline.
 */
using CleanProject.Scripts.Core.Push.Data;
using CleanProject.Scripts.Core.Push.Structs;

namespace Core.Push.Services.Interfaces
{
    /// <summary>
    /// Schedules the game's local notifications for the signed-in user.
    /// </summary>
    public interface INotificationService
    {
        void InitializeNotificationsOnLogin(UserDefinedNotificationsData userDefinedNotifications = null);
        void InitializeB2CNotifications();
        void ScheduleNotification(NotificationData notificationData);
        void ImmediateNotification(NotificationData notificationData);
        void CancelAllNotification();
        void CancelNotification(int id);
        void InitializeService();
        void AcceptNotifications();
        void DeclineNotifications();
        void CancelAwaitUntilIOSPopup();
        bool IsInitialized();
    }
}
