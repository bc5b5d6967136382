/*
 * Click handler for the premium add-user button in the user dropdown. It shows the add-user page
 * and hides the user manager, users menu and background objects. Its references come through Init
 * rather than serialization because UserDropdownAddUserButton adds it at runtime. The listener
 * added in Init is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletSelector{
 public class UserDropdownAddUserButtonBehaviour : MonoBehaviour
 {
     private Button _button;
     private GameObject _pageAddUserObject;
     private GameObject _userManagerObject;
     private GameObject _usersMenuObject;
     private GameObject _backgroundObject;

     public void Init(Button button, GameObject pageAddUserObject, GameObject userManagerObject, GameObject usersMenuObject, GameObject backgroundObject)
     {
         _button = button;
         _pageAddUserObject = pageAddUserObject;
         _userManagerObject = userManagerObject;
         _usersMenuObject = usersMenuObject;
         _backgroundObject = backgroundObject;
         _button.onClick.AddListener(OnButtonClicked);
     }

     private void OnButtonClicked()
     {
         _pageAddUserObject.SetActive(true);
         _userManagerObject.SetActive(false);
         _usersMenuObject.SetActive(false);
         _backgroundObject.SetActive(false);
     }

     private void OnDestroy()
     {
         _button.onClick.RemoveListener(OnButtonClicked);
     }
 }   
}
