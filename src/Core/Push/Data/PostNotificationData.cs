/*
 * Holds a serializable payload that pairs a notification guid and type with the current user id,
 * plus an EventArgs wrapper that passes a received notification to event handlers.
 */
using Core.Game.Data;
using System;
using UnityEngine;

namespace Core.Push.Data
{
    [Serializable]
    public struct PostNotificationData
    {
        public int userId;
        public string guid;
        public string type;

        public PostNotificationData(string guid, string notificationType)
        {
            // The user id is read once at construction, so a struct built before the account
            // changes keeps the earlier id.
            userId = AccountData.UserId;
            this.guid = guid;
            this.type = notificationType;
        }
    }

    public class ReceivedNotificationData : EventArgs
    {
        public UTNotifications.ReceivedNotification Notification;

        public ReceivedNotificationData(UTNotifications.ReceivedNotification notification)
        {
            Notification = notification;
        }
    }
}
