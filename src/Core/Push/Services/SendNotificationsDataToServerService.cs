/*
 * Reports notification events to a server. Both handlers share an event-handler signature and cast
 * the event argument to ReceivedNotificationData. They then build a JSON body from the
 * notification's user data and send it to the same notifications path. Clicks go out as PUT and
 * receipts as POST. An HTTP error response is passed to ErrorManager.
 */
using System;
using System.Collections.Generic;
using Core.Others;
using Core.Push.Data;
using Core.Push.Services.Interfaces;
using UnityEngine;
using UnityEngine.Networking;
using UTNotifications;

namespace Core.Push.Services
{
    public class SendNotificationsDataToServerService : INotificationsDataToServer
    {
        public void SendNotificationClickedInfo(object sender, EventArgs notificationData)
        {
            // A direct cast, so an argument of any other EventArgs type throws
            // InvalidCastException before any request is made.
            var receivedNotificationData = (ReceivedNotificationData) notificationData;
            var notificationUploadHandler = GetNotificationUploadHandler(receivedNotificationData);
            
            // Same path and body as the received report, but sent as PUT rather than POST.
            RequestsController.SendPutRequest(RequestPaths.NotificationsPaths.POST_NOTIFICATIONS, notificationUploadHandler, true, response =>
            {
                if(response.isHttpError)
                {
                    ErrorManager.OnError(ErrorManager.ErrorType.httpError, "There was a problem on trying to send notification Data to server");
                }
            });
        }

        public void SendNotificationReceivedInfo(object sender, EventArgs notificationData)
        {
            var receivedNotificationData = (ReceivedNotificationData) notificationData;
            var notificationUploadHandler = GetNotificationUploadHandler(receivedNotificationData);
            
            RequestsController.SendPostRequest(RequestPaths.NotificationsPaths.POST_NOTIFICATIONS, notificationUploadHandler, true, response =>
            {
                if(response.isHttpError)
                {
                    ErrorManager.OnError(ErrorManager.ErrorType.httpError, "There was a problem on trying to send notification Data to server");
                }
            });
        }

        /// <summary>
        /// Serializes the post data with JsonUtility and wraps its UTF-8 bytes in a raw upload
        /// handler whose content type is JSON.
        /// </summary>
        private UploadHandler GetNotificationUploadHandler(ReceivedNotificationData receivedNotificationData)
        {
            ReceivedNotification receivedNotification = receivedNotificationData.Notification;
            
            string jsonData = JsonUtility.ToJson(GetPostData(receivedNotification.userData));
            var uploadHandlerRaw = new UploadHandlerRaw (System.Text.Encoding.UTF8.GetBytes (jsonData)) 
            {
                contentType = "application/json"
            };
            
            return uploadHandlerRaw;
        }
        
        /// <summary>
        /// Each missing key falls back to its own placeholder, and a null dictionary yields both
        /// placeholders; for example, user data holding only the GUID key gives that GUID paired
        /// with "Unknown Internal Id".
        /// </summary>
        private PostNotificationData GetPostData(IDictionary<string, string> userData)
        {
            if (userData != null)
            {
                if (!userData.TryGetValue("notifiction GUID", out var messageGuid))
                {
                    messageGuid = "Unknown GUID";
                }
                if (!userData.TryGetValue("notification Internal Id", out var notificationInternalId))
                {
                    notificationInternalId = "Unknown Internal Id";
                }
    
                return new PostNotificationData(messageGuid, notificationInternalId);
            }

            return new PostNotificationData("Unknown GUID", "Unknown Internal Id");
        }
    }
}
