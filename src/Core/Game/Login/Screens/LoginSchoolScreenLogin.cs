/*
 * Handles the school login form. `Login` checks that the username is a valid email and the
 * password is non-empty, then sends both to `AuthenticationAPIHandler` while the submit, back and
 * text buttons are locked. A successful reply is checked against the account's profile name: a
 * profile named "Home" is shown the same error as bad credentials. Any other profile leads to a
 * scene load or a screen change. The `_isLogging` and `_isLogged` flags keep requests from
 * overlapping or repeating. The static `InitialUsername` prefills the username field each time the
 * screen is enabled.
 */
using Contents.UI.ThirdParty.UIGradient;
using Contents.UI.Others;
using Others;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Others;
using Core.Game.GameRequests;
using Core.Game.Login.Screens;

namespace Core.Game.Login.Screens
{
    //Responsable del frontend de la seccion de login de escuela
    public class LoginSchoolScreenLogin : LoginScreenController
    {
        [SerializeField] private JalleViaButton _submitButton;
        [SerializeField] private TMP_InputField _usernameInput;
        [SerializeField] private TMP_InputField _passwordInput;
        /// <summary>
        /// These buttons are made non-interactable when a request starts and interactable again as
        /// soon as its callback runs, whatever the result.
        /// </summary>
        [SerializeField] Button[] _textButtons;
        [SerializeField] private TransitionPanelController _transitionPanel;
        [SerializeField] private TextTranslatorButton _textTranslatorButton;
        [SerializeField] private ParentalPanelController _parentalPanel;

        /// <summary>
        /// Hidden in `OnEnable` and shown by `ShowLoginError`.
        /// </summary>
        [SerializeField] private GameObject _errorPanel;

        /// <summary>
        /// `_isLogging` is true from the start of a request until its callback ends. `_isLogged` is
        /// set in `OnLoggedIn` and never cleared here, so once it is true every later `Login` call
        /// returns at once.
        /// </summary>
        private bool _isLogging = false;
        private bool _isLogged = false;

        /// <summary>
        /// Being static, this value is shared by every instance and survives the screen being
        /// destroyed. `OnEnable` copies it into the username field.
        /// </summary>
        private static string _initialUsername = string.Empty;
        public static string InitialUsername { get { return _initialUsername; } set { _initialUsername = value; } }

