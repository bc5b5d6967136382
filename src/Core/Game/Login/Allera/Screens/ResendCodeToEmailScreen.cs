/*
 * Screen where the user enters an email to have a recovery code sent to it. The accept button is
 * interactable only while the input holds a valid email. Pressing it shows a loading effect and
 * sends the request. On an HTTP error a notification is shown; otherwise a popup opens with the
 * email. Each time the screen is enabled, the input is cleared and the texts are translated again.
 */
using Contents.UI.Others;
using Contents.UI.UtilsUI;
using Core.Game.Login.Allera.RequestData;
using Core.Others;
using Core.TranslationModule.Components;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

namespace Core.Game.Login.Allera.Screens
{
    public class ResendCodeToEmailScreen : LoginScreenControllerParameter<LoginScreenParameter>
    {
        private const string CODE_RECOERY_TEXT_ID = "S4576";
        private const string ENTER_EMAIL_TEXT_ID = "S4577";
        private const string ACCEPT_BUTTON_TEXT_ID = "S4140";
        private const string INPUT_FIELD_TEXT_ID = "S4578";

        [SerializeField] private TextMeshProUGUI _codeRecoveryText;
        [SerializeField] private TextMeshProUGUI _enterEmailText;
        [SerializeField] private TMP_InputField _emailInputField;
        [SerializeField] private JalleViaButton _acceptButton;
        [SerializeField] private TextMeshProUGUI _acceptButtonText;
        [SerializeField] private TextMeshProUGUI _placeHolderText;
        [SerializeField] private ResendCodePopup _popup;

        #region Initialize

        /// <summary>
        /// Listeners are added here rather than in OnEnable, so they are registered once for the
        /// object's lifetime and are not stacked on each activation.
        /// </summary>
        protected override void Awake()
        {
            //Init UI
            _acceptButton.AttachedButton.onClick.AddListener(SendRecoveryEmail);
            _emailInputField.onValueChanged.AddListener(UpdateInteractableWithEmailValidationStatus);
            
            base.Awake();
        }

        private void OnEnable()
        {
            // Clearing the input on every activation means no stale email remains from a previous
            // visit.
            _emailInputField.text = string.Empty;
            SetTexts();
            // Called explicitly so the button state matches the empty input even if clearing the
            // text raised no change event.
            UpdateInteractableWithEmailValidationStatus(_emailInputField.text);
        }
        
        private void SetTexts()
        {
            bool translated;
            // Texts are fetched on each enable, so they follow the language that is current at
            // that moment.
            _codeRecoveryText.SetText(TextTranslator.GetCurrentLanguageValue(CODE_RECOERY_TEXT_ID, 0, out translated, false));
            _enterEmailText.SetText(TextTranslator.GetCurrentLanguageValue(ENTER_EMAIL_TEXT_ID, 0, out translated, false));
            _acceptButtonText.SetText(TextTranslator.GetCurrentLanguageValue(ACCEPT_BUTTON_TEXT_ID, 0, out translated, false));
            _placeHolderText.SetText(TextTranslator.GetCurrentLanguageValue(INPUT_FIELD_TEXT_ID, 0, out translated, false));
        }

        #endregion

        private void SendRecoveryEmail() {
            
            // The loading effect is stopped first thing in the callback, so it ends on both the
            // error and the success path.
            _acceptButton.LoadingEffect.StartLoadingAnimation();

            GameRequestsController.RequestsAlleraLogin.SendRecoveryCodeToEmailRequest(_emailInputField.text, request =>
            {
                _acceptButton.LoadingEffect.FinishLoadingAnimation();
                
                // Only an HTTP error counts as failure here; any other response goes on to open
                // the popup.
                if (request.isHttpError)
                {
                    NotificationsSystem.Instance.ShowNotification(
                        new Notification("Invalid email",
                            Notification.PriorityType.highest, 2.5f),
                        NotificationsSystem.NotificationShowMethod.overwrite);

                    return;
                }
                
                // The popup is given the input's text as it is when the response arrives.
                _popup.SetEmail(_emailInputField.text);
                _popup.gameObject.SetActive(true);
            });
        }

        private void UpdateInteractableWithEmailValidationStatus(string text)
        {
            // The empty check runs first; IsEmailValid decides every non-empty value.
            _acceptButton.Interactable = text != string.Empty && UtilFunctions.IsEmailValid(text);
        }

        public void GoToHome()
        {
            // Returns to the previous login screen through the shared login instance.
            LoginInstance.Back();
        }
    }
}
