/*
 * Registers a new account, either from a typed email or from a Google, Facebook or Apple login
 * reached through a parental gate. CreateAccount builds one request from the household inputs held
 * by the login controller plus a fresh six-digit password, then sends it. OnResponseIsReceived
 * restores the UI and stores the returned token. It then saves login preferences and moves to the
 * free-try screen, or sends an existing email account to the login screen. Social buttons stay
 * blocked from the provider call until a reply or a failure. A screen move made while this screen
 * still slides in waits for OnTransitionEnd.
 */
using Core.Analytics;
using Core.Others;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Translator;
using NaughtyAttributes;
using SocialNetworkAuthentication;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using static Core.Game.GameRequests.GameRequestsController.RegisterRequests;
using Utils;
using static Core.Game.Login.LoginHouseInformation;
using Contents.UI.UtilsUI;
using Debug = UnityEngine.Debug;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Core.Game.Data;
using Core.Push.Service;
using static SocialNetworkAuthentication.SocialNetworkAuthenticationController;

namespace Core.Game.Login.Screens
{
    public class LoginHouseScreenRegister : LoginScreenController
    {
        /// <summary>
        /// Set outside this class. When it holds a successful result, OnEnable skips the buttons
        /// and registers straight away with its email, token and provider.
        /// </summary>
        public static SocialNetworkLoginResultMessage AlreadyLoggedInMessage { get; set; }

        [System.Serializable]
        public enum LoginOptionType
        {
            Email,
            Google,
            Facebook,
            Apple
        }

        /// <summary>
        /// What SetPreferences writes to encrypted player prefs: the email, the option type as its
        /// name, and the generated password, which is empty for social accounts that already
        /// existed.
        /// </summary>
        public struct LoginData
        {
            public string Email { get; private set; }
            public LoginOptionType LoginOptionType { get; private set; }
            public string GeneratedPassword { get; private set; }

            public LoginData(string email, LoginOptionType loginOptionType, string generatedPassword)
            {
                Email = email;
                LoginOptionType = loginOptionType;
                GeneratedPassword = generatedPassword;
            }
        }

        /// <summary>
        /// Length of the numeric password made by GenerateRandomPassword, giving 10^6 possible
        /// values.
        /// </summary>
        private const int NumberOfDigits = 6;

        [SerializeField] TMP_InputField _email = null;
        [SerializeField] JalleViaButton _submitButton = null;
        [SerializeField] GameObject _errorMessageText = null;
        [SerializeField] Button[] _policyTexts = null;
        [SerializeField] private List<JalleViaButton> _blockableButtons = null;
        [SerializeField] private List<GameObject> _mobileOnlyGameObjects = null;

        [SerializeField] private ParentalPanelController _parentalPanel = null;

        /// <summary>
        /// Filled on a new account or on an existing social account, then read by ShowB2CPanel,
        /// including the deferred call from OnTransitionEnd.
        /// </summary>
        private LoginData _loginData;

        private int _pendingRequests = 0;
        /// <summary>
        /// Set when ShowB2CPanel runs during a slide, so that OnTransitionEnd repeats ShowB2CPanel
        /// once the slide finishes.
        /// </summary>
        private bool _freeTryAfterSlide;
        /// <summary>
        /// Counts parental-gate taps. Each handler keeps its own number, and only the one matching
        /// the latest count may act.
        /// </summary>
        private int _parentalGateRequest;

        SocialNetworkAuthenticationController _socialNetworkAuthenticationController = new SocialNetworkAuthenticationController();
        /// <summary>
        /// Last email handed to CreateAccount, copied back into the current house inputs by
        /// SetInputs.
        /// </summary>
        string _inputEmail;
        
        public override void OnTransitionEnd()
        {
            base.OnTransitionEnd();

            // The back button is hidden both here and in OnEnable.
            if (LoginInstance != null)
            {
                LoginInstance.BackButton.gameObject.SetActive(false);
            }
            // Finishes a move to the free-try screen that ShowB2CPanel put off because the screen
            // was still transitioning.
            if (_freeTryAfterSlide) ShowB2CPanel();
        }

