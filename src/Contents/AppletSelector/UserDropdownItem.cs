/*
 * Fills one row of the user dropdown from a User: name, icon or lock sprite, and colours. It then
 * attaches a click behaviour based on whether the user is locked and selected. The selected user
 * moves to the top of the list and keeps its row colour; unselected rows are tinted. Unlocked
 * unselected rows switch user on click, and locked unselected rows open the premium popup. The
 * selected row gets no click behaviour.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Login.Others;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.AppletSelector
{
    public class UserDropdownItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _userNameText;
        [SerializeField] private Image _userImage;
        [SerializeField] private Image _userImageBackground;
        [SerializeField] private Button _button;
        [SerializeField] private UserIconsScriptableObject _userIcons;
        [SerializeField] private Sprite _lockSprite;
        [SerializeField] private Image _rowImage;
        /// <summary>
        /// Light purple tint (RGB 221, 217, 241, fully opaque) applied only to unselected rows.
        /// </summary>
        private readonly Color32 NON_SELECTED_COLOR = new Color32(221, 217, 241, 255);

        public void Init(User user, PremiumPopupController premiumPopupController, bool isSelected, GameObject loadingPanel)
        {
            if (isSelected)
            {
                // If more than one row is marked selected, each later one moves ahead of the
                // earlier ones, so the last one initialised ends up first.
                transform.SetAsFirstSibling();
            }
            
            _userNameText.text = user.name;
            // A null icon falls back to index 0. The same index is used for IconBackgroundColors,
            // so both lists must line up: icon 3 uses sprite 3 and background colour 3.
            _userImage.sprite = user.isLocked ? _lockSprite : _userIcons.UserIcons[user.icon ?? 0];

            SetColors(user, isSelected);
            SetButtonBehaviour(user, isSelected, premiumPopupController, loadingPanel);
        }

        private void SetColors(User user, bool isSelected)
        {
            if (!isSelected)
            {
                _rowImage.color = NON_SELECTED_COLOR;
            }
            // Locked users get a black background with alpha 1/255, which is practically
            // invisible, and a grey icon tint. Unlocked users keep the image's current colour.
            _userImageBackground.color = user.isLocked ? new Color(0.0f, 0.0f, 0.0f, 1.0f / 255.0f) : _userIcons.IconBackgroundColors[user.icon ?? 0];
            _userImage.color = user.isLocked ? Color.grey : _userImage.color;
        }
        
        private void SetButtonBehaviour(User user, bool isSelected, PremiumPopupController premiumPopupController,
            GameObject loadingPanel)
        {
            // A selected row, locked or not, fails both checks and gets no added behaviour.
            if (!user.isLocked && !isSelected)
            {
                gameObject.AddComponent<UserDropdownItemNotSelectedButtonBehaviour>().Init(_button, user, loadingPanel);
                return;
            }
            if (user.isLocked && !isSelected)
            {
                gameObject.AddComponent<ShowPremiumPopUpSettingsButtonBehaviour>().Init(_button, premiumPopupController,PremiumPopupController.OriginalCallerType.ADD_USERS);
            }
        }
    }
}
