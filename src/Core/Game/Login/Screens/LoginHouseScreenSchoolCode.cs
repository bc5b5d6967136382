/*
 * Handles the school activation-code screen in two modes chosen by the static SelectedUser. At -1,
 * filling every box posts the code for checking and shows the returned school and classroom.
 * Continue then moves to the birthday screen and records the code, so entering it again is refused
 * locally. At any other value, the code is posted together with that user, and a success loads the
 * start scene. A pending request blocks a second send, and the boxes stay locked until the reply.
 * ResultAnimation flashes the result colour before unlocking them.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Contents.UI.Others;
using Contents.UI.UtilsUI;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

namespace Core.Game.Login.Screens
{
    public class LoginHouseScreenSchoolCode : LoginScreenController
    {
        [SerializeField] GameObject _backButton = null;
        [SerializeField] MultipleInputsController _schoolCode = null;
        [SerializeField] TextMeshProUGUI _classroomField = null;
        [SerializeField] TextMeshProUGUI _schoolField = null;
        [SerializeField] Image[] _boxImages = null;
        [SerializeField] GameObject[] _responsiveTexts = null;
        [SerializeField] GameObject _invalidCodeText = null;
        [SerializeField] TransitionPanelController _transitionPanel = null;
        [SerializeField] Color _validColor = default;
        [SerializeField] Color _errorColor = default;
        [SerializeField] JalleViaButton _continueButton = null;

        int _lastChilds = 1;
        /// <summary>
        /// True from send until reply; the filled-inputs handler ignores fills while it is set.
        /// </summary>
        bool _sendingRequest;
        bool _isValid = false;

        /// <summary>
        /// Codes already used to continue from this screen. SendRequest rejects them without a
        /// request, and OnBack drops the latest one.
        /// </summary>
        List<string> _usedCodes = new List<string>();
        /// <summary>
        /// -1 selects the registration check; any other value is a user id sent with the code.
        /// Awake reads it, so it has to be set before this component wakes, and OnDestroy resets
        /// it.
        /// </summary>
        static int _selectedUser = -1;
        public static int SelectedUser 
        { 
            get => _selectedUser; 
            set => _selectedUser = value; 
        }

        /// <summary>
        /// Fields read from the check reply by JsonUtility. name fills the classroom text and
        /// school fills the school text.
        /// </summary>
        [System.Serializable]
        private struct ServerResponse
        {
            public int classroom;
            public string name;
            public string school;
        }
        /// <summary>
        /// Body of the assignment request, serialised by JsonUtility under these field names.
        /// </summary>
        [System.Serializable]
        struct AssignUserAccount
        {
            public int user;
            public string activation_code;
        }

        public void DontHaveCode()
        {
            if (LoginInstance != null)
            {
                // Records that no code was given before moving to the course screen.
                LoginInstance.HaveSchoolCode = false;
                GoToScreen(LoginController.LoginScreens.house_course);
            }
        }

        private void SendRequest()
        {
            _invalidCodeText.SetActive(false);

            string inn = _schoolCode.InnerText;

            if (SelectedUser == -1)
            {
                // A code already used fails at once with the error animation, without contacting
                // the server.
                if(!_usedCodes.Contains(inn))
                {
                    // The body holds only the entered code, under activation_code.
                    string jsonData = "{\"activation_code\":\"" + inn + "\"}";
                    var uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonData));
                    uploadHandler.contentType = "application/json";
                    _continueButton.LoadingEffect.StartLoadingAnimation();

                    // Boxes stay locked until ResultAnimation or the network-error branch unlocks
                    // them.
                    for (int i = 0; i < _schoolCode.AttachedInputs.Length; i++)
                    {
                        _schoolCode.AttachedInputs[i].interactable = false;
                    }

                    RequestsController.SendPostRequest(RequestPaths.LoginPaths.CHECK_ACTIVATION_CODE, uploadHandler, false, OnResponseIsRecieved);
                    _sendingRequest = true;
                }
                else 
                {
                    StartCoroutine(ResultAnimation(false));
                }
            }
            else
            {
                AssignUserAccount assignment = new AssignUserAccount()
                {
                    activation_code = inn,
                    user = _selectedUser
                };

                _sendingRequest = true;

                _continueButton.LoadingEffect.StartLoadingAnimation();
                string jsonData = JsonUtility.ToJson(assignment);
                var uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonData));
                uploadHandler.contentType = "application/json";

                for (int i = 0; i < _schoolCode.AttachedInputs.Length; i++)
                {
                    _schoolCode.AttachedInputs[i].interactable = false;
                }
                // On success the inputs stay locked, and the transition panel plays before the
                // start scene loads. On a network or HTTP error, the inputs unlock, a network
                // error message shows and the code is cleared.
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.ADD_ACTIVATION_CODE, uploadHandler, true, (UnityWebRequest resp) =>
                    {
                        _sendingRequest = false;
                        _continueButton.LoadingEffect.FinishLoadingAnimation();
                        ErrorMessage._errorType = ErrorTypeEnum.Error;

                        if (!resp.isNetworkError && !resp.isHttpError)
                        {
                            _isValid = true;

                            StartCoroutine(ResultAnimation(true));
                            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, delegate ()
                            {
                                SceneLoader.LoadScene("AppStartLoadingAllera");
                            });
                        }
                        else 
                        {
                            for (int i = 0; i < _schoolCode.AttachedInputs.Length; i++)
                            {
                                _schoolCode.AttachedInputs[i].interactable = true;
                            }
                            LoginInstance.MessagePanel.ShowNetworkError();
                            _schoolCode.ClearAllInputValues();
                        }
                    });
            }
        }

        /// <summary>
        /// Always passes; the code is judged by the server reply instead.
        /// </summary>
        public override bool AreInputsValid()
        {
            return true;
        }

        private void Awake()
        {
            base.Awake();

            // Explanatory texts show only in registration mode. The back button and transition
            // panel show only in assignment mode.
            for (int i = 0; i < _responsiveTexts.Length; i++)
            {
                _responsiveTexts[i].SetActive(_selectedUser == -1);
            }

            _backButton.SetActive(!(_selectedUser == -1));
            _transitionPanel.gameObject.SetActive(!(_selectedUser == -1));

            _schoolCode.OnMultipleInputsAreFilled += delegate ()
            {
                // no more inputs, send a request for validation
                if (!_sendingRequest)
                {
                    SendRequest();
                }
            };

            // Any edit clears the shown school and classroom, so they don't describe the edited
            // code.
            _schoolCode.OnAnyInputIsModified += delegate ()
            {
                _classroomField.text = string.Empty;
                _schoolField.text = string.Empty;
            };
        }

        void OnEnable()
        {
            // Each visit starts with empty boxes and a disabled continue button, which only a
            // valid ResultAnimation enables.
            _continueButton.gameObject.SetActive(true);

            _continueButton.Interactable = false;
            _schoolCode.ClearAllInputValues();
            _classroomField.text = string.Empty;
            _schoolField.text = string.Empty;
        }

        public override void OnBack()
        {
            base.OnBack();

            // Going back frees the code recorded by the latest Continue, so it can be checked
            // again.
            if (_usedCodes.Count > 0) {
                _usedCodes.RemoveAt(_usedCodes.Count - 1);
            }
        }

        private void OnDestroy()
        {
            // Resets the static mode, so a later instance starts in registration mode unless it is
            // set again.
            _selectedUser = -1;
        }


        void OnResponseIsRecieved(UnityWebRequest request)
        {
            _continueButton.LoadingEffect.FinishLoadingAnimation();
            ErrorMessage._errorType = ErrorTypeEnum.Error;

            // A network error unlocks and clears the boxes without the colour flash. HTTP errors,
            // and replies JsonUtility fails to parse, get the error animation, which also clears
            // the boxes.
            if (!request.isNetworkError)
            {
                bool isError = true;

                if (!request.isHttpError)
                {
                    try{
                        // try to deserialze the classroom id
                        ServerResponse response = JsonUtility.FromJson<ServerResponse>(request.downloadHandler.text);
                        // The code is stored in the current house inputs only after a reply that
                        // parsed.
                        LoginInstance.HouseInformation.CurrentInputs.schoolCode = _schoolCode.InnerText;

                        _schoolField.text = response.school;
                        _classroomField.text = response.name;

                        isError = false;
                        _isValid = true;
                    }catch{}
                }
                
                StartCoroutine(ResultAnimation(!isError));
            }
            else
            {
                for (int i = 0; i < _schoolCode.AttachedInputs.Length; i++)
                {
                    _schoolCode.AttachedInputs[i].interactable = true;
                }
                LoginInstance.MessagePanel.ShowNetworkError();

                _schoolCode.ClearAllInputValues();
            }

            // Cleared after every reply, so the next fill of the boxes can send again.
            _sendingRequest = false;
        }

        public void Continue()
        {
            // The code is recorded on leaving, so returning here and entering it again fails
            // locally.
            GoToScreen(LoginController.LoginScreens.birthday);

            _usedCodes.Add(_schoolCode.InnerText);
        }

        public void BackToSettings()
        {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, delegate ()
            {
                SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
            });
        }

        public void NotCorrectInformation()
        {
            if (LoginInstance != null)
            {
                LoginInstance.ShowTranslatorMessage("S2199", null, MessagePanelScreen.MessageType.warning);
            }
        }

        IEnumerator ResultAnimation(bool isValid)
        {
            Color resultColor = isValid ? _validColor : _errorColor;

            _invalidCodeText.SetActive(!isValid);

            for (int i = 0; i < _boxImages.Length; i++)
            {
                _boxImages[i].color = resultColor;
            }

            // The result colour holds for half a second before the boxes return to white.
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < _boxImages.Length; i++)
            {
                _boxImages[i].color = Color.white;
            }

            if (!isValid)
            {
                _schoolCode.ClearAllInputValues();
                _continueButton.Interactable = false;
            }
            else
            {
                _continueButton.Interactable = true;
            }

            // Inputs unlock after the flash on both outcomes.
            for (int i = 0; i < _schoolCode.AttachedInputs.Length; i++)
            {
                _schoolCode.AttachedInputs[i].interactable = true;
            }
        }
    }

}
