/*
 * Welcome screen of the house branch that sends the player either to registration, starting at
 * course selection, or to the login form. The wave object is hidden while this screen is enabled
 * and shown again whenever the player leaves it, through either button or by going back.
 */
using UnityEngine;

using Utils;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login house - welcome between login and register selection
    /// </summary>
    public class LoginHouseScreenHome : LoginScreenController
    {
        [SerializeField] private GameObject _waveGO;
        public void GoToRegister()
        {
            SetInputs();

            if (LoginInstance != null)
            {
                GoToScreen(LoginController.LoginScreens.house_course);
                _waveGO.SetActive(true);
            }
        }

        public void GoToLogin()
        {
            SetInputs();

            if (LoginInstance != null)
            {
                // Clears the shared starting username so the login form opens empty.
                LoginHouseScreenLogin.InitialUsername = string.Empty;
                GoToScreen(LoginController.LoginScreens.house_account_login);
                _waveGO.SetActive(true);
            }
        }
        public override void OnBackClicked()
        {
            base.OnBackClicked();
            _waveGO.SetActive(true);
        }

        private void OnEnable()
        {
            _waveGO.SetActive(false);
        }

        private void Awake()
        {
            base.Awake();
        }
    }
}
