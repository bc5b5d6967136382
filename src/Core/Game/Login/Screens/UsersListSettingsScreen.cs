/*
 * Lists the household's users as cloned item rows and shows an add-user button while there is room
 * for more. Rows are built from AccountData on each enable and destroyed on disable. Choosing a
 * user sets ManageUserSettingsScreen.TargetUser before activating that screen, so it opens in edit
 * mode.
 */
using System.Collections.Generic;
using System.Linq;
using Contents.AppletSelector;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Premium.Popup;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class UsersListSettingsScreen: MonoBehaviour
    {
        [SerializeField] private UserListItem _userPanelPrefab;
        [SerializeField] private UserSettingsAddUserButton _addUserButton;
        [SerializeField] private ManageUserSettingsScreen _manageUserScreen;
        [SerializeField] private GameObject _pageAddUser;
        [SerializeField] private PremiumPopupController _premiumPopupController;
        private UserListItem[] _userListItems;
        private void SelectUser(User user)
        {
            ManageUserSettingsScreen.TargetUser = user;
            _manageUserScreen.gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            // Without house data or a logged-in user nothing is built and _userListItems stays
            // null, which OnDisable checks for.
            if (AccountData.HouseInformation == null || AccountData.LoggedUser == null)
            {
                return;
            }

            var users = AccountData.HouseInformation.Users;
            _userListItems = new UserListItem[users.Count];
            SetUsersButtonsInfo(users);

            // Example: 3 users with MaxUsers 4 shows the button; 4 users hides it.
            bool isAllow = users.Count < AccountData.HouseInformation.MaxUsers;
            _addUserButton.gameObject.SetActive(isAllow);
            _addUserButton.Init(_pageAddUser, gameObject, _premiumPopupController);
        }

        private void SetUsersButtonsInfo(List<User> users)
        {
            // The loop stops at MaxUsers; with 5 users and MaxUsers 4, the fifth slot stays null
            // and OnDisable skips it.
            for (int i = 0; i < _userListItems.Length && i < AccountData.HouseInformation.MaxUsers; i++)
            {
                var user = users[i];
                _userListItems[i] = Instantiate(_userPanelPrefab, _userPanelPrefab.transform.parent);
                // Places each row at sibling position i so the rows follow the users' order.
                _userListItems[i].transform.SetSiblingIndex(i);
                _userListItems[i].Init(user, _premiumPopupController, _manageUserScreen, gameObject);
                _userListItems[i].gameObject.SetActive(true);
            }
        }

        private void OnDisable()
        {
            if (_userListItems == null) return;
            foreach (UserListItem userListItem in _userListItems)
            {
                if (userListItem == null) continue;
                Destroy(userListItem.gameObject);
            }
            _userListItems = null;
        }
    }
}
