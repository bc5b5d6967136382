/*
 * Shows the profile header for home and school-code accounts. Start hides the panel and shows the
 * logged user's name. For home accounts it also shows the user's icon and background colour. It
 * then fills the user switcher, either directly from the house's users or from an asynchronous
 * school-code request. The panel becomes visible only after DrawUsersList runs. LateUpdate closes
 * the dropdown on the next mouse release that did not come from the toggle itself.
 */
using System.Collections.Generic;
using Contents.UI.Others;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Game.Login.Others;
using Core.Premium.Popup;
using Core.TranslationModule.Components;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;
using UserManagementRequests = Core.Game.GameRequests.GameRequestsController.UserManagementRequests;

namespace Core.CityBuilder.UI
{
    public class B2CProfilePanel : MonoBehaviour
    {
        [SerializeField] private UsersScrollItem[] _userPanels;
        [SerializeField] private GameObject _loadingPanel;
        [SerializeField] private UserIconsScriptableObject _iconsLibrary;
        [SerializeField] private TextMeshProUGUI _userNameField;
        [SerializeField] private TextTranslator _contentsField;
        [SerializeField] private Image _userImageField;
        [SerializeField] private GameObject _usersDropDown;
        [SerializeField] private GameObject[] _disablingGameObjects;
        [SerializeField] private GameObject _addUserButton;
        [SerializeField] private ParentalPanelController _parentalPaneL;
        
        /// <summary>
        /// Filled only by the school-code response; it stays null for home accounts and is passed
        /// as-is to each user item.
        /// </summary>
        private AlleraLoginDataModel[] _alleraLoginDataModels;

        [SerializeField] private TransitionPanelController _transitionPanel;

        [SerializeField] private Button LogoutButton;
        [SerializeField] private GameObject _disconnectPanelContent;
        
        private bool _isUsersDropDownShown;
        
        /// <summary>
        /// Set when the dropdown toggles and cleared at the end of that frame's LateUpdate, so the
        /// release that caused the toggle does not close it again straight away.
        /// </summary>
        private bool _switchedThisFrame;
        private void Start()
        {
            // If house information or the logged user is missing, the panel stays hidden because
            // DrawUsersList never runs.
            gameObject.SetActive(false);
            LogoutButton.onClick.AddListener(OnLogoutClicked);

            var openTrainingSchoolCode = AlleraLoginData.SchoolCodeOption;
            if (AccountData.HouseInformation != null && AccountData.LoggedUser != null)
            {
                _userNameField.text = AccountData.User.name + " " + AccountData.User.surname;
                _contentsField.gameObject.SetActive(false);
                var accountUsers = new List<User>();
                if (!openTrainingSchoolCode)
                {
                    // GetValueOrDefault makes a user with no icon use index 0 of the icon and
                    // colour tables.
                    _userImageField.sprite = _iconsLibrary.UserIcons[AccountData.LoggedUser.icon.GetValueOrDefault()];
                    _userImageField.transform.parent.GetComponent<Image>().color = 
                        _iconsLibrary.IconBackgroundColors[AccountData.LoggedUser.icon.GetValueOrDefault()];
                    accountUsers = AccountData.HouseInformation.Users;
                    DrawUsersList(accountUsers);
                }
                else
                {
                    UserManagementRequests.GetAllSchoolCodeUsers(AlleraLoginData.AssignedSchoolCodeEmail,
                        (responseModel =>
                        {
                            _alleraLoginDataModels = responseModel.schoolCodes;
                            for (int i = 0; i < responseModel.schoolCodes.Length; i++)
                            {
                                accountUsers.Add(responseModel.schoolCodes[i].user);
                            }
                            DrawUsersList(accountUsers);
                        }));
                }
                // For school codes the list is filled later by the callback, so the count is not
                // used and the button always shows; for a home account, 2 users with MaxUsers 4
                // shows it and 4 of 4 hides it.
                var addUserButton = (openTrainingSchoolCode || accountUsers.Count < AccountData.HouseInformation.MaxUsers);
                _addUserButton.SetActive(addUserButton);
            }
        }

        
        private void OnLogoutClicked()
        {
            _disconnectPanelContent.SetActive(true);
        }

        private void DrawUsersList(List<User> accountUsers)
        {
            // Stops at the shorter of the panels and the users. Panel i always matches user i, and
            // the logged user's slot is left untouched; for example, users [A, self, B] fill
            // panels 0 and 2 and skip panel 1.
            for (int i = 0; i < _userPanels.Length && i < accountUsers.Count; i++)
            {
                User user = accountUsers[i];
                if (user.id != AccountData.LoggedUser.id)
                {
                    _userPanels[i].SetData(user,  _loadingPanel, _alleraLoginDataModels);
                }
            }

            // Shown only once the list is drawn, which for school codes happens when the request
            // returns.
            gameObject.SetActive(true);
        }

        public void SwitchUsersDropDownVisualState()
        {
            // Does nothing when the house has exactly one user and no room for more, for example 1
            // user with MaxUsers 1; with MaxUsers 2 it still toggles.
            if (AccountData.HouseInformation != null && AccountData.HouseInformation.Users.Count == 1 && AccountData.HouseInformation.Users.Count >= AccountData.HouseInformation.MaxUsers)
            {
                return;
            }
            _switchedThisFrame = true;
            _usersDropDown.SetActive(!_isUsersDropDownShown);
            if (!AlleraLoginData.SchoolCodeOption)
            {
                // Before the flag flips, opening hides these objects and closing shows them again;
                // school-code sessions leave them alone.
                foreach (GameObject disablingObject in _disablingGameObjects)
                {
                    disablingObject.SetActive(_isUsersDropDownShown);
                }   
            }
            _isUsersDropDownShown = !_isUsersDropDownShown;
        }

        private void LateUpdate()
        {
            // While the dropdown is open, any left-button release outside the toggling frame
            // closes it, including a release on the dropdown itself.
            if (_isUsersDropDownShown && !_switchedThisFrame && Input.GetMouseButtonUp(0))
            {
                SwitchUsersDropDownVisualState();
            }

            if (_switchedThisFrame)
            {
                _switchedThisFrame = false;
            }
        }
        
        private void OnDestroy()
        {
            LogoutButton.onClick.RemoveListener(OnLogoutClicked);
        }
    }
}
