/*
 * Picks the dropdown add-user button's behaviour when Init runs, based on the subscription.
 * Premium accounts get a component that switches to the add-user page. Other accounts get one that
 * opens the premium popup tagged ADD_USERS. Both receive the same serialized button.
 */
using Core.Others;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;
using Core.Game.Data;

namespace Contents.AppletSelector
{
    public class UserDropdownAddUserButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _pageAddUserObject;
        [SerializeField] private GameObject _userManagerObject;
        [SerializeField] private GameObject _usersMenuObject;
        [SerializeField] private GameObject _backgroundObject;

        public void Init(PremiumPopupController premiumPopupController)
        {
            // AccountData.Subscription must be set before Init. Each Init call adds another
            // component, so calling it twice would make one click run two handlers.
            if (AccountData.Subscription.IsPremium)
            {
                gameObject.AddComponent<UserDropdownAddUserButtonBehaviour>().Init(_button, _pageAddUserObject,
                    _userManagerObject, _usersMenuObject, _backgroundObject);
            }
            else
            {
                gameObject.AddComponent<ShowPremiumPopUpSettingsButtonBehaviour>().Init(_button, premiumPopupController,
                    PremiumPopupController.OriginalCallerType.ADD_USERS);
            }
        }
    }
}
