/*
 * First login screen, where the player picks the school or house branch. Each choice saves the
 * mode under the LoginMode key, sets the branch and navigates, hiding the face object. On the
 * first enable of this component a saved mode is replayed one frame later, skipping the choice. On
 * every later enable the key is deleted instead, so coming back to this screen forgets the choice.
 */
using System.Collections;
using UnityEngine;
using Utils;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login intro - school or house selection
    /// </summary>
    public class LoginHouseScreenIntro : LoginScreenController
    {
        /// <summary>
        /// Cleared on the first OnEnable; it decides between replaying and deleting the saved mode.
        /// </summary>
        private bool _isFirstTimeOpen = true;

        [SerializeField] GameObject _face;
        public void GoSchool()
        {
            if (LoginInstance != null)
            {
                EncryptedPlayerPrefs.SetString("LoginMode", "School");
                LoginInstance.CurrentBranch = LoginController.LoginBranch.school;
                GoToScreen(LoginController.LoginScreens.school_account_login);
                _face.SetActive(false);
            }
        }

        public void GoHome()
        {
            if (LoginInstance != null)
            {
                EncryptedPlayerPrefs.SetString("LoginMode", "Home");
                LoginInstance.CurrentBranch = LoginController.LoginBranch.house;
                // Home entry always starts without a school code, so course selection goes on to
                // the gender screen unless the have-code screen sets it.
                LoginInstance.HaveSchoolCode = false;
                LoginInstance.GoToScreen(LoginController.LoginScreens.house_home);
                _face.SetActive(false);
            }
        }


        private void OnEnable()
        {
            if(_face.activeSelf == false)
            {
                _face.gameObject.SetActive(true);
            }

            if (LoginInstance != null)
            {
                // Coming back here resets the branch to none until a choice is made again.
                LoginInstance.CurrentBranch = LoginController.LoginBranch.none;
            }

            LoginController.Instance.HelpButton.SetActive(false);
            string loginMode = EncryptedPlayerPrefs.GetString("LoginMode");
            if (!_isFirstTimeOpen)
            {
                EncryptedPlayerPrefs.DeleteKey("LoginMode");

                return;
            }

            _isFirstTimeOpen = false;
            // An empty or unrecognised stored value leaves the player on this screen to choose.
            if (!string.IsNullOrEmpty(loginMode))
            {
                if (loginMode == "Home")
                    StartCoroutine(ExecuteNextFrame(GoHome));
                else if (loginMode == "School")
                    StartCoroutine(ExecuteNextFrame(GoSchool));
            }
        }

        private System.Collections.IEnumerator ExecuteNextFrame(System.Action action)
        {
            // Wait one frame so that the screen be loaded.
            yield return null;


            action?.Invoke();
        }
    }
}
