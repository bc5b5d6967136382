/*
 * Picks the settings page add-user button's behaviour by subscription. Premium accounts switch
 * from the users page to the add-user page. Other accounts see the premium popup tagged ADD_USERS.
 */
using Core.Game.Data;
using Core.Premium.Popup;
using MyBox;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletSelector
{
    public class UserSettingsAddUserButton : MonoBehaviour
    {
        [SerializeField] private Button _button;

        public void Init(GameObject pageAddUser,GameObject pageUsers, PremiumPopupController premiumPopupController)
        {
            // Subscription is read without a null check here, so it must be set before Init.
            if (AccountData.Subscription.IsPremium)
            {
                gameObject.AddComponent<UserSettingsAddUserPremiumButtonBehaviour>().Init(_button, pageAddUser, pageUsers);
            }
            else
            {
                gameObject.AddComponent<ShowPremiumPopUpSettingsButtonBehaviour>().Init(_button, premiumPopupController, PremiumPopupController.OriginalCallerType.ADD_USERS);
            }
        }
    }
}
