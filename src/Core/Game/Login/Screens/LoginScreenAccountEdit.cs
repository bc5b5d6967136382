/*
 * Edits the school account's name, email and password and sends them to the server as a JSON PUT
 * request. The main button only calls SendRequest while it is interactable. Before sending,
 * CheckInputs marks each invalid field with the wrong color and a placeholder message. On success
 * the local account data and stored credentials are updated, and a confirmation message goes back
 * a screen when acknowledged. Each enable clears both password fields and reloads the name and
 * email from the account data.
 */
using System;
using static Core.Others.RequestPaths;
using Core.Game.Data;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Contents.UI.UtilsUI;
using TMPro;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginScreenAccountEdit : LoginScreenController
    {
        #region SERIALIZED_FIELDS

        [SerializeField] TMP_InputField _nameField;
        [SerializeField] TMP_InputField _emailField;
        [SerializeField] TMP_InputField _currentPasswordField;
        [SerializeField] TMP_InputField _newPasswordField;

        [SerializeField] JalleViaButton _mainButton;

        #endregion

       

        const string NEW_PSW = "S3126";
        const string REPEAD_PSW = "S3137";

        /// <summary>
        /// Hides the base Awake but still calls it first.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            _nameField.text = AccountData.SchoolInformation.School.name;
            _emailField.text = AccountData.Account.username;
            _mainButton.AttachedButton.onClick.AddListener(() =>
            {
	            if (!_mainButton.Interactable)
	            {
		            return;
	            }
                SendRequest();
            });
        }

        public void SendRequest()
        {
            if (CheckInputs())
            {
	            // An empty new-password field sends the stored password, so the account keeps its
	            // current password.
	            RequestData requestData = new RequestData
                {
                    name = _nameField.text,
                    password = _newPasswordField.text != string.Empty
                        ? _newPasswordField.text
                        : AccountData.Account.password,
                    email = _emailField.text
                };

                string req = JsonUtility.ToJson(requestData);
                // The JSON text is sent as UTF-8 bytes with a JSON content type.
                UploadHandler uploadRequest = new UploadHandlerRaw(
                    System.Text.Encoding.UTF8.GetBytes(req));

                uploadRequest.contentType = "application/json";

                _mainButton.LoadingEffect.StartLoadingAnimation();

                // The callback always stops the loading animation; on an HTTP or network error it
                // does nothing else, so the user sees no message and the local data stays the
                // same.
                RequestsController.SendPutRequest(LoginPaths.EDIT_SCHOOL_ACCOUNT, uploadRequest,
                    true, (response) =>
                    {
                        _mainButton.LoadingEffect.FinishLoadingAnimation();
                        if (!response.isHttpError && !response.isNetworkError)
                        {
                            // The local copies change only after the server has accepted the edit.
                            AccountData.SchoolInformation.School.name = _nameField.text;
                            AccountData.SchoolInformation.School.email = _emailField.text;
                            AccountData.Account.password = _newPasswordField.text != string.Empty
                                ? _newPasswordField.text
                                : AccountData.Account.password;
                            // This receives the stored password, which keeps the old one when
                            // the password was not changed.
                            AuthenticationAPIHandler.SetUsernameAndPassword(_emailField.text, AccountData.Account.password);

                            LoginInstance.MessagePanel.ShowTranslatorMessage("S3139",
                                type: Utils.MessagePanelScreen.MessageType.valid, actionOnOK: () =>
                                {
                                    LoginInstance.Back();
                                });
                        }
                    });
            }
        }

        void OnEnable()
        {
            _newPasswordField.text = String.Empty;
            _currentPasswordField.text = String.Empty;
            _nameField.text = AccountData.SchoolInformation.School.name;
            _emailField.text = AccountData.Account.username;

            // Resets the email text's position inside its input field each time the screen is
            // shown.
            _emailField.textComponent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
        
        /// <summary>
        /// All three checks run with no early return, so every bad field is marked in one attempt.
        /// </summary>
        private bool CheckInputs()
        {
            bool emailIsAllright = Utils.UtilFunctions.IsEmailValid(_emailField.text);
            if (!emailIsAllright)
            {
                TeacherMailIsIncorrect();
            }
            bool nameIsAllright = _nameField.text != String.Empty;
            if (!nameIsAllright)
            {
                TeacherNameIsIncorrect();
            }
            // Passes only when both password fields hold the same text, which includes both being
            // empty.
            bool passwordIsAllright = _currentPasswordField.text == _newPasswordField.text;
            if (!passwordIsAllright)
            {
                PasswordIsIncorrect();
            }

            return emailIsAllright && nameIsAllright && passwordIsAllright;
        }
        
        private void PasswordIsIncorrect()
        {
            LerpColor(Color.white, WrongColor,
                _currentPasswordField.transform.parent.GetComponent<Image>());
            LerpColor(Color.white, WrongColor, _newPasswordField.transform.parent.GetComponent<Image>());
            _newPasswordField.placeholder.GetComponentInChildren<TextTranslator>().SetImmediate("S3136");
            _newPasswordField.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;

            _currentPasswordField.placeholder.GetComponentInChildren<TextTranslator>().SetImmediate("S3136");
            _currentPasswordField.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;

            // Both fields are cleared so the error placeholder becomes visible.
            _currentPasswordField.text = String.Empty;
            _newPasswordField.text = String.Empty;
        }
        
        private void TeacherNameIsIncorrect()
        {
            LerpColor(Color.white, WrongColor,
                _nameField.transform.parent.GetComponent<Image>());
            _nameField.placeholder.GetComponentInChildren<TextTranslator>().SetImmediate("S3138");
            _nameField.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
        }

        private void TeacherMailIsIncorrect()
        {
            LerpColor(Color.white, WrongColor,
                _emailField.transform.parent.GetComponent<Image>());
            _emailField.placeholder.GetComponentInChildren<TextTranslator>().SetImmediate("S3122");
            _emailField.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
            // The email is cleared so the error placeholder shows; a bad name is already empty, so
            // it needs no clearing.
            _emailField.text = String.Empty;
        }

        /// <summary>
        /// Serialized with JsonUtility, so the field names become the JSON keys.
        /// </summary>
        [Serializable]
        private struct RequestData
        {
            public string name;
            public string email;
            public string password;
        }
    }
}
