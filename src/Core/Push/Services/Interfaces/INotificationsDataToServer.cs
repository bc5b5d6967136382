/*
 * Both methods match the EventHandler signature, so they can subscribe directly to notification
 * events.
 */
using System;
using CleanProject.Scripts.Core.Push.Structs;

namespace Core.Push.Services.Interfaces
{
    public interface INotificationsDataToServer
    {
        void SendNotificationClickedInfo(object sender, EventArgs notificationData);
        void SendNotificationReceivedInfo(object sender, EventArgs notificationData);
    }
}
