/*
 * Collects an email address to link with the code held in the screen parameter. Enabling the
 * screen clears the field, translates its texts, disables the send button until the input passes
 * validation, and wires both listeners, which OnDisable removes again. Sending starts the button's
 * loading animation and posts the code and email. On success the credentials and the chosen email
 * are stored and the start-up scene is loaded; on failure an error is reported and the user stays
 * on this screen.
 */
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.Login.AlleraLogin.DataModel;
using static Core.Game.Login.Allera.RequestData.GameRequestsController;
using Core.Others;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

namespace Core.Game.Login.Allera.Screens
{
    public class LinkAssociationScreen : LoginScreenControllerParameter<AlleraLoginDataModel>
    {
        private const string HEADER_TEXT_ID = "S4573";
        private const string INTRO_EMAIL_TEXT_ID = "S4574";
        private const string PRIVACY_POLICY_TEXT_ID = "S1974";
        private const string BUTTON_TEXT_ID = "S4575";

        [SerializeField] private TextMeshProUGUI _headerText;
        [SerializeField] private TextMeshProUGUI _introEmailText;
        [SerializeField] private JalleViaButton _sendButton;
        [SerializeField] private TextMeshProUGUI _buttonText;
        [SerializeField] private TMP_InputField _emailInput;
        [SerializeField] private TextMeshProUGUI _privacyPolicyText;
        [SerializeField] private GameObject _confirmPanel;

        private void OnEnable()
        {
            // The field is cleared before the change listener is attached, so this reset does not
            // run the validator; the explicit call two lines down sets the initial, disabled state
            // instead.
            _emailInput.text = string.Empty;
            SetTexts();
            UpdateInteractableWithEmailValidationStatus(_emailInput.text);
            _emailInput.onValueChanged.AddListener(UpdateInteractableWithEmailValidationStatus);
            _sendButton.AttachedButton.onClick.AddListener(SendRequest);
        }

        private void OnDisable()
        {
            _emailInput.onValueChanged.RemoveListener(UpdateInteractableWithEmailValidationStatus);
            _sendButton.AttachedButton.onClick.RemoveListener(SendRequest);
        }

        private void SetTexts()
        {
            _headerText.SetText(TextTranslator.GetCurrentLanguageValue(key: HEADER_TEXT_ID));
            _introEmailText.SetText(TextTranslator.GetCurrentLanguageValue(key: INTRO_EMAIL_TEXT_ID));
        }

        private void UpdateInteractableWithEmailValidationStatus(string text)
        {
            // Reads the field rather than the argument; both carry the same text when fired by
            // onValueChanged. The empty check short-circuits, so IsEmailValid only ever sees
            // non-empty input.
            _sendButton.Interactable = _emailInput.text != string.Empty && UtilFunctions.IsEmailValid(_emailInput.text);
        }

        private void SendRequest()
        {
            _sendButton.LoadingEffect.StartLoadingAnimation();
            RequestsAlleraLogin.SendLinkEmailWithCodeRequest(_screenParameter.code, _emailInput.text,
                request =>
                {
                    // The loading animation stops before branching, so the button recovers whether
                    // the request succeeded or failed.
                    _sendButton.LoadingEffect.FinishLoadingAnimation();
                    
                    // HTTP and network errors block progress; only a successful link continues to
                    // the next step.
                    if (!request.isHttpError && !request.isNetworkError)
                    {
                        ContinueToNextStep();
                    }
                    else
                    {
                        ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Invalid email");
                    }
                }
                );
        }

        public void ContinueToNextStep()
        {
            // Init runs before any write to the encrypted prefs. A null username is stored as an
            // empty string, and the code from the screen parameter is saved under the password
            // key.
            EncryptedPlayerPrefs.Init();
            EncryptedPlayerPrefs.SetString("username", _screenParameter.user.username ?? string.Empty);
            EncryptedPlayerPrefs.SetString("password", _screenParameter.code);

            AlleraLoginData.SchoolCodeOption = true;
            AlleraLoginData.LastUser = _screenParameter.user;
            AlleraLoginData.AssignedSchoolCodeEmail = _emailInput.text;
            
            SceneLoader.LoadScene("AppStartLoadingAllera");
        }
    }
}
