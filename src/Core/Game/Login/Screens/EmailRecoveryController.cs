/*
 * Handles the password-recovery email screen. RequestRemember returns early while a request is in
 * flight, while the resend cooldown runs, or when the email fails validation; otherwise it starts
 * the loading animation and sends a recovery request. The reply picks a translation key, stops the
 * animation, clears the busy flag and shows the translated text in _warningText. A successful
 * reply also starts a 30-second cooldown that keeps the submit button locked. Validation depends
 * on login state: logged-in users must type the school's email exactly, while logged-out users
 * need any valid address.
 */
using System.Collections;
using Contents.Scripts.Utils.UIToolKit;
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.GameRequests;
using static Core.Game.GameRequests.GameRequestsController;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using Utils;

namespace Core.Game.Login.Screens
{
    public class EmailRecoveryController : LoginScreenController
    {
        private const string RECOVERY_EMAIL_SENT = "S2172";
        private const string RECOVERY_EMAIL_FAILED = "S3677";
        /// <summary>
        /// Seconds before another recovery email may be requested.
        /// </summary>
        private const int TIME_TO_REACTIVATE_RESEND_MAIL = 30;

        /// <summary>
        /// Hosts the cooldown coroutine, so the cooldown depends on _parent staying active rather
        /// than on this screen.
        /// </summary>
        [SerializeField] private MonoBehaviour _parent;
        [SerializeField] private TMP_Text _warningText;
        [SerializeField] private JalleViaButton _submitButton;
        [SerializeField] private TMP_InputField _emailField;
        
        private bool _sendingRequest = false;
        private bool _mailAlreadySent = false;

        public TMP_InputField EmailField => _emailField;

        public void RequestRemember()
        {
            // Checks in order: an in-flight request, failed validation, then the running cooldown.
            if (_sendingRequest || !CheckInputs() || _mailAlreadySent)
            {
                return;
            }

            _sendingRequest = true;

            _submitButton.LoadingEffect.StartLoadingAnimation();
            GameRequestsController.RecoveryRequests.RecoverPassword(new RecoveryRequests.RecoveryRequestData()
                {
                    email = _emailField.text
                }, (RecoveryResponseStatus responseStatus) =>
                {
                    string textToReplace = "";
                    switch (responseStatus.GeneralStatusCode)
                    {
                        case BaseResponseStatus.GeneralStatusCodes.Ok:
                            textToReplace = RECOVERY_EMAIL_SENT;
                            // The cooldown starts only after a successful reply.
                            _parent.StartCoroutine(ActivateResendCode());
                            break;

                        case BaseResponseStatus.GeneralStatusCodes.KnownError:
                            textToReplace = RECOVERY_EMAIL_FAILED;
                            break;
                    }

                    _submitButton.LoadingEffect.FinishLoadingAnimation();
                    // The busy flag is cleared before the branches below, so a new request is
                    // possible whichever path returns.
                    _sendingRequest = false;

                    // The logged-out path also makes the back button usable again before showing
                    // the text.
                    if (!AccountData.IsLogged)
                    {
                        Debug.LogError("recovery1");
                        _warningText.SetText(TextTranslator.GetCurrentLanguageValue(textToReplace, 0, out _, false));
                        _warningText.gameObject.SetActive(true);
                        LoginInstance.BackButton.interactable = true;
                        return;
                    }
                    if(LoginInstance == null)
                    {
                        Debug.LogError("recovery2");
                        return;
                    }
                    Debug.LogError("recovery3");
                    _warningText.SetText(TextTranslator.GetCurrentLanguageValue(textToReplace, 0, out _, false));
                    _warningText.gameObject.SetActive(true);
                });
        }
        
        private bool CheckInputs()
        {
            bool result;
            if (!AccountData.IsLogged)
            {
                // Logged out, the text must be non-empty and pass UtilFunctions.IsEmailValid.
                result = !string.IsNullOrEmpty(_emailField.text) && UtilFunctions.IsEmailValid(_emailField.text);
            }
            else
            {
                // Logged in, the text must exactly match the school's stored email. A mismatch
                // returns here without any visible feedback.
                result = !string.IsNullOrEmpty(_emailField.text) && _emailField.text == AccountData.SchoolInformation.School.email;
                return result;
            }
            if (!result)
            {
                // When the field's parent has no Image but a message panel exists, the error is
                // shown in the panel; otherwise the parent Image is flashed.
                if (!_emailField.transform.parent.GetComponent<UnityEngine.UI.Image>() && LoginInstance.MessagePanel)
                {
                    LoginInstance.MessagePanel.ShowTranslatorMessage(RECOVERY_EMAIL_FAILED, null, MessagePanelScreen.MessageType.error);
                    return result;
                }
                // Flashes the field background from white to WrongColor and back.
                StartCoroutine(LerpColorCoroutine(Color.white,WrongColor,_emailField.transform.parent.GetComponent<UnityEngine.UI.Image>()));

                return result;
            }
            
            return result;
        }
        
        /// <summary>
        /// Runs two legs of about one second each, advancing t by the frame time. At 60 fps each
        /// leg lasts roughly 60 frames. The loop test runs before each lerp, so t is always below 1
        /// when it is used.
        /// </summary>
        public IEnumerator LerpColorCoroutine(Color32 origin, Color32 end, UnityEngine.UI.Image target)
        {
            float duration = 1f;
            var t = 0f;
            while (t < 1)
            {
                target.color = Color.LerpUnclamped(origin, end, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / duration;
            }

            t = 0f;
            while (t < 1)
            {
                target.color = Color.LerpUnclamped(end, origin, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / duration;
            }

            yield break;
        }

        private void OnEnable()
        {
            // The field is emptied each time the screen is shown.
            _emailField.text = "";
        }

        private IEnumerator ActivateResendCode()
        {
            // Both flags are set before the wait, so RequestRemember rejects clicks for the whole
            // cooldown.
            _mailAlreadySent = true;
            _submitButton.Interactable = false;
            yield return new WaitForSeconds(TIME_TO_REACTIVATE_RESEND_MAIL);
            _mailAlreadySent = false;
            _submitButton.Interactable = true;
        }
    }
}
