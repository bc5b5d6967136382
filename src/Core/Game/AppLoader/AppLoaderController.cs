/*
 * Drives app startup. Start registers one-time network and host listeners, initializes encrypted
 * prefs and launches a timed coroutine, while a chain of requests runs at the same time. The chain
 * resolves a country code, which is cached in prefs after the first lookup, and switches the
 * request host. It then downloads app data and the platform's purchase catalog, refreshes
 * translated texts when needed, checks that the running version is listed, and tries to log in
 * with stored credentials. Each callback either hands on to the next step or records a destination
 * scene or an error in shared fields. LoadApp polls those two fields, picks a fallback language
 * when needed, then loads the scene or reports the error.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utils;
using Core.Others;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using Core.UI.NotificationModule.NotificationTypes.NetworkNotification;
using Core.Game.GameRequests;
using CleanProject.Scripts.Core.Game.Login;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.IAP.Model;
using System;
using Core.TranslationModule;
using Core.TranslationModule.Entities;
using Core.Game.Login;
using Core.Game.Login.Screens;

namespace Core.Game.AppLoader
{
    public class AppLoaderController : MonoBehaviour
    {
        /// <summary>
        /// Parsed with JsonUtility from the app data response, so the field names must match the
        /// JSON keys. app holds the version strings accepted by the check against
        /// Application.version, and text[0] is the texts version compared with the one stored in
        /// prefs.
        /// </summary>
        private struct AppDataReponse
        {
            public string[] app;
            public string[] text;
        }

        private struct GetCountryCodeResponse
        {
            public string countryCode;
        }

        private struct GetHostRequest
        {
            public string countryCode;
        }

        /// <summary>
        /// Field names must match the texts response JSON for JsonUtility; both arrays are passed
        /// straight to the release texts file update.
        /// </summary>
        private struct TextsResponse
        {
            public TextTranslatorEntity[] simpleTexts;
            public TextTranslatorComposedEntity[] composedTexts;
        }

        /// <summary>
        /// Size limits of the loading bar in UI units; LoadBar clamps the animated size into this
        /// range and derives the shown percentage from MAX_BAR_WIDTH.
        /// </summary>
        private const float MIN_BAR_WIDTH = 74f;
        private const float MAX_BAR_WIDTH = 767.2f;

        /// <summary>
        /// Set by the login steps; a non-empty value ends LoadApp's wait loop and names the scene
        /// to load.
        /// </summary>
        private string _targetScene = string.Empty;
        private string _errorMessage = string.Empty;

        private Image _barImage;
        private TextMeshProUGUI _barTextField;

        [SerializeField]
        private GameObject _loadingTexts;

        /// <summary>
        /// Keeps GetAppData from starting a second request chain; it is reset when a chain step
        /// fails or when the app data response arrives.
        /// </summary>
        private bool _isSendingRequest = false;
        private bool _isFullyLoaded;

        private bool _startedPreloading = false;
        public const string COUNTRY_CODE_KEY = "CountryCode";
        private const string TEXTS_VERSION_KEY = "Texts-Version";
        /// <summary>
        /// Static, so the preloader scene is loaded at most once while the static state lives, even
        /// if this controller is created again; the instance flag alone would reset with each new
        /// instance.
        /// </summary>
        private static bool _areDependenciesPreload = false;
        /// <summary>
        /// Recorded by OnError and UpdateVersion; any value other than noError ends LoadApp's wait
        /// and is reported instead of loading a scene. A later error overwrites an earlier one.
        /// </summary>
        private ErrorManager.ErrorType _errorType;
        private const string ASSETS_PRELOADER_SCENE = "AssetPreLoader";
        /// <summary>
        /// Loads a text asset from Resources on every access; texts are only downloaded when its
        /// content is exactly "production".
        /// </summary>
        private bool AreProductionTextsEnable
        { get => Resources.Load<TextAsset>("Settings/TextsPath").text == "production"; }
        /// <summary>
        /// Static, so the reachability and host-change handlers below are subscribed only once
        /// however many times Start runs; they are never removed.
        /// </summary>
        private static bool _listenersEnabled;

        /// <summary>
        /// Loads the preloader scene additively, so the current scene stays loaded; repeated calls
        /// return early.
        /// </summary>
        public void StartAssetsPreload()
        {
            if (_startedPreloading || _areDependenciesPreload)
            {
                return;
            }
            _startedPreloading = true;
            _areDependenciesPreload = true;
            SceneManager.LoadSceneAsync(ASSETS_PRELOADER_SCENE, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Order matters: encrypted prefs are initialized before GetAppData reads the cached
        /// country code, and IsLogged is cleared before LoadApp checks it. The coroutine starts
        /// first but only acts after its delays, while the request chain starts immediately.
        /// </summary>
        private void Start()
        {
            if (!_listenersEnabled)
            {
                _listenersEnabled = true;

                // Shows a network notification for the new state; overwrite replaces whatever
                // notification is showing.
                RequestsController.OnChangeReachability += (reachability) =>
                {
                    Debug.Log("Change reachability");
                    NotificationsSystem.Instance.ShowNotification(new NetworkNotification(!reachability), NotificationsSystem.NotificationShowMethod.overwrite);
                };

                // In debug builds only, queues low-priority notices with the starting host and
                // with each later host change.
                if (Debug.isDebugBuild)
                {
                    NotificationsSystem.Instance.ShowNotification(new Notification("Initial host is: " + RequestPaths.HOST, Notification.PriorityType.veryLow, 5.0f), NotificationsSystem.NotificationShowMethod.queue);

                    RequestPaths.OnHostIsChanged += (newHost) =>
                    {
                        NotificationsSystem.Instance.ShowNotification(new Notification("New host is: " + newHost, Notification.PriorityType.low, 5.0f), NotificationsSystem.NotificationShowMethod.queue);
                    };
                }
            }

            Application.targetFrameRate = 60;

            EncryptedPlayerPrefs.Init();

            AccountData.IsLogged = false;

            StartCoroutine(LoadApp());

            GetAppData();
        }

        /// <summary>
        /// Takes at least ten seconds in total: the preloader starts after five seconds, and
        /// polling starts after five more.
        /// </summary>
        private IEnumerator LoadApp()
        {
            //An artificial delay is added in the loading time, this is done so that preloading doesn't take priority over auth and texts requests
            yield return new WaitForSeconds(5f);
            StartAssetsPreload();
            yield return new WaitForSeconds(5f);
            // Exits on the first of these two: a destination scene or a non-zero error type.
            while (_targetScene == string.Empty && _errorType == ErrorManager.ErrorType.noError)
            {
                yield return null;
            }

            // The language is only forced when no account is logged in and the run ends at the
            // login scene or in an error; otherwise the current language is kept.
            if (!AccountData.IsLogged)
            {
                if (_targetScene == "Allera_Login" || _errorType != ErrorManager.ErrorType.noError)
                {
                    // On LOGIN or ERROR, take the device language if it is supported. If not, set Spanish
                    if (Application.systemLanguage == SystemLanguage.Spanish)
                    {
                        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
                    }
                    else if (Application.systemLanguage == SystemLanguage.Catalan)
                    {
                        LanguageManager.CurrentLanguage = SystemLanguage.Catalan;
                    }
                    else if (Application.systemLanguage == SystemLanguage.English)
                    {
                        LanguageManager.CurrentLanguage = SystemLanguage.English;
                    }
                    else if (Application.systemLanguage == SystemLanguage.Basque)
                    {
                        LanguageManager.CurrentLanguage = SystemLanguage.Basque;
                    }
                    else
                    {
                        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
                    }
                }
            }

            // An error wins over a destination scene: if both were set, only the error is
            // reported.
            if (_errorType != ErrorManager.ErrorType.noError)
            {
                ErrorManager.OnError(_errorType, _errorMessage);
            }
            else
            {
                SceneLoader.LoadScene(_targetScene);
            }
        }

        /// <summary>
        /// Animates the bar's sizeDelta.y toward the given percentage of MAX_BAR_WIDTH over
        /// duration seconds and updates the label each frame. Example: percentage 50 gives a target
        /// of 383.6, and the label reads Mathf.Round(383.6 / 767.2 * 100) = 50%. While animating,
        /// the size never drops below MIN_BAR_WIDTH, so a bar near zero shows 10% (74 / 767.2 ≈
        /// 9.6).
        /// </summary>
        private IEnumerator LoadBar(float percentage, float duration)
        {
            var t = 0f;

            RectTransform targetRectTransform = _barImage.rectTransform;
            float initialWidth = targetRectTransform.sizeDelta.y;
            Vector2 barSize = targetRectTransform.sizeDelta;
            float targetWidth = percentage * MAX_BAR_WIDTH / 100;

            while (t <= duration)
            {
                barSize.y = Mathf.Clamp(Mathf.Lerp(initialWidth, targetWidth, t / duration), MIN_BAR_WIDTH, MAX_BAR_WIDTH);

                _barTextField.text = Mathf.Round((barSize.y / MAX_BAR_WIDTH) * 100f) + "%";
                targetRectTransform.sizeDelta = barSize;
                t += Time.deltaTime;
                yield return null;
            }

            // The last frame may stop short of the target, so the final size is set exactly;
            // unlike in the loop, it is not clamped.
            barSize.y = targetWidth;

            _barTextField.text = Mathf.Round((barSize.y / MAX_BAR_WIDTH) * 100f) + "%";
            targetRectTransform.sizeDelta = barSize;
        }

        /// <summary>
        /// First step of the request chain; the guard returns early while a chain is in flight.
        /// </summary>
        private void GetAppData()
        {
            if (_isSendingRequest)
            {
                return;
            }

            _isSendingRequest = true;

            // A code saved by an earlier run skips the lookup and goes straight to the host
            // request.
            if (EncryptedPlayerPrefs.HasKey(COUNTRY_CODE_KEY))
            {
                ProceedWithSpecificHost(EncryptedPlayerPrefs.GetString(COUNTRY_CODE_KEY));
                return;
            }

            // Only a general Ok with a specific Ok continues; every other general or specific
            // status is logged and recorded as an httpError after the guard is freed.
            GameRequestsController.CountryRoutingRequests.GetCountryCode((ccResponseStatus, ccResponseData) =>
            {
                switch (ccResponseStatus.GeneralStatusCode)
                {
                    case BaseResponseStatus.GeneralStatusCodes.Ok:
                        GetCountryCodeResponseStatus.OkStatusCodes okStatus = (GetCountryCodeResponseStatus.OkStatusCodes)ccResponseStatus.GetSpecificStatusCodeAsEnum();
                        switch (okStatus)
                        {
                            case GetCountryCodeResponseStatus.OkStatusCodes.Ok:
                                // Cached before continuing so later launches skip this request,
                                // even if the host request then fails.
                                EncryptedPlayerPrefs.SetString(COUNTRY_CODE_KEY, ccResponseData.countryCode);
                                ProceedWithSpecificHost(ccResponseData.countryCode);
                                break;

                            default:
                                GameRequestsController.LogUnhandledStatusCode(ccResponseStatus);
                                _isSendingRequest = false;
                                OnError(ErrorManager.ErrorType.httpError, "Unhandled country code status");
                                break;
                        }
                        break;
                    case BaseResponseStatus.GeneralStatusCodes.KnownError:
                        GetCountryCodeResponseStatus.ErrorStatusCodes errorStatus = (GetCountryCodeResponseStatus.ErrorStatusCodes)ccResponseStatus.GetSpecificStatusCodeAsEnum();
                        switch (errorStatus)
                        {
                            default:
                                GameRequestsController.LogUnhandledStatusCode(ccResponseStatus);
                                _isSendingRequest = false;
                                OnError(ErrorManager.ErrorType.httpError, "Unhandled country code status");
                                break;
                        }
                        break;
                    default:
                        GameRequestsController.LogUnhandledStatusCode(ccResponseStatus);
                        _isSendingRequest = false;
                        OnError(ErrorManager.ErrorType.httpError, "Unhandled country code status");
                        break;
                }
            });
        }

        /// <summary>
        /// Asks for the host of this country code and, on Ok/Ok, switches all later requests to
        /// that host before fetching app data; every other status records an httpError.
        /// </summary>
        private void ProceedWithSpecificHost(string countryCode)
        {
            GameRequestsController.CountryRoutingRequests.GetHost(countryCode, (hostResponseStatus, hostResponseData) =>
            {
                switch (hostResponseStatus.GeneralStatusCode)
                {
                    case BaseResponseStatus.GeneralStatusCodes.Ok:
                        GetHostResponseStatus.OkStatusCodes okStatus = (GetHostResponseStatus.OkStatusCodes)hostResponseStatus.GetSpecificStatusCodeAsEnum();
                        switch (okStatus)
                        {
                            case GetHostResponseStatus.OkStatusCodes.Ok:
                                RequestPaths.ChangeHost(hostResponseData.countryCodeHost.hostAddress);
                                GetAppVersionsAndTexts();

                                break;

                            default:
                                GameRequestsController.LogUnhandledStatusCode(hostResponseStatus);
                                _isSendingRequest = false;
                                OnError(ErrorManager.ErrorType.httpError, "Unhandled host status");
                                break;
                        }
                        break;
                    case BaseResponseStatus.GeneralStatusCodes.KnownError:
                        GetHostResponseStatus.ErrorStatusCodes errorStatus = (GetHostResponseStatus.ErrorStatusCodes)hostResponseStatus.GetSpecificStatusCodeAsEnum();
                        switch (errorStatus)
                        {
                            default:
                                GameRequestsController.LogUnhandledStatusCode(hostResponseStatus);
                                _isSendingRequest = false;
                                OnError(ErrorManager.ErrorType.httpError, "Unhandled host status");
                                break;
                        }
                        break;
                    default:
                        GameRequestsController.LogUnhandledStatusCode(hostResponseStatus);
                        _isSendingRequest = false;
                        OnError(ErrorManager.ErrorType.httpError, "Unhandled host status");
                        break;
                }
            });
        }

        /// <summary>
        /// Posts with no body to the app data path on the newly chosen host, and the guard is
        /// released whatever the outcome. A network failure maps to internetConnection and any
        /// other HTTP failure to httpError.
        /// </summary>
        private void GetAppVersionsAndTexts()
        {
            RequestsController.SendPostRequest(
            RequestPaths.LoadingPaths.GET_APP_DATA,
            null,
            false,
            delegate (UnityEngine.Networking.UnityWebRequest response)
        {
            _isSendingRequest = false;
            if (!response.isHttpError && !response.isNetworkError)
            {
                GetIAPCatalog(response);
            }
            else
            {
                OnError(response.isNetworkError ? ErrorManager.ErrorType.internetConnection : ErrorManager.ErrorType.httpError, response.error);
            }
        });
        }

        /// <summary>
        /// Parses the app data now but only acts on it after the catalog request. iOS players use
        /// the iOS catalog address; every other platform, including the editor, uses the Android
        /// one.
        /// </summary>
        private void GetIAPCatalog(UnityEngine.Networking.UnityWebRequest response)
        {
            var appDataJson = response.downloadHandler.text;
            var appDataReponse = JsonUtility.FromJson<AppDataReponse>(appDataJson);
            var catalogAddress = Application.platform == RuntimePlatform.IPhonePlayer ? RequestPaths.IAPModulePaths.IOS_CATALOG_COMPLETE_ADDRESS : RequestPaths.IAPModulePaths.ANDROID_CATALOG_COMPLETE_ADDRESS;
            RequestsController.SendGetRequest(catalogAddress, null, false, (UnityEngine.Networking.UnityWebRequest catalogResponse) => CatalogCallback(catalogResponse, appDataReponse));
        }

        /// <summary>
        /// A catalog failure records an error, yet the chain still goes on to CheckTexts. Because
        /// LoadApp checks the error type before the scene, startup then ends with an error report.
        /// </summary>
        private void CatalogCallback(UnityEngine.Networking.UnityWebRequest response, AppDataReponse appData)
        {
            if (!response.isHttpError && !response.isNetworkError)
            {
                var catalogJSON = response.downloadHandler.text;
                IAPCatalogModel.Instance.SetCatalog(catalogJSON);
            }
            else
            {
                OnError(response.isNetworkError ? ErrorManager.ErrorType.internetConnection : ErrorManager.ErrorType.httpError, response.error);
            }

            CheckTexts(appData);
        }

        /// <summary>
        /// Downloads texts only when production texts are enabled and the stored texts version
        /// differs from appData.text[0], or matches but the saved release file cannot be loaded;
        /// outside production nothing is downloaded. After that, the running version must appear in
        /// appData.app to move on to login; otherwise, or when app is null, an update is required.
        /// </summary>
        private void CheckTexts(AppDataReponse appData)
        {
            var getTexts = AreProductionTextsEnable;

            // appData.text must hold at least one entry whenever this condition reaches the
            // comparison.
            if (getTexts && EncryptedPlayerPrefs.HasKey(TEXTS_VERSION_KEY) && EncryptedPlayerPrefs.GetString(TEXTS_VERSION_KEY) == appData.text[0])
            {
                getTexts = !TranslationsAPIHandler.FetchFromLastReleaseFile();
            }
            if (getTexts)
            {
                GetTexts(appData);
            }
            else
            {
                if (appData.app != null)
                {
                    // Array.Find returns null when no listed version equals Application.version.
                    if (Array.Find(appData.app, (p => Application.version == p)) != null)
                    {
                        CheckAuthentication();
                        return;
                    }
                }
                UpdateVersion();
            }
        }

        /// <summary>
        /// The loading-texts object stays visible for the whole request and is hidden first thing
        /// in the callback.
        /// </summary>
        private void GetTexts(AppDataReponse appData)
        {
            _loadingTexts.SetActive(true);

            RequestsController.SendGetRequest(RequestPaths.LoadingPaths.GET_TEXTS_DATA, null, false, delegate (UnityEngine.Networking.UnityWebRequest textsData)
            {
                _loadingTexts.SetActive(false);
                if (!textsData.isNetworkError && !textsData.isHttpError)
                {
                    Debug.Log("Trying to set new text dictionaries");
                    var textsDataObject = textsData.downloadHandler.text;
                    var response = JsonUtility.FromJson<TextsResponse>(textsDataObject);

                    // The version is stored only when the file update succeeds, so a failed write
                    // makes the next launch download the texts again.
                    if (TranslationsAPIHandler.UpdateReleaseTextsFile(response.simpleTexts, response.composedTexts))
                    {
                        EncryptedPlayerPrefs.SetString(TEXTS_VERSION_KEY, appData.text[0]);
                    }

                    // Same version check as in CheckTexts.
                    if (appData.app != null)
                    {
                        if (Array.Find(appData.app, (p => Application.version == p)) != null)
                        {
                            CheckAuthentication();
                            return;
                        }
                    }
                    UpdateVersion();
                }
                else
                {
                    OnError(textsData.isNetworkError ? ErrorManager.ErrorType.internetConnection : ErrorManager.ErrorType.httpError, textsData.error);
                }
            });
        }

        private void OnLoadIsSuccessful()
        {
        }

        /// <summary>
        /// Only records the error, and LoadApp picks it up on its next poll; a later call
        /// overwrites both fields.
        /// </summary>
        private void OnError(ErrorManager.ErrorType errorType, string message = "")
        {
            _errorType = errorType;
            _errorMessage = message;
        }

        /// <summary>
        /// Goes through the error path: LoadApp reports updateVersion through ErrorManager with the
        /// last stored message, which is empty if none was set.
        /// </summary>
        private void UpdateVersion()
        {
            _errorType = ErrorManager.ErrorType.updateVersion;
        }

        /// <summary>
        /// Tries a silent login when a username is stored together with either a password or a
        /// login option; with neither, it goes straight to the login scene.
        /// </summary>
        private void CheckAuthentication()
        {
            _isFullyLoaded = true;

            if (EncryptedPlayerPrefs.HasKey("username") && (EncryptedPlayerPrefs.HasKey("password") || EncryptedPlayerPrefs.HasKey("loginOption")))
            {
                var username = EncryptedPlayerPrefs.GetString("username");
                var password = EncryptedPlayerPrefs.GetString("password");
                // A missing loginOption falls back to Email; if the stored text does not parse,
                // loginType keeps the enum's default value.
                Enum.TryParse(EncryptedPlayerPrefs.GetString("loginOption", LoginHouseScreenRegister.LoginOptionType.Email.ToString()), out LoginHouseScreenRegister.LoginOptionType loginType);

                AuthenticationAPIHandler.AuthenticateAccount(
                    username,
                    password,
                    loginType,
                    string.Empty,
                    true,
                    (responseStatus, responseData) =>
                    {
                        switch (responseStatus.GeneralStatusCode)
                        {
                            case BaseResponseStatus.GeneralStatusCodes.Ok:
                                LoginResponseStatus.OkStatusCodes okStatus = (LoginResponseStatus.OkStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum();
                                switch (okStatus)
                                {
                                    // Other OK codes, and errors not listed below, record an
                                    // error for LoadApp to report.
                                    case LoginResponseStatus.OkStatusCodes.LoggedInPreviousAccount:
                                        OnLoggedIn(responseData);
                                        break;

                                    default:
                                        OnError(ErrorManager.ErrorType.httpError, "Unhandled login status");
                                        break;
                                }
                                break;
                            case BaseResponseStatus.GeneralStatusCodes.KnownError:
                                LoginResponseStatus.ErrorStatusCodes errorStatus = (LoginResponseStatus.ErrorStatusCodes)responseStatus.GetSpecificStatusCodeAsEnum();
                                var loginMode = EncryptedPlayerPrefs.GetString("LoginMode");

                                switch (errorStatus)
                                {
                                    // An account the server no longer knows sends the user to the
                                    // login menu.
                                    case LoginResponseStatus.ErrorStatusCodes.AccountDoesNotExist:
                                        _targetScene = "Allera_Login";
                                        LoginController.InitScreen = LoginController.LoginScreens.menu;
                                        break;

                                    case LoginResponseStatus.ErrorStatusCodes.InvalidCredentials:
                                        _targetScene = "Allera_Login";
                                        // Picks the login screen that matches the account profile;
                                        // a school account also gets its username pre-filled.
                                        switch (responseData.context.profile.name)
                                        {
                                            case "Home":
                                                LoginController.InitScreen = LoginController.LoginScreens.house_account_login;
                                                break;
                                            case "School":
                                                LoginController.InitScreen = LoginController.LoginScreens.school_account_login;
                                                LoginSchoolScreenLogin.InitialUsername = username;
                                                break;
                                            default:
                                                LoginController.InitScreen = LoginController.LoginScreens.menu;
                                                break;
                                        }
                                        break;

                                    default:
                                        OnError(ErrorManager.ErrorType.httpError, "Unhandled login status");
                                        break;
                                }
                                break;

                            default:
                                OnError(ErrorManager.ErrorType.httpError, "Unhandled login status");
                                break;
                        }
                    });
            }
            else
            {
                _targetScene = "Allera_Login";
            }
        }

        /// <summary>
        /// Chooses the destination after a successful account login. School accounts get their
        /// subscription mapped first. Without the school-code option, the scene depends on
        /// data.isSet; with it, the last stored user is authenticated and the session decides the
        /// scene. Other accounts authenticate their first linked user.
        /// </summary>
        private void OnLoggedIn(GameRequestsController.LoginRequests.LoginAccountResponseData responseData)
        {
            if (responseData.data.account.profile.name == "School")
            {
                AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Mapper.SchoolSubscriptionMapper().Map(responseData);
                if (!AlleraLoginData.SchoolCodeOption)
                {
                    if (responseData.data.isSet)
                    {
                        _targetScene = "Home";
                    }
                    else
                    {
                        LoginController.InitScreen = LoginController.LoginScreens.school_loginSuccesfull;
                        _targetScene = "Allera_Login";
                    }
                }
                else
                {
                    var user = AlleraLoginData.LastUser;
                    if (user == null)
                    {
                        // Reported through ErrorManager directly rather than recorded with
                        // OnError, so _errorType and _targetScene stay unchanged.
                        ErrorManager.OnError(ErrorManager.ErrorType.internalError, "Unable to get user from encrypted storage");
                        return;
                    }

                    AuthenticationAPIHandler.AuthenticateUser(
                        user,
                        user.password,
                        (result, response, data) =>
                        {
                            if (result)
                            {
                                _targetScene = SessionController.GetSessionSceneToLoadForCurrentUser();
                            }
                            else
                            {
                                // A failed stored-user login deletes every stored preference,
                                // credentials included, before the error is reported.
                                RemoveAllStoredData();
                                ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Error on authenticaton of stored user");
                            }
                        });
                }
            }
            else
            {
                // Only the first linked user is authenticated; a null or empty list records an
                // internalError.
                if (responseData.data.users != null && responseData.data.users.Length > 0)
                {
                    var user = responseData.data.users[0];

                    AuthenticationAPIHandler.AuthenticateUser(
                        user,
                        user.password,
                        (responseResult, data, requestResponse) =>
                        {
                            if (responseResult)
                            {
                                _targetScene = SessionController.GetSessionSceneToLoadForCurrentUser();
                            }
                            else
                            {
                                OnError(requestResponse.isNetworkError ? ErrorManager.ErrorType.internetConnection : ErrorManager.ErrorType.httpError, requestResponse.error);
                            }
                        }
                        );
                }
                else
                {
                    OnError(ErrorManager.ErrorType.internalError, "Free account have no linked users");
                }
            }
        }

        /// <summary>
        /// ContextMenu makes this callable from the component's context menu in the Inspector.
        /// Prefs are initialized first because this can run even when Start has not.
        /// </summary>
        [ContextMenu("Delete stored data")]
        public void RemoveAllStoredData()
        {
            if (!EncryptedPlayerPrefs.IsInitialized())
            {
                EncryptedPlayerPrefs.Init();
            }
            EncryptedPlayerPrefs.DeleteAll();
        }
    }
}
