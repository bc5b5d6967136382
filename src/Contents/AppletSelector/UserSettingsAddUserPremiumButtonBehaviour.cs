/*
 * Click handler for premium accounts that swaps the settings page from the users list to the
 * add-user page. The button and both pages come through Init because the component is added at
 * runtime. The listener is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletSelector{
 public class UserSettingsAddUserPremiumButtonBehaviour : MonoBehaviour
 {
     private Button _button;
     private GameObject _pageAddUser;
     private GameObject _pageUsers;

     public void Init(Button button, GameObject pageAddUser, GameObject pageUsers)
     {
         _button = button;
         _pageAddUser = pageAddUser;
         _pageUsers = pageUsers;
         _button.onClick.AddListener(OnButtonClicked);
     }

     private void OnButtonClicked()
     {
         _pageAddUser.SetActive(true);
         _pageUsers.SetActive(false);
     }

     private void OnDestroy()
     {
         _button.onClick.RemoveListener(OnButtonClicked);
     }
 }   
}