        ////////////////////////////////INNER CLASSES///////////////////////////////
        [System.Serializable]
        public struct LoginDataRequest
        {
            public string username;
            public string password;
        }
        [System.Serializable]
        public struct LoginDataResponse
        {
            public string token;
            public string refreshToken;
        }
        ////////////////////////////////INNER CLASSES///////////////////////////////
        public void Login()
        {
            // `CheckInputs` runs only when neither flag is set, so a repeated tap during a request
            // neither re-validates nor resends.
            if (_isLogging || _isLogged || !CheckInputs()) return;
            _isLogging = true;
            _submitButton.LoadingEffect.StartLoadingAnimation();
            LoginInstance.BackButton.interactable = false;

            for (int i = 0; i < _textButtons.Length; ++i)
            {
                _textButtons[i].interactable = false;
            }
            // The username field is sent with the `Email` option type, which matches the email
            // check in `CheckInputs`.
            AuthenticationAPIHandler.AuthenticateAccount(_usernameInput.text, _passwordInput.text, LoginHouseScreenRegister.LoginOptionType.Email, string.Empty, true, (responseStatus, responseData) =>
            {
                for (int i = 0; i < _textButtons.Length; ++i)
                {
                    _textButtons[i].interactable = true;
                }
                // Only `Ok` and `KnownError` are examined. Any other general code skips both
                // branches and only reaches the `_isLogging` reset.
                switch (responseStatus.GeneralStatusCode)
                {
                    case BaseResponseStatus.GeneralStatusCodes.Ok:
                        var okStatusCode = (LoginResponseStatus.OkStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum();
                        switch (okStatusCode)
                        {
                            case LoginResponseStatus.OkStatusCodes.LoggedInPreviousAccount:
                                {
                                    LoginIfSchoolAccount(responseData);
                                    break;
                                }
                            default:
                                GameRequestsController.LogUnhandledStatusCode(responseStatus);
                                break;
                        }
                        break;
                    case BaseResponseStatus.GeneralStatusCodes.KnownError:
                        var errorType = (LoginResponseStatus.ErrorStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum();
                        switch (errorType)
                        {
                            // Both known errors lead to the same call. The user sees one error
                            // panel whether the account is missing or the password is wrong.
                            case LoginResponseStatus.ErrorStatusCodes.AccountDoesNotExist:
                                {
                                    ShowLoginError();
                                    break;
                                }
                            case LoginResponseStatus.ErrorStatusCodes.InvalidCredentials:
                                {
                                    ShowLoginError();
                                    break;
                                }
                            default:
                                GameRequestsController.LogUnhandledStatusCode(responseStatus);
                                break;
                        }
                        break;
                }
                // Reset after every branch, so a failed attempt can be retried with a new `Login`
                // call.
                _isLogging = false;
            });
        }
        private void LoginIfSchoolAccount(GameRequestsController.LoginRequests.LoginAccountResponseData responseData)
        {
            // Exact, case-sensitive comparison against the profile name. A "Home" profile is
            // rejected here before `_isLogged` is set, so the user can try again.
            if (responseData.data.account.profile.name == "Home")
            {
                ShowLoginError();
                return;
            }
            OnLoggedIn(responseData);
        }
        public void OpenParentalControlAndHelpWeb()
        {
            _parentalPanel.Show();
            _parentalPanel.OnSubmitResult += (result) =>
            {
                if (result)
                {
                    _textTranslatorButton.TextId = "S4632";
                    _textTranslatorButton.OpenUrl();
                }
            };
        }
        private void OnLoggedIn(GameRequestsController.LoginRequests.LoginAccountResponseData responseData)
        {
            _isLogged = true;
            string targetScene = string.Empty;

            // Example: profile "School" with `isSet` true loads "Home". Profile "School" with
            // `isSet` false opens the success screen and loads no scene. Any other profile name
            // loads "AppStartLoadingAllera".
            if (responseData.data.account.profile.name == "School")
            {
                if (responseData.data.isSet)
                {
                    targetScene = "Home";
                }
                else
                {
                    GoToScreen(LoginController.LoginScreens.school_loginSuccesfull);
                    // Called after `GoToScreen`, so the navigation it trims already includes the
                    // move to the success screen.
                    LoginInstance.ClearAllNavigationExceptLast();
                }
            }
            else
            {
                targetScene = "AppStartLoadingAllera";
            }

            // An empty target means the screen change above was used instead of a scene load, so
            // no transition plays.
            if (targetScene != string.Empty)
            {
                _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
                {
                    SceneLoader.LoadScene(targetScene);
                });
            }
        }
        /// <summary>
        /// Restores the submit button and back button that `Login` locked. It also clears both
        /// fields, so the user must retype the username and password.
        /// </summary>
        private void ShowLoginError()
        {
            _submitButton.LoadingEffect.FinishLoadingAnimation();
            LoginInstance.BackButton.interactable = true;
            _errorPanel.SetActive(true);
            _usernameInput.text = _passwordInput.text = string.Empty;
        }

        /// <summary>
        /// Stores the typed email and password in the shared school inputs before switching
        /// screens. Nothing happens when there is no login controller.
        /// </summary>
        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                LoginInstance.SchoolInformation.CurrentInputs.email = _usernameInput.text;
                LoginInstance.SchoolInformation.CurrentInputs.password = _passwordInput.text;
                GoToScreen(LoginController.LoginScreens.school_loginSuccesfull);
            }
        }

        /// <summary>
        /// Runs every time the screen is shown. The username falls back to an empty string unless
        /// `InitialUsername` was assigned.
        /// </summary>
        private void OnEnable()
        {
            _errorPanel.SetActive(false);
            _errorPanel.SetActive(false);
            _passwordInput.text = string.Empty;
            _usernameInput.text = _initialUsername;
        }

        //Funcio que comprova que s'han omplert tots els inputs del formulari
        private bool CheckInputs()
        {
            // Both fields are checked without returning early, so an invalid email and an empty
            // password are marked in the same pass.
            bool validated = true;

            // The username must pass the email check, not just be non-empty.
            if (!Utils.UtilFunctions.IsEmailValid(_usernameInput.text))
            {
                // The tinted background is the `Image` on the input's parent. It goes from white
                // to `WrongColor`, and the placeholder text takes the same color.
                LerpColor(Color.white, WrongColor, _usernameInput.transform.parent.GetComponent<Image>());

                _usernameInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;

                validated = false;
            }

            if (_passwordInput.text == string.Empty)
            {
                LerpColor(Color.white, WrongColor, _passwordInput.transform.parent.GetComponent<Image>());

                _passwordInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;

                validated = false;
            }

            return validated;
        }
        /// <summary>
        /// Reads the second-to-last navigation entry, so `Navigation` must hold at least two
        /// entries. Example: [menu, school login] pops back with `Back`. [menu, other, school
        /// login] pushes the menu screen instead.
        /// </summary>
        public void NoAccount()
        {
            if (LoginInstance != null)
            {
                //Mecanica de tornar a la pantalla anterior
                if (LoginInstance.Navigation[LoginInstance.Navigation.Count - 2].screenId == LoginController.LoginScreens.menu)
                {
                    LoginInstance.Back();
                }
                else
                {
                    GoToScreen(LoginController.LoginScreens.menu);
                }

            }
        }
    }
}
