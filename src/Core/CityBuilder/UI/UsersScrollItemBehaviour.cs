/*
 * Handles clicks on an unlocked user entry. SetButtonBehaviour stores the user and loading panel
 * and adds the click listener, and a click authenticates as that user with their stored password.
 * Success resets session state, stops the fair timer and loads that user's session scene
 * asynchronously. Failure hides the loading panel and shows an error notification for 2.5 seconds.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Fair;
using Core.Game.Login;
using UnityEngine;
using Core.Game.Data;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using UnityEngine.UI;

namespace Core.CityBuilder.UI
{
    public class UsersScrollItemBehaviour : MonoBehaviour
    {
        private Button _button;
        protected User _user;
        private GameObject _loadingPanel;
        public void SetButtonBehaviour(Button button, User user, GameObject loadingPanel)
        {
            _button = button;
            _user = user;
            _loadingPanel = loadingPanel;
            _button.onClick.AddListener(ButtonClicked);
        }

        /// <summary>
        /// Subclasses can override this and call SelectUser with a different user.
        /// </summary>
        protected virtual void ButtonClicked()
        {
            SelectUser(_user);
        }
        
        protected void SelectUser(User user)
        {
            // Shown before the request and hidden only on failure; on success it stays up while
            // the scene loads.
            _loadingPanel.SetActive(true);
            AuthenticationAPIHandler.AuthenticateUser(user, user.password, (result, response, request) =>
            {
                if (result)
                {
                    Others.SessionController.RebootState();
                    FairSessionTimerController.Instance.StopTimer(true);
                    Others.SceneLoader.LoadSceneAsync(Others.SessionController.GetSessionSceneToLoadForCurrentUser());
                }
                else
                {
                    _loadingPanel.SetActive(false);
                    NotificationsSystem.Instance.ShowNotification(new Notification("Authentication error, try it again later", Notification.PriorityType.extreme, 2.5f), NotificationsSystem.NotificationShowMethod.overwrite);
                }
            });
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonClicked);
        }
    }
}