        private string GenerateRandomPassword()
        {
            string randomPassword = "";

            using (var rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[1];
                for (int i = 0; i < NumberOfDigits; i++)
                {
                    // Rejection sampling keeps the digits uniform (values between 0 and 9)
                    do
                    {
                        rng.GetBytes(buffer);
                    } while (buffer[0] >= 250);

                    // 250 is 25 × 10, so bytes 0–249 give each digit exactly 25 byte values, and
                    // bytes 250–255 are drawn again. For example, byte 137 gives 7. Digits are
                    // appended as text, so leading zeros survive, as in "045812".
                    int digitRandom = buffer[0] % 10;
                    randomPassword = randomPassword + digitRandom;
                }
            }

            return randomPassword;
        }

        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                // Writes through the login controller's singleton; LoginInstance only gates the
                // call.
                LoginController.Instance.HouseInformation.CurrentInputs.email = _inputEmail;
            }
        }

        public void CreateAccountWithEmail()
        {
            // Email sign-up has no OAuth token, so the request carries an empty one.
            CreateAccount(_email.text, LoginOptionType.Email, "");
        }

        public void CreateAccountWithGoogle()
        {
            var eventServicesUsed = GetEventServicesUsed();
            // Only the handler added by the latest tap acts on a passed gate, and every handler
            // removes itself once the gate is passed; a wrong answer keeps them for another try.
            AddParentalGateHandler(() =>
            {
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_google_popup);
                CreateAccountWithProvider(SocialNetworkAuthenticationController.SocialNetworkProviderType.Google);
            });
            _parentalPanel.Show();

            // The gate event is logged as soon as the gate opens, while the popup event inside the
            // handler is logged only after the gate is passed.
            AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_google_parentalgate);
        }

        public void CreateAccountWithFacebook()
        {
            var eventServicesUsed = GetEventServicesUsed();
            // Same order as Google: the gate handler is added first, then the panel is shown, then
            // the gate event is logged.
            AddParentalGateHandler(() =>
            {
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_facebook_popup);
                CreateAccountWithProvider(SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook);
            });
            _parentalPanel.Show();

            AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_facebook_parentalgate);
        }

        public void CreateAccountWithApple()
        {
            var eventServicesUsed = GetEventServicesUsed();
            AddParentalGateHandler(() =>
            {
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_apple_popup);
                CreateAccountWithProvider(SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple);
            });
            _parentalPanel.Show();

            AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_Apple_parentalgate);
        }

        private void AddParentalGateHandler(Action onPassed)
        {
            // Example: a Google tap makes request 1 and a later Facebook tap makes request 2. On a
            // passed gate both handlers unsubscribe, but only the Facebook one, whose number still
            // equals the counter, starts a login.
            var request = ++_parentalGateRequest;
            // Being a named local function, it can unsubscribe itself. Each call makes its own
            // closure, so only this call's handler is removed.
            void OnGateResult(bool result)
            {
                if (!result)
                    return;
                _parentalPanel.OnSubmitResult -= OnGateResult;
                if (request == _parentalGateRequest)
                {
                    onPassed();
                }
            }
            _parentalPanel.OnSubmitResult += OnGateResult;
        }

        void UpdateInteractableWithEmailValidationStatus(string text)
        {
            // Ignores its argument and rereads the field, so the select, deselect and OnEnable
            // calls all work the same. The button is enabled only for non-empty text that
            // UtilFunctions.IsEmailValid accepts.
            _submitButton.Interactable = _email.text != string.Empty && UtilFunctions.IsEmailValid(_email.text);
        }

        void Awake()
        {
            base.Awake();
            // Every mobile-only object is hidden here; nothing in this class shows them again.
            foreach (var item in _mobileOnlyGameObjects)
            {
                item.SetActive(false);
            }

            // The same check runs on edits, on focus and on loss of focus, keeping the submit
            // button in step with the text.
            _email.onValueChanged.AddListener(UpdateInteractableWithEmailValidationStatus);
            _email.onSelect.AddListener(UpdateInteractableWithEmailValidationStatus);
            _email.onDeselect.AddListener(UpdateInteractableWithEmailValidationStatus);
        }

        private void OnDestroy()
        {
            // RemoveAllListeners clears the listeners added in Awake, together with any other
            // script listeners on these events.
            _email.onValueChanged.RemoveAllListeners();
            _email.onSelect.RemoveAllListeners();
            _email.onDeselect.RemoveAllListeners();
        }

        void OnEnable()
        {
            // Recomputes the submit button state for text left from an earlier visit.
            UpdateInteractableWithEmailValidationStatus(_email.text);

            _errorMessageText.SetActive(false);
            _invalidInputs.Clear();

            if (LoginInstance != null)
            {
                LoginInstance.BackButton.gameObject.SetActive(false);
            }

            // An earlier successful social login skips the buttons and the parental gate and goes
            // straight to CreateAccount through OnSocialNetworkLogin.
            if (AlreadyLoggedInMessage.IsSuccessful)
            {
                Debug.Log("Register screen - Previously logged in on social network, autoregistering. Message: email:" + AlreadyLoggedInMessage.Email + ", provider:" + AlreadyLoggedInMessage.SocialNetworkProvider.ToString());
                OnSocialNetworkLogin(AlreadyLoggedInMessage);
            }
        }

        private void OnResponseIsReceived(AccountRequestData requestData, RegisterResponseStatus responseStatus, AccountResponseData responseData)
        {
            // Re-enable 
            for (int i = 0; i < _policyTexts.Length; i++)
            {
                _policyTexts[i].interactable = true;
            }

            // The spinner stops and the social buttons unblock before the status is read, so an
            // error reply also leaves the screen usable.
            _submitButton.LoadingEffect.FinishLoadingAnimation();
            PostLoginCosmetics();

            // Name, surname and token are applied whatever the status, on success and error alike.
            SetUserAccountData(requestData);
            SetToken(responseData);

            // General codes other than Ok and KnownError match no case and end after the reset
            // above.
            switch (responseStatus.GeneralStatusCode)
            {
                case BaseResponseStatus.GeneralStatusCodes.Ok:
                    switch ((RegisterResponseStatus.OkStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum())
                    {
                        // Show b2c offer
                        case RegisterResponseStatus.OkStatusCodes.NewAccount:
                            LoginOptionType loginOptionType;
                            // socialMediaType was written from LoginOptionType.ToString() in
                            // CreateAccount, so it parses back. A failed parse would leave the
                            // enum's default, Email.
                            Enum.TryParse(requestData.socialMediaType, out loginOptionType);
                            // Only a new account keeps the generated password; ShowB2CPanel saves
                            // it to prefs.
                            _loginData = new LoginData(requestData.account.email, loginOptionType, _generatedPassord);
                            ShowB2CPanel();
                            break;
                        default:
                            // Other OK codes are only logged and leave the screen where it is.
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;

                case BaseResponseStatus.GeneralStatusCodes.KnownError:
                    switch ((RegisterResponseStatus.ErrorStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum())
                    {
                        case RegisterResponseStatus.ErrorStatusCodes.EmailAlreadyExists:
                            LoginOptionType loginOptionType;
                            Enum.TryParse(requestData.socialMediaType, out loginOptionType);
                            SocialNetworkAuthenticationController.SocialNetworkProviderType provider;

                            // Email accounts go to the login screen with the email filled in and
                            // auto-login set. Social accounts go to the free-try screen with a
                            // ready login message.
                            switch (loginOptionType)
                            {
                                case LoginOptionType.Email:
                                    LoginHouseScreenLogin.InitialUsername = requestData.account.email;
                                    LoginHouseScreenLogin.EmailAutoLogin = true;
                                    GoToScreen(LoginController.LoginScreens.house_account_login);
                                    break;
                                case LoginOptionType.Google:
                                    provider = SocialNetworkProviderType.Google;
                                    ShowAccountAlreadyExistsScreen(requestData, provider, loginOptionType);
                                    break;
                                case LoginOptionType.Facebook:
                                    provider = SocialNetworkProviderType.Facebook;
                                    ShowAccountAlreadyExistsScreen(requestData, provider, loginOptionType);
                                    break;
                                case LoginOptionType.Apple:
                                    provider = SocialNetworkProviderType.Apple;
                                    // When the Apple request carried no email, the one from the
                                    // reply's context is put into the request, so the login
                                    // message and prefs get an address.
                                    if (string.IsNullOrEmpty(requestData.account.email))
                                    {
                                        requestData.account.email = responseData.context.account.email;
                                    }
                                    ShowAccountAlreadyExistsScreen(requestData, provider, loginOptionType);
                                    break;
                                // Any other option type does nothing beyond the UI reset above.
                                default:
                                    break;
                            }
                            break;
                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;
            }
        }

        private void ShowAccountAlreadyExistsScreen(AccountRequestData requestData, SocialNetworkProviderType providerType, LoginOptionType loginType)
        {
            // Hands LoginHouseScreenLogin a message marked successful, carrying the request's
            // email, its OAuth token and the provider.
            LoginHouseScreenLogin.AlreadyLoggedInMessage = new SocialNetworkLoginResultMessage(true, "", requestData.account.email, requestData.token, providerType);
            // Existing social accounts store an empty password in prefs.
            _loginData = new LoginData(requestData.account.email, loginType, "");
            ShowB2CPanel();
        }

        private void SetUserAccountData(AccountRequestData requestData)
        {
            // Null fields keep the values already held in AccountData.User.
            if (requestData.account.name != null) AccountData.User.name = requestData.account.name;
            if (requestData.account.surname != null) AccountData.User.surname = requestData.account.surname;
        }

        private void ShowB2CPanel()
        {
            // Prefs are written before the screen change, even when that change is deferred.
            SetPreferences(_loginData);
            // A reply that comes while this screen still slides in moves on when the slide ends.
            _freeTryAfterSlide = LoginInstance.IsTransitioning;
            if (!_freeTryAfterSlide) GoToScreen(LoginController.LoginScreens.house_b2c_free_try);
        }

        private void SetToken(AccountResponseData responseData)
        {
            // A reply without a token leaves the previous RequestsController token in place.
            if (responseData.token != null)
                RequestsController.Token = responseData.token;
        }
        protected void SetPreferences(LoginData loginData)
        {
            // All three keys are overwritten on every call, so an empty password replaces any
            // stored one.
            Utils.EncryptedPlayerPrefs.SetString("username", loginData.Email);
            Utils.EncryptedPlayerPrefs.SetString("loginOption", loginData.LoginOptionType.ToString());
            Utils.EncryptedPlayerPrefs.SetString("password", loginData.GeneratedPassword);
        }

        /// <summary>
        /// Password of the latest CreateAccount call. It goes into the request and, for a new
        /// account, into LoginData.
        /// </summary>
        string _generatedPassord = string.Empty;
        void CreateAccount(string email, LoginOptionType loginOptionTypeUsed, string oAuthToken)
        {
            _inputEmail = email;
            // When ValidateCurrentScreen fails, the error text shows and the social buttons
            // unblock, and no request is sent.
            if (LoginInstance != null && LoginInstance.ValidateCurrentScreen())
            {
                _submitButton.LoadingEffect.StartLoadingAnimation();
                LoginHouseInformation.HouseInputs info = LoginInstance.HouseInformation.CurrentInputs;
                info.email = _inputEmail;

                // A new password is drawn for each attempt, so a retry sends a different one.
                _generatedPassord = GenerateRandomPassword();

                List<HouseInputs> houses = LoginInstance.HouseInformation.AllInputs;

                // One user entry per house input, in the same order as AllInputs.
                AccountRequestData.UserRequestData[] arrayHouseInfo = new AccountRequestData.UserRequestData[houses.Count];

                for (int i = 0; i < houses.Count; i++)
                {
                    // Each entry copies name, surname and educational plan. Gender boy becomes
                    // "Male" and any other value becomes "Female".
                    var curHouse = houses[i];

                    // Compute the birthday, if not then use min
                    var birthday = curHouse.birthDate;
                    // A null or empty birth date is replaced by DateTime.MinValue, written in the
                    // MM/dd/yyyy pattern.
                    if (String.IsNullOrEmpty(birthday))
                        birthday = DateTime.MinValue.ToString("MM/dd/yyyy");
                    
                    // Fill the player info
                    arrayHouseInfo[i] = new AccountRequestData.UserRequestData()
                    {
                        name = curHouse.name,
                        birthday = birthday,
                        sex = curHouse.gender == LoginHouseInformation.Gender.boy ? "Male" : "Female",
                        surname = curHouse.surname,
                        educationalPlan = curHouse.educationalPlan
                    };
                }

                // Compute the language
                var language = new LanguageEntity();
                
                // Catalan, Spanish, English and Basque get their own ids. Any other system
                // language falls back to the id used for English.
                switch (Application.systemLanguage) {
                    case SystemLanguage.Catalan: language.id = 2; break;
                    case SystemLanguage.Spanish: language.id = 1; break;
                    case SystemLanguage.English: language.id = 3; break;
                    case SystemLanguage.Basque: language.id = 4; break;
                    default:
                        language.id = 3; break;
                }

                // The request carries the household account, every user, the device id, the option
                // name that OnResponseIsReceived parses back, the OAuth token and the stored
                // country code.
                AccountRequestData arguments = new AccountRequestData()
                {
                    account = new Account()
                    {
                        email = info.email,
                        name = info.name,
                        password = _generatedPassord,
                        postal_code = info.postalCode,
                        language = language
                    },
                    type = 3,
                    users = arrayHouseInfo,
                    deviceId = DeviceIdHelper.GetDeviceId(),
                    socialMediaType = loginOptionTypeUsed.ToString(),
                    token = oAuthToken,
                    countryCode = EncryptedPlayerPrefs.GetString("CountryCode")
                };

                // Policy links stay disabled until OnResponseIsReceived re-enables them.
                for (int i = 0; i < _policyTexts.Length; i++)
                {
                    _policyTexts[i].interactable = false;
                }

                // OnResponseIsReceived gets these arguments back and takes the email and option
                // type from them.
                GameRequestsController.RegisterRequests.CreateAccount(arguments, OnResponseIsReceived);
            }
            else 
            {
                _errorMessageText.SetActive(true);
                PostLoginCosmetics();
            }
        }

        private void CreateAccountWithProvider(SocialNetworkAuthenticationController.SocialNetworkProviderType provider)
        {
            // The social buttons stay blocked until the provider replies. A failed login, a failed
            // validation or a register reply unblocks them.
            PreLoginCosmetics();
            // The provider reports its result to OnSocialNetworkLogin.
            _socialNetworkAuthenticationController.GetSocialNetworkProvider(provider)
                                                  .Login(OnSocialNetworkLogin);
        }

        private void OnSocialNetworkLogin(SocialNetworkLoginResultMessage result)
        {
            if (result.IsSuccessful)
            {
                var eventServicesUsed = GetEventServicesUsed();
                // Defaults to Email, so an unknown provider is logged as an error and still
                // registers under that option.
                LoginOptionType loginOptionTypeUsed = LoginOptionType.Email;

                switch (result.SocialNetworkProvider)
                {
                    case SocialNetworkAuthenticationController.SocialNetworkProviderType.Google:
                        loginOptionTypeUsed = LoginOptionType.Google;
                        AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_google_ok);
                        break;
                    case SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook:
                        loginOptionTypeUsed = LoginOptionType.Facebook;
                        AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_facebook_ok);
                        break;
                    case SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple:
                        loginOptionTypeUsed = LoginOptionType.Apple;
                        AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_register_socialnetwork_apple_ok);
                        break;
                    default:
                        Debug.LogError("Unknown provider: " + result.SocialNetworkProvider.ToString());
                        break;
                }

                var email = result.Email;
                var oAuthToken = result.OAuthToken;

                // Goes through CreateAccount, so the social path also depends on
                // ValidateCurrentScreen.
                CreateAccount(email, loginOptionTypeUsed, oAuthToken);
            }
            else
            {
                // A failed provider login only unblocks the buttons.
                PostLoginCosmetics();
            }
        }

        private void PreLoginCosmetics()
        {
            foreach (var blockedButton in _blockableButtons)
            {
                blockedButton.Interactable = false;
            }
        }

        private void PostLoginCosmetics()
        {
            foreach (var blockedButton in _blockableButtons)
            {
                blockedButton.Interactable = true;
            }
        }

        List<HouseInputs> _invalidInputs = new List<HouseInputs>();
        
        Core.Analytics.TrackEventServicesType GetEventServicesUsed()
        {
            // Every analytics event on this screen is sent to all services.
            return Core.Analytics.TrackEventServicesType.Everything;
        }
    }
}
