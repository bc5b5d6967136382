/*
 * Click handler for an unlocked row in the user list. It stores the row's user in the static
 * ManageUserSettingsScreen.TargetUser, then shows that screen and hides the user page.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Login.Screens;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletSelector
{
    public class UserListItemButtonBehaviour : MonoBehaviour
    {
        private Button _button;
        private ManageUserSettingsScreen _manageUserSettingsScreen;
        private GameObject _userPageObject;
        private User _user;

        public void Init(Button button, ManageUserSettingsScreen manageUserSettingsScreen, GameObject userPageObject, User user)
        {
            _button = button;
            _manageUserSettingsScreen = manageUserSettingsScreen;
            _userPageObject = userPageObject;
            _user = user;
            _button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            // Assigned before the screen is activated, so anything that runs when the screen is
            // enabled sees this user. Because it is static, only one target user exists at a time
            // across all rows.
            ManageUserSettingsScreen.TargetUser = _user;
            _manageUserSettingsScreen.gameObject.SetActive(true);
            _userPageObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClicked);
        }
    }
}
