/*
 * Edits an existing user. Save ignores calls while _sendingRequest is set; otherwise SendRequest
 * sets that flag, starts the submit button's loading animation and fills a RequestData from the
 * three input fields and the id of the user being edited.
 */
using Contents.UI.UtilsUI;
using Core.Auth;
using Core.EditorTools.Inspector.Attributes;
using Core.Network.Requests.PRO;
using Core.TranslationModule.Components;
using TMPro;
using UI.LoginController;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginEditUserScreen : LoginScreenController
    {
        [SerializeField] private TMP_InputField _nameField;
        [SerializeField] private TMP_InputField _surnameField;
        [SerializeField] private TMP_InputField _accesCodeField;
        [SerializeField] private JalleViaButton _submitButton;
        
        private bool _sendingRequest = false;

        public void Save()
        {
            if (_sendingRequest)
            {
                return;
            }
            SendRequest();
        }

        public void Cancel()
        {
            
        }
        
        private void SendRequest()
        {
            // The flag is set first, so further Save calls return early.
            _sendingRequest = true;
            _submitButton.LoadingEffect.StartLoadingAnimation();
            RequestData requestData = new RequestData();

            // The classroom is a fixed value of 1, not read from any field.
            requestData.classroom = 1;
            requestData.name = _nameField.text;
            requestData.surname = _surnameField.text;
            // The access-code field is what fills the password.
            requestData.password = _accesCodeField.text;
            requestData.user = LoginInstance.SchoolInformation.EditingUser.id;
        }
        
        

        /// <summary>
        /// A plain value type, so each SendRequest call builds its own copy.
        /// </summary>
        [System.Serializable]
        private struct RequestData
        {
            public int user;
            public string name;
            public string surname;
            public string password;
            public int classroom;
        }
    }
}
