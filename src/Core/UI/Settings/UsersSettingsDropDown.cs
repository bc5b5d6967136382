using System.Collections.Generic;
using System.Linq;
using Contents.AppletSelector;
using Core.Game.Data;
using Core.Game.Login.Others;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;


namespace Core.UI.Settings
{
	/// <summary>
	/// Handles the Settings User Selector
	/// </summary>
	public class UsersSettingsDropDown : MonoBehaviour
	{
        
        #region "Serialized fields"

        [SerializeField] UserDropdownItem[] _userPanels;
		[SerializeField] GameObject _loadingPanel;
		[SerializeField] UserIconsScriptableObject _iconsLibrary;
		[SerializeField] Image _userImageField;
	    [SerializeField] GameObject _usersDropDown;
		[SerializeField] UserDropdownAddUserButton _addUserButton;
        
		[SerializeField] PremiumPopupController _premiumPopupController;

        #endregion

        #region "Private variables"

		private readonly Color32 NON_SELECTED_COLOR = new Color32(221, 217, 241, 255);
        bool _isUsersDropDownShown;
	    
        #endregion

        /// <summary>
        /// Fills the panels each time the object is enabled. If the house or the logged-in user is
        /// missing, the dropdown deactivates itself.
        /// </summary>
        void OnEnable()
		{
			if (AccountData.HouseInformation != null && AccountData.LoggedUser != null)
			{
                // A null icon falls back to index 0. The icon value must be within the range of
                // both UserIcons and IconBackgroundColors.
                _userImageField.sprite = _iconsLibrary.UserIcons[AccountData.LoggedUser.icon.GetValueOrDefault()];

                _userImageField.transform.parent.GetComponent<Image>().color = _iconsLibrary.IconBackgroundColors[AccountData.LoggedUser.icon.GetValueOrDefault()];
                List<Core.Game.Entities.UserManagement.User> users = AccountData.HouseInformation.Users;
				// Panels beyond users.Count are deactivated here, so a panel activated earlier
				// does not stay active.
				for (int i = 0; i < _userPanels.Length; i++)
				{
					if (i < users.Count)
					{
						//Init the users panels with the panels of the user login
						var user = users[i];
						bool itsMe = user.id == AccountData.LoggedUser.id;
						_userPanels[i].gameObject.SetActive(true);
						_userPanels[i].Init(user, _premiumPopupController, itsMe, _loadingPanel);

						_addUserButton.Init(_premiumPopupController);
						// The add button is shown only while the house has fewer users than
						// MaxUsers. For example, with 3 users and a MaxUsers of 4, it stays
						// visible.
						_addUserButton.gameObject.SetActive(users.Count < AccountData.HouseInformation.MaxUsers);
					}
					else
					{
						_userPanels[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	    
        /// <summary>
        /// Switches the visual state of the dropdown with all the users (hidden/visible)
        /// </summary>
	    public void SwitchUsersDropDownVisualState()
	    {
		    // The shown state is tracked in a field rather than read from the object, so
		    // activating _usersDropDown from outside puts them out of step.
		    _usersDropDown.SetActive(!_isUsersDropDownShown);
		    _isUsersDropDownShown = !_isUsersDropDownShown;
	    }
    }
}
