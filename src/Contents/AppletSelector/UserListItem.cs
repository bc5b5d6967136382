/*
 * Fills a row of the user management list from a User: name, icon and colours. It attaches exactly
 * one of two click behaviours. Locked users open the premium popup tagged ADD_USERS, and unlocked
 * users open the manage-user screen for that user. Unlike the dropdown row there is no selected
 * state, so every row gets a behaviour.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Login.Others;
using Core.Game.Login.Screens;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.AppletSelector
{
    public class UserListItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _userNameText;
        [SerializeField] private Image _userImage;
        [SerializeField] private Image _userImageBackground;
        [SerializeField] private Button _button;
        [SerializeField] private UserIconsScriptableObject _userIcons;
        [SerializeField] private Sprite _lockSprite;

        public void Init(User user, PremiumPopupController premiumPopupController, ManageUserSettingsScreen manageUserSettingsScreen, GameObject userPageObject)
        {
            _userNameText.text = user.name;
            // A null icon falls back to index 0. That same index picks the background colour in
            // SetColors.
            _userImage.sprite = user.isLocked ? _lockSprite : _userIcons.UserIcons[user.icon ?? 0];
            SetColors(user);
            SetButtonBehaviour(user, premiumPopupController, manageUserSettingsScreen, userPageObject);
        }

        private void SetButtonBehaviour(User user, PremiumPopupController premiumPopupController, ManageUserSettingsScreen manageUserSettingsScreen, GameObject userPageObject)
        {
            // Each Init adds a component, so initialising a row twice would make one click run
            // both handlers.
            if (user.isLocked)
            {
                gameObject.AddComponent<ShowPremiumPopUpSettingsButtonBehaviour>().Init(_button, premiumPopupController, PremiumPopupController.OriginalCallerType.ADD_USERS);
            }
            else
            {
                gameObject.AddComponent<UserListItemButtonBehaviour>().Init(_button, manageUserSettingsScreen, userPageObject, user);
            }
        }
        
        private void SetColors(User user)
        {
            // Near-transparent black (alpha 1/255) hides the background for locked users.
            // Otherwise the colour at the icon's index is used, with null treated as 0.
            _userImageBackground.color = user.isLocked ? 
                new Color(0.0f, 0.0f, 0.0f, 1.0f / 255.0f) : _userIcons.IconBackgroundColors[user.icon ?? 0];
            // Grey tints the lock sprite for locked users; unlocked users keep the image's
            // existing colour.
            _userImage.color = user.isLocked ? Color.grey : _userImage.color;
        }
    }
}
