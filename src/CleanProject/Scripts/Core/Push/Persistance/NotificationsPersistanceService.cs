/*
 * Stores the user's custom notification schedule as JSON and the accept or decline choice as an
 * int in PlayerPrefs; nothing here calls PlayerPrefs.Save.
 */
using CleanProject.Scripts.Core.Push.Data;
using CleanProject.Scripts.Core.Push.Interfaces;
using UnityEngine;

namespace CleanProject.Scripts.Core.Push.Persistance
{
    public class NotificationsPersistanceService : IPersistance
    {
        public void SaveUserDefinedNotification(UserDefinedNotificationsData userDefinedNotificationsData)
        {
            var jsonData = JsonUtility.ToJson(userDefinedNotificationsData);
            // Overwrites any earlier schedule stored under the same key.
            PlayerPrefs.SetString("userDefinedNotifications", jsonData);
        }

        public UserDefinedNotificationsData GetUserDefinedNotifications()
        {
            // Returns null, not an empty object, when nothing has been saved.
            if (!UserHasDefinedNotifications())
                return null;
            
            var jsonData = PlayerPrefs.GetString("userDefinedNotifications");
            
            return JsonUtility.FromJson<UserDefinedNotificationsData>(jsonData);
        }

        public void DeleteUserDefinedNotifications()
        {
            if (PlayerPrefs.HasKey("userDefinedNotifications"))
            {
                PlayerPrefs.DeleteKey("userDefinedNotifications");
            }
        }

        public bool UserHasDefinedNotifications()
        {
            return PlayerPrefs.HasKey("userDefinedNotifications");
        }

        /// <summary>
        /// A missing key reads as 0, so a user who never made a choice counts as not accepted.
        /// </summary>
        public bool UserAcceptedNotifications() => PlayerPrefs.GetInt("userAcceptedNotifications") == 1;

        public void SetAcceptNotifications()
        {
            PlayerPrefs.SetInt("userAcceptedNotifications", 1);
        }

        public void SetDeclineNotifications()
        {
            PlayerPrefs.SetInt("userAcceptedNotifications", 0);
        }
    }
}
