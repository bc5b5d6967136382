/*
 * Entry menu of the login flow with two buttons: one leads to the code-entry screen, the other to
 * school account login. Each handler first records in AlleraLoginData.SchoolCodeOption which path
 * was chosen, true for code entry and false for school login, and then switches screens. Listeners
 * are added in OnEnable and removed in OnDisable, so they do not stack.
 */
using Core.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Allera.Screens
{
    public class MainMenuScreen : LoginScreenControllerParameter<LoginScreenParameter>
    {
        [SerializeField] private Button _homeButton;
        [SerializeField] private Button _schoolButton;

        private void OnEnable()
        {
            _homeButton.onClick.AddListener(GotToEnterCode);
            _schoolButton.onClick.AddListener(GoToSchoolLogin);
        }

        private void OnDisable()
        {
            _homeButton.onClick.RemoveListener(GotToEnterCode);
            _schoolButton.onClick.RemoveListener(GoToSchoolLogin);
        }

        private void GoToSchoolLogin()
        {
            AlleraLoginData.SchoolCodeOption = false;
            GoToScreen(LoginController.LoginScreens.school_account_login);
        }

        private void GotToEnterCode()
        {
            AlleraLoginData.SchoolCodeOption = true;
            GoToScreen<LoginScreenParameter>(LoginController.LoginScreens.allera_schoolCode, null);
        }
    }
}
