/*
 * Fills one user entry in the profile switcher. SetData activates the entry, shows the name and
 * attaches a click behaviour chosen by account type and lock state. School accounts get the school
 * behaviour with the school-code data, and the icon is not changed. Home accounts show a lock
 * sprite on grey for locked users, or the user's own icon and colour otherwise, with a locked or
 * normal behaviour to match.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Game.Login.Others;
using Core.Premium.Popup;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.UI
{
    public class UsersScrollItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private TextMeshProUGUI _userNameText;
        [SerializeField] private Button _button;
        [SerializeField] private UserIconsScriptableObject _iconsLibrary;
        [SerializeField] private Sprite _lockSprite;
        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private ParentalPanelController _parentalPanelController;

        private GameObject _loadingPanel;
        private User _user;

        public void SetData(User user, GameObject loadingPanel, AlleraLoginDataModel[] alleraLoginDataModels)
        {
            gameObject.SetActive(true);
            _user = user;
            _loadingPanel = loadingPanel;
            _userNameText.text = _user.name;
            // Each SetData call adds a further behaviour component to this object, alongside any
            // added before.
            if (!Game.Data.AccountData.IsHomeAccount)
            {
                gameObject.AddComponent<UsersScrollItemSchoolBehaviour>()
                    .SetButtonBehaviour(_button, _user, _loadingPanel, alleraLoginDataModels);
                return;
            }

            // A user with no icon falls back to index 0 of the icon and colour tables.
            _icon.sprite = _user.isLocked ? _lockSprite : _iconsLibrary.UserIcons[_user.icon.GetValueOrDefault()];
            _backgroundImage.color = _user.isLocked ? Color.gray : _iconsLibrary.IconBackgroundColors[_user.icon.GetValueOrDefault()] ;
            
            if (_user.isLocked)
            {
                // The lock sprite is drawn at 80% scale; nothing here sets the scale back.
                _icon.rectTransform.localScale = Vector3.one * 0.8f;
                gameObject.AddComponent<UsersScrollItemLockedBehaviour>()
                    .SetButtonBehaviour(_button, _premiumPopupController, _parentalPanelController);
                return;
            }

            gameObject.AddComponent<UsersScrollItemBehaviour>()
                .SetButtonBehaviour(_button, _user, _loadingPanel);
        }
    }
}
