/*
 * Click handler on an unlocked, unselected dropdown row that switches to that user. It shows the
 * loading panel and authenticates with the user's stored password. On success it loads the
 * settings menu scene; on failure it reports an HTTP error through ErrorManager.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Contents.AppletSelector
{
    public class UserDropdownItemNotSelectedButtonBehaviour : MonoBehaviour
    {
        private Button _button;
        private User _user;
        private GameObject _loadingPanel;

        public void Init(Button button, User user, GameObject loadingPanel)
        {
            _button = button;
            _user = user;
            _loadingPanel = loadingPanel;
            _button.onClick.AddListener(SelectUser);
        }

        private void SelectUser()
        {
            // The panel is shown before the request starts, so it stays visible while the
            // asynchronous callback is pending.
            _loadingPanel.SetActive(true);
            AuthenticationAPIHandler.AuthenticateUser(_user, _user.password,
                (result, response, request) =>
                {
                    if (result)
                    {
                        // Loads through Unity's SceneManager directly, unlike the scene manager
                        // class, which goes through SceneLoader.
                        SceneManager.LoadScene("UI_AppletSelector_SettingsMenu");
                    }
                    else
                    {
                        ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Unable to authenticate user");
                    }
                });
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(SelectUser);
        }
    }
}
