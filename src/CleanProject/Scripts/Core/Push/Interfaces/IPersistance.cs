/*
 * Storage contract for user-defined notification data and for the user's accept or decline choice,
 * with save, read, delete and existence checks.
 */
using CleanProject.Scripts.Core.Push.Data;

namespace CleanProject.Scripts.Core.Push.Interfaces
{
    public interface IPersistance
    {
        void SaveUserDefinedNotification(UserDefinedNotificationsData userDefinedNotificationsData);
        void DeleteUserDefinedNotifications();
        bool UserHasDefinedNotifications();
        bool UserAcceptedNotifications();
        void SetAcceptNotifications();
        void SetDeclineNotifications();
        UserDefinedNotificationsData GetUserDefinedNotifications();
    }
}
