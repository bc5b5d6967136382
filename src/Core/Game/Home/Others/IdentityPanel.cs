/*
 * Asks for the account password again and checks it with the server before running a configured
 * UnityEvent. When a slider toggle is present, it gates the submit button. Enter calls
 * AuthenticateAccount, and its callback starts ResultAnimation. That animation colors the input
 * red or green for one second, then either invokes the action on success or, on a known error,
 * clears the field and re-enables the buttons. InitPanel runs on both Start and OnEnable.
 * OnDisable stops pending animations and restores the field, its color and the buttons.
 */
using Contents.UI.UtilsUI;
using Core.Game.GameRequests;
using Core.Game.Login.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.Game.Home.Others
{
    public class IdentityPanel : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _passwordField;
        [SerializeField] private Slider _toggle;
        [SerializeField] private Image _toggleImage;
        [SerializeField] private JalleViaButton _cancelButton;
        [SerializeField] private Image _inputImage;
        [SerializeField] private JalleViaButton _submitButton;
        [Header("Action invoked on password is verified")]
        [SerializeField] private UnityEngine.Events.UnityEvent _action;
        readonly Color32 OFF_COLOR = Color.white;
        Color32 _onColor;
        Color _defaultColor = Color.white;

        void Start()
        {
            InitPanel();
        }
        private void InitPanel()
        {
            // Remembers the input's starting color so OnDisable can restore it.
            if (_inputImage != null)
                _defaultColor = _inputImage.color;
            else
                _defaultColor = Color.white;

            // The toggle image's starting color is used as its "on" color; white is used for off.
            _onColor = (Color32)_toggleImage.color;
            if (_toggle != null)
            {
                // Submit is enabled only while the slider sits exactly at 1.
                _submitButton.Interactable = _toggle.value == 1;
                _toggle.onValueChanged.AddListener((float value) =>
                {
                    _toggleImage.color = value == 0 ? OFF_COLOR : _onColor;
                    _submitButton.Interactable = value == 1f;
                });
            }
            else
            {
                // Without a toggle, submitting is always allowed.
                _submitButton.Interactable = true;
            }

            // The last JalleViaButton child in hierarchy order becomes the button the Enter key
            // triggers.
            var jalleviaButtons = GetComponentsInChildren<JalleViaButton>();
            if (jalleviaButtons != null && jalleviaButtons.Length > 0)
            {
                _jalleviaMainButton = jalleviaButtons[jalleviaButtons.Length - 1];
            }
        }

        public void Enter()
        {
            // An empty password skips the server and plays the failure animation with a locally
            // built 400 status.
            if (_passwordField.text == string.Empty)
            {
                // password was incorrect
                LoginResponseStatus response = new LoginResponseStatus(400L, new ResponseStatusMessage(2, "faked incorrect password"));
                StartCoroutine(ResultAnimation(response));
                return;
            }

            // Cancel stays disabled until ResultAnimation reports a known error.
            _cancelButton.Interactable = false;
            _submitButton.LoadingEffect.StartLoadingAnimation();
            var loginOption = LoginHouseScreenRegister.LoginOptionType.Email;
            // The last chosen login type is read from encrypted prefs, with Email used when the
            // key is missing.
            System.Enum.TryParse(EncryptedPlayerPrefs.GetString("loginOption", loginOption.ToString()), out loginOption);
            // Sends the account username stored in AccountData with the typed password; the empty
            // string and false are passed as given.
            Login.AuthenticationAPIHandler.AuthenticateAccount(Data.AccountData.Account.username, _passwordField.text, loginOption, "", false, (GameRequests.LoginResponseStatus responseStatus, GameRequests.GameRequestsController.LoginRequests.LoginAccountResponseData responseData) =>
            {
                StartCoroutine(ResultAnimation(responseStatus));
            });
        }
        System.Collections.IEnumerator ResultAnimation(LoginResponseStatus responseStatus)
        {
            _cancelButton.Interactable = false;
            // The input is red by default, and only an Ok status turns it green.
            _inputImage.color = new Color32(237, 52, 52, 255);
            if (responseStatus.GeneralStatusCode == BaseResponseStatus.GeneralStatusCodes.Ok)
                _inputImage.color = new Color32(0, 216, 109, 255);

            yield return new WaitForSeconds(1);

            // Resets to white, not to the remembered default color; only OnDisable restores that.
            _inputImage.color = Color.white;

            _submitButton.LoadingEffect.FinishLoadingAnimation();

            // Statuses other than Ok and KnownError leave cancel disabled and the password in
            // place.
            switch (responseStatus.GeneralStatusCode)
            {
                case GameRequests.BaseResponseStatus.GeneralStatusCodes.Ok:
                    {
                        _action?.Invoke();
                    }
                    break;

                case GameRequests.BaseResponseStatus.GeneralStatusCodes.KnownError:
                    {
                        _submitButton.Interactable = _cancelButton.Interactable = true;
                        _passwordField.text = string.Empty;
                    }
                    break;
            }
        }
        JalleViaButton _jalleviaMainButton;
        void Update()
        {
            // Listen for ENTER key to press the pin button
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Enter does nothing while the main button is not interactable or has no attached
                // Button.
                if (_jalleviaMainButton != null && _jalleviaMainButton.Interactable && _jalleviaMainButton.AttachedButton != null)
                {
                    _jalleviaMainButton.AttachedButton.onClick.Invoke();
                }
            }
        }

        void OnDisable()
        {
            // Stops a running ResultAnimation so it cannot invoke the action or recolor the input
            // after the panel is hidden.
            StopAllCoroutines();
            if (_inputImage != null)
                _inputImage.color = _defaultColor;

            _passwordField.text = string.Empty;
            _submitButton.Interactable = _cancelButton.Interactable = true;
        }

        void OnEnable()
        {
            InitPanel();
        }
    }
}
