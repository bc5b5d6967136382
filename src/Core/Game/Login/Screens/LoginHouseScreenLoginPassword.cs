/*
 * Password step of the home email login: it validates a non-empty password, hands it to the linked
 * login screen to send the request, and gets the outcome back through ShowLoginError or
 * OnLoggedIn. It keeps no login state of its own and reads IsLogging and IsLogged from the login
 * screen, so both screens share one guard against a second request.
 */
using Contents.UI.Others;
using Contents.UI.UtilsUI;
using Core.Game.GameRequests;
using Core.Others;
using Newtonsoft.Json;
using TMPro;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;
using static Core.Analytics.AnalyticsHelper;
using static Core.Game.Login.Screens.LoginHouseScreenLogin;
using TextTranslation = Core.TranslationModule.TextTranslation;

namespace Core.Game.Login.Screens
{
	public class LoginHouseScreenLoginPassword : LoginScreenController
	{
		[SerializeField]
		private TextTranslator _titleText;

		[SerializeField]
		private JalleViaButton _submitButton;

		[SerializeField]
		private TMP_InputField _passwordInput;

		[SerializeField]
		private TransitionPanelController _transitionPanel;

		[SerializeField]
		private LoginHouseScreenLogin _loginScreen;

		[SerializeField]
		private GameObject _invalidCredentialsTextGO;

		[SerializeField]
		private GameObject _recoveryEmailHelpGO;

		/// <summary>
		/// This PreLoginCosmetics only affects this screen; LoginWithEmail reaches the login
		/// screen's Login, which disables its own buttons before sending.
		/// </summary>
		public void Login()
		{
			if (IsLoginAllowed())
			{
				PreLoginCosmetics();
				_loginScreen.LoginWithEmail(_passwordInput.text);
			}
		}

		/// <summary>
		/// Called by the login screen on invalid credentials; while this screen is inactive,
		/// nothing is changed, not even the loading animation.
		/// </summary>
		public void ShowLoginError()
		{
			if (gameObject.activeInHierarchy)
			{
				_submitButton.LoadingEffect.FinishLoadingAnimation();
				LoginInstance.BackButton.interactable = true;
				LerpColor(Color.white, WrongColor, _passwordInput.transform.parent.GetComponent<Image>());
				_passwordInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
				_invalidCredentialsTextGO.SetActive(true);
			}
		}
		
		/// <summary>
		/// Starts the scene transition only while this screen is active; the login screen sets
		/// IsLogged and transitions itself when it is the active one.
		/// </summary>
		public void OnLoggedIn(GameRequestsController.LoginRequests.LoginAccountResponseData responseData)
		{
			
			if (gameObject.activeInHierarchy)
			{
				var targetScene = "AppStartLoadingAllera";
				_transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () => { SceneLoader.LoadScene(targetScene); });
			}
		}

		public void ShowRecoveryEmailHelp()
		{
			_recoveryEmailHelpGO.SetActive(true);
		}

		
		/// <summary>
		/// Each time it opens, the screen hides the old error, shows the current username in the
		/// title, resets the colours and empties the password.
		/// </summary>
		private void OnEnable()
		{
			_invalidCredentialsTextGO.SetActive(false);
			_titleText.Parameters = new []{_loginScreen.Username};
			_passwordInput.transform.parent.GetComponent<Image>().color = Color.white;
			_passwordInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = StdColor;
			_passwordInput.text = string.Empty;
		}

		private bool IsLoginAllowed()
		{
			return !_loginScreen.IsLogging && !_loginScreen.IsLogged && CheckInputs();
		}
		
		private void PreLoginCosmetics()
		{
			_invalidCredentialsTextGO.SetActive(false);
			_submitButton.LoadingEffect.StartLoadingAnimation();
			LoginInstance.BackButton.interactable = false;
		}

		/// <summary>
		/// Only an empty password is rejected; any other text passes, and the server judges it.
		/// </summary>
		private bool CheckInputs()
		{
			var inputsAreValids = true;

			if (_passwordInput.text == string.Empty)
			{
				LerpColor(Color.white, WrongColor, _passwordInput.transform.parent.GetComponent<Image>());
				_passwordInput.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
				inputsAreValids = false;
			}

			return inputsAreValids;
		}

	}
}
