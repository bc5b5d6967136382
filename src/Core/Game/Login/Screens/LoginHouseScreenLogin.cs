/*
 * Drives the home login screen, where an email entry or a social network sign-in behind a parental
 * gate ends in one authentication request whose status picks the next screen. Login checks
 * IsLoginAllowed, disables the buttons and sets _isLogging. Email then goes straight to
 * LaunchAuthenticationRequest, while a social login first logs the provider out and in and comes
 * back through OnSocialNetworkLogin. The response callback restores the buttons, clears _isLogging
 * and then loads the next scene, routes to registration or a password step, or shows an error on
 * the linked password screen. The password screen reads _isLogging and _isLogged too, so both
 * screens share one guard against a second request.
 */
using Contents.UI.Others;
using Contents.UI.UtilsUI;
using Core.Analytics;
using Core.Game.GameRequests;
using Core.Game.GameRequests.LicenceRequesters;
using Core.Game.Login;
using Core.Others;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using SocialNetworkAuthentication;
using Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
	public class LoginHouseScreenLogin : LoginScreenController
	{
		/// <summary>
		/// Seconds during which AutoSendRecoveryMail refuses to send another recovery email after
		/// one has gone out.
		/// </summary>
		private const int TIME_TO_RESET_EMAIL_RECOVERY = 30;
		
		[Serializable]
		public struct LoginDataRequest
		{
			public string username;
			public string password;
		}

		[Serializable]
		public struct LoginDataResponse
		{
			public string token;
			public string refreshToken;
		}

		/// <summary>
		/// Copied into the username field each time the screen is enabled; set to the typed
		/// username after invalid credentials so it is still filled in when the user returns.
		/// </summary>
		private static string _initialUsername = string.Empty;

		public static string InitialUsername { get => _initialUsername; set => _initialUsername = value; }
		/// <summary>
		/// When set, the next OnEnable clears it and starts one email login, unless a successful
		/// result in AlreadyLoggedInMessage is handled first.
		/// </summary>
		public static bool EmailAutoLogin { get; set; }

		[SerializeField]
		private JalleViaButton _submitButton;
		
		[SerializeField]
		private TMP_InputField _usernameInput;
		
		[SerializeField]
		private LoginController _loginController;
		
		/// <summary>
		/// Disabled together with the back button while a request runs, and enabled again by
		/// PostLoginCosmetics.
		/// </summary>
		[SerializeField]
		private Button[] _textButtons;

		[SerializeField]
		private TransitionPanelController _transitionPanel;
		[SerializeField]
		private LoginHouseScreenLoginPassword _passwordScreen;
		/// <summary>
		/// Every entry is deactivated in Awake, and this class has no platform check.
		/// </summary>
		[SerializeField]
		private List<GameObject> _mobileOnlyGameObjects;

		[SerializeField]
		private ParentalPanelController _parentalPanel;

		/// <summary>
		/// True from Login until the response arrives or a social sign-in fails; IsLoginAllowed
		/// rejects every new attempt while it is set.
		/// </summary>
		private bool _isLogging;
		/// <summary>
		/// Becomes true only when a successful login starts the scene transition on an active
		/// screen, and nothing in this class sets it back.
		/// </summary>
		private bool _isLogged;
		/// <summary>
		/// True for the whole WaitToResendCode window.
		/// </summary>
		private bool _recoveryMailIsAlreadySended;
		/// <summary>
		/// Incremented by each parental gate request; handlers compare their captured value against
		/// it.
		/// </summary>
		private int _parentalGateRequest;

		private SocialNetworkAuthenticationController _socialNetworkAuthenticationController = new SocialNetworkAuthenticationController();

		public bool IsLogging => _isLogging;
		public bool IsLogged => _isLogged;
		public string Username => _usernameInput.text;

		/// <summary>
		/// OnEnable reads this, and a successful result resumes authentication through
		/// OnSocialNetworkLogin without another provider prompt.
		/// </summary>
		public static SocialNetworkLoginResultMessage AlreadyLoggedInMessage { get; set; }

		/// <summary>
		/// Starts an email login with an empty password; the InvalidCredentials answer is what
		/// routes to a password or school login screen.
		/// </summary>
		public void GoToPasswordScreen()
		{
			if (IsLoginAllowed(LoginHouseScreenRegister.LoginOptionType.Email))
			{
				LoginWithEmail("");
			}
		}

		public void LoginWithEmail(string password)
		{
			Login(LoginHouseScreenRegister.LoginOptionType.Email, password);
		}

		public void LoginWithGoogle()
		{
			// One services value is captured for both the gate event logged now and the popup
			// event logged once the gate is passed.
			var eventServicesUsed = GetEventServicesUsed();
			// Only the handler added by the latest tap acts on a passed gate, and every handler
			// removes itself once the gate is passed; a wrong answer keeps them for another try.
			AddParentalGateHandler(() =>
			{
				AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_google_popup);
				Login(LoginHouseScreenRegister.LoginOptionType.Google);
			});
			_parentalPanel.Show();
			AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_google_parentalgate);
		}

		/// <summary>
		/// Same gate flow as LoginWithGoogle, with its own analytics events and login option.
		/// </summary>
		public void LoginWithFacebook()
		{
			var eventServicesUsed = GetEventServicesUsed();
			AddParentalGateHandler(() =>
			{
				AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_facebook_popup);
				Login(LoginHouseScreenRegister.LoginOptionType.Facebook);
			});
			_parentalPanel.Show();
			AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_facebook_parentalgate);
		}

		/// <summary>
		/// Same gate flow as LoginWithGoogle, with its own analytics events and login option.
		/// </summary>
		public void LoginWithApple()
		{
			var eventServicesUsed = GetEventServicesUsed();
			AddParentalGateHandler(() =>
			{
				AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_apple_popup);
				Login(LoginHouseScreenRegister.LoginOptionType.Apple);
			});
			_parentalPanel.Show();
			AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.family_login_socialnetwork_apple_parentalgate);
		}

		private void AddParentalGateHandler(Action onPassed)
		{
			// Example: tapping a first provider and then a second gives requests 1 and 2; when the
			// gate passes, both handlers unsubscribe, but only request 2 matches the counter, so
			// only the second login runs.
			var request = ++_parentalGateRequest;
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

		/// <summary>
		/// Copies the typed email into the shared house inputs and moves to the school login
		/// success screen; it does nothing while LoginInstance is null.
		/// </summary>
		public override void SetInputs()
		{
			if (LoginInstance != null)
			{
				LoginInstance.HouseInformation.CurrentInputs.email = _usernameInput.text;
				GoToScreen(LoginController.LoginScreens.school_loginSuccesfull);
			}
		}

		private void Awake()
		{
			base.Awake();
			foreach (GameObject mobileOnlyObject in _mobileOnlyGameObjects)
			{
				mobileOnlyObject.SetActive(false);
			}
		}

		/// <summary>
		/// Resets the field colours and username each time the screen opens, then resumes pending
		/// work. The social result is checked first, so when both are pending EmailAutoLogin stays
		/// set.
		/// </summary>
		private void OnEnable()
		{
			_usernameInput.transform.parent.GetComponent<Image>().color = Color.white;
			_usernameInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = StdColor;
			_usernameInput.text = _initialUsername;
			if (AlreadyLoggedInMessage.IsSuccessful)
			{
				OnSocialNetworkLogin(AlreadyLoggedInMessage);
			}
			else if(EmailAutoLogin)
			{
				EmailAutoLogin = false;
				Login(LoginHouseScreenRegister.LoginOptionType.Email);
			}
		}

		/// <summary>
		/// A refused IsLoginAllowed returns silently, so taps during a request or after success do
		/// nothing. Email sends the request at once. Each social option logs its provider out, then
		/// logs in again, and the result arrives at OnSocialNetworkLogin.
		/// </summary>
		private void Login(LoginHouseScreenRegister.LoginOptionType loginOptionType, string password = "")
		{
			if (!IsLoginAllowed(loginOptionType))
			{
				return;
			}
			PreLoginCosmetics();
			
			_isLogging = true;
			// Overwritten in every social case and not used by the email case.
			var socialNetworkProviderType = SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook;
			switch (loginOptionType)
			{
				case LoginHouseScreenRegister.LoginOptionType.Email:
					// Email sends no OAuth token; the password is empty when the call comes from
					// GoToPasswordScreen or auto-login.
					LaunchAuthenticationRequest(loginOptionType, _usernameInput.text, "", password);
					break;
				case LoginHouseScreenRegister.LoginOptionType.Google:
					socialNetworkProviderType = SocialNetworkAuthenticationController.SocialNetworkProviderType.Google;
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Logout();
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Login(OnSocialNetworkLogin);
					break;
				case LoginHouseScreenRegister.LoginOptionType.Facebook:
					socialNetworkProviderType = SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook;
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Logout();
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Login(OnSocialNetworkLogin);
					break;
				case LoginHouseScreenRegister.LoginOptionType.Apple:
					socialNetworkProviderType = SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple;
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Logout();
					_socialNetworkAuthenticationController.GetSocialNetworkProvider(socialNetworkProviderType).Login(OnSocialNetworkLogin);
					break;
			}
			
		}

		/// <summary>
		/// Shared by email and social logins; username is the email in both, and oAuthToken is
		/// empty for email. The callback ends the loading state before reading any status, then
		/// dispatches on the general code and then the specific one; general codes other than Ok
		/// and KnownError get no further handling.
		/// </summary>
		private void LaunchAuthenticationRequest(LoginHouseScreenRegister.LoginOptionType loginOptionType, string username, string oAuthToken, string password = "")
		{
			AuthenticationAPIHandler.AuthenticateAccount(username, password, loginOptionType, oAuthToken, true,
				(responseStatus, responseData) =>
				{
					PostLoginCosmetics();
					_isLogging = false;

					switch (responseStatus.GeneralStatusCode)
					{
						case BaseResponseStatus.GeneralStatusCodes.Ok:
							var okStatusCodeAsEnum = (LoginResponseStatus.OkStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();
							
							switch (okStatusCodeAsEnum)
							{
								// Only LoggedInPreviousAccount logs in; any other Ok code is just
								// logged as unhandled.
								case LoginResponseStatus.OkStatusCodes.LoggedInPreviousAccount:
									OnLoggedIn(responseData);
									break;
								default:
									GameRequestsController.LogUnhandledStatusCode(responseStatus);
									break;
							}
							break;
						case BaseResponseStatus.GeneralStatusCodes.KnownError:
							var errorStatusCodeAsEnum = (LoginResponseStatus.ErrorStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();
							switch (errorStatusCodeAsEnum)
							{
								// For a social login, the email, token and provider are stored as
								// a successful result on LoginHouseScreenRegister before moving to
								// the course screen; an email login moves there without storing
								// anything.
								case LoginResponseStatus.ErrorStatusCodes.AccountDoesNotExist:
									if (loginOptionType == LoginHouseScreenRegister.LoginOptionType.Facebook || loginOptionType == LoginHouseScreenRegister.LoginOptionType.Google || loginOptionType == LoginHouseScreenRegister.LoginOptionType.Apple)
									{
										// Each case overwrites this; the default branch returns
										// without navigating.
										var socialProvider = SocialNetworkAuthenticationController.SocialNetworkProviderType.Google;

										switch (loginOptionType)
										{
											case LoginHouseScreenRegister.LoginOptionType.Google:
												socialProvider = SocialNetworkAuthenticationController.SocialNetworkProviderType.Google;
												break;
											case LoginHouseScreenRegister.LoginOptionType.Facebook:
												socialProvider = SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook;
												break;
											case LoginHouseScreenRegister.LoginOptionType.Apple:
												socialProvider = SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple;
												break;
											default:
												Debug.LogError("unhandled social provider; should not fall here");
												return;
										}
										
										LoginHouseScreenRegister.AlreadyLoggedInMessage = new SocialNetworkLoginResultMessage(true,"", username, oAuthToken, socialProvider );
									}
									GoToScreen(LoginController.LoginScreens.house_course);
									break;
								// The username is kept for the next visit. While this screen is
								// active, the profile name picks the route: Home also sends a
								// recovery email, School hands the username to the school login
								// screen, and anything else goes to the password screen. While it
								// is inactive, for example behind the password screen, that screen
								// shows the error.
								case LoginResponseStatus.ErrorStatusCodes.InvalidCredentials:
									InitialUsername = username;
									Debug.Log("context:" + responseData.context.profile.name);
									if (gameObject.activeInHierarchy)
									{
										switch (responseData.context.profile.name)
										{
											case "Home":
												AutoSendRecoveryMail(username);
												GoToScreen(LoginController.LoginScreens.house_account_login_password);
												break;
											case "School":
												LoginSchoolScreenLogin.InitialUsername = username;
												GoToScreen(LoginController.LoginScreens.school_account_login);
												break;
											default:
												GoToScreen(LoginController.LoginScreens.house_account_login_password);
												break;
										}
									}
									else{
										_passwordScreen.ShowLoginError();
									}
									break;
								default:
									GameRequestsController.LogUnhandledStatusCode(responseStatus);
									break;
							}

							break;
					}
				}
			);
		}

		/// <summary>
		/// Sends at most one mail per window: the first call sends and starts WaitToResendCode on
		/// _loginController, and later calls return until the flag clears. StartCoroutine runs the
		/// body up to its first yield at once, so the flag is already true when this method
		/// returns.
		/// </summary>
		private void AutoSendRecoveryMail(string username)
		{
			if (_recoveryMailIsAlreadySended) return;
			SendRecoveryCodeByEmail(username);

			_loginController.StartCoroutine(WaitToResendCode());
		}
		/// <summary>
		/// Passes no callback, so the outcome of the request isn't observed here.
		/// </summary>
		private static void SendRecoveryCodeByEmail(string username)
		{
			GameRequestsController.RecoveryRequests.RecoverPassword(new GameRequestsController.RecoveryRequests.RecoveryRequestData() { email = username},null);
		}
		
		private IEnumerator WaitToResendCode()
		{
			_recoveryMailIsAlreadySended = true;
			yield return new WaitForSeconds(TIME_TO_RESET_EMAIL_RECOVERY);
			_recoveryMailIsAlreadySended = false;
		}

		/// <summary>
		/// On success, logs the provider's ok event, maps the provider back to a login option and
		/// authenticates with the provider's email and token; an unknown provider is logged but
		/// still sent as Email with the token. On failure only the loading state is undone, which
		/// lets IsLoginAllowed accept a new attempt.
		/// </summary>
		private void OnSocialNetworkLogin(SocialNetworkLoginResultMessage result)
		{
			if (result.IsSuccessful)
			{
				var analyticsEventServicesType = GetEventServicesUsed();
				var licenceRequestType = LoginHouseScreenRegister.LoginOptionType.Email;

				switch (result.SocialNetworkProvider)
				{
					case SocialNetworkAuthenticationController.SocialNetworkProviderType.Google:
						AnalyticsHelper.LogEvent(analyticsEventServicesType, AnalyticsHelper.EventType.family_login_socialnetwork_google_ok);
						licenceRequestType = LoginHouseScreenRegister.LoginOptionType.Google;
						break;
					case SocialNetworkAuthenticationController.SocialNetworkProviderType.Facebook:
						AnalyticsHelper.LogEvent(analyticsEventServicesType, AnalyticsHelper.EventType.family_login_socialnetwork_facebook_ok);
						licenceRequestType = LoginHouseScreenRegister.LoginOptionType.Facebook;
						break;
					case SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple:
						AnalyticsHelper.LogEvent(analyticsEventServicesType, AnalyticsHelper.EventType.family_login_socialnetwork_apple_ok);
						licenceRequestType = LoginHouseScreenRegister.LoginOptionType.Apple;
						break;
					default:
						Debug.LogError("Unknown provider: " + result.SocialNetworkProvider);
						break;
				}

				LaunchAuthenticationRequest(licenceRequestType, result.Email, result.OAuthToken);
			}
			else
			{
				PostLoginCosmetics();
				_isLogging = false;
			}
		}

		/// <summary>
		/// Email needs a valid address, and CheckInputs marks the field when it is invalid; social
		/// options need no input. Any option outside the switch stays false.
		/// </summary>
		private bool IsLoginAllowed(LoginHouseScreenRegister.LoginOptionType loginOptionType)
		{
			var inputsIsAllowed = false;
			switch (loginOptionType)
			{
				case LoginHouseScreenRegister.LoginOptionType.Email:
					inputsIsAllowed = CheckInputs();
					break;
				case LoginHouseScreenRegister.LoginOptionType.Google:
					inputsIsAllowed = true;
					break;
				case LoginHouseScreenRegister.LoginOptionType.Facebook:
					inputsIsAllowed = true;
					break;
				case LoginHouseScreenRegister.LoginOptionType.Apple:
					inputsIsAllowed = true;
					break;
			}

			return !_isLogging && !_isLogged && inputsIsAllowed;
		}
		
		/// <summary>
		/// Paired with PostLoginCosmetics, which the response callback or a failed social result
		/// calls; between the two calls, the back button and text buttons stay disabled.
		/// </summary>
		private void PreLoginCosmetics()
		{
			_submitButton.LoadingEffect.StartLoadingAnimation();
			LoginInstance.BackButton.interactable = false;
			
			for (int i = 0; i < _textButtons.Length; i++)
			{
				_textButtons[i].interactable = false;
			}
		}

		private void PostLoginCosmetics()
		{
			_submitButton.LoadingEffect.FinishLoadingAnimation();
			LoginInstance.BackButton.interactable = true;
			
			for (int i = 0; i < _textButtons.Length; i++)
			{
				_textButtons[i].interactable = true;
			}
		}

		/// <summary>
		/// Sets _isLogged and starts the transition only while this screen is active. The password
		/// screen's OnLoggedIn is always called and checks its own state, so whichever screen is
		/// showing loads the scene.
		/// </summary>
		private void OnLoggedIn(GameRequestsController.LoginRequests.LoginAccountResponseData responseData)
		{
			if (gameObject.activeInHierarchy)
			{
				_isLogged = true;
				var targetScene = "AppStartLoadingAllera";
				_transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () => { SceneLoader.LoadScene(targetScene); });
			}

			_passwordScreen.OnLoggedIn(responseData);
		}

		/// <summary>
		/// An invalid email fades the field background from white to WrongColor and recolours the
		/// placeholder; OnEnable restores both.
		/// </summary>
		private bool CheckInputs()
		{
			var inputsAreValids = true;

			if (!UtilFunctions.IsEmailValid(_usernameInput.text))
			{
				LerpColor(Color.white, WrongColor, _usernameInput.transform.parent.GetComponent<Image>());
				_usernameInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
				inputsAreValids = false;
			}

			return inputsAreValids;
		}

		/// <summary>
		/// When the screen before the current one is the menu, it goes back instead of pushing the
		/// menu again; otherwise it navigates to the menu. Indexing Count - 2 needs at least two
		/// navigation entries.
		/// </summary>
		public void NoAccount()
		{
			if (LoginInstance != null)
			{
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
		
		/// <summary>
		/// Fixed value, so every analytics event in this class is logged with
		/// TrackEventServicesType.Everything.
		/// </summary>
		private TrackEventServicesType GetEventServicesUsed()
		{
			return TrackEventServicesType.Everything;
		}
	}
}
