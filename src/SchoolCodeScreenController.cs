/*
 * Runs the school code entry screen. Once every box of the multi-input field is filled, the code
 * is sent as a GET request to the school code lookup path, and the response is parsed into a login
 * data model. The inputs stay locked and _sendingRequest blocks a second send until the response
 * arrives. ResultAnimation shows the valid or error colour for 1.5 seconds, resets and clears the
 * inputs, and calls CheckNextStep on success. Subclasses can override
 * ManageCorrectSchoolCodeResponse and CheckNextStep to change how a response is judged and what
 * follows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Game.Login.Screens;
using Core.Others;
using MyBox;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Game.Data;
using static Core.Game.Login.LoginController;

public class SchoolCodeScreenController : LoginScreenControllerParameter<Core.Game.Login.LoginScreenParameter>
{
    [SerializeField]
    private Button _invisbleButton;
    [SerializeField]
    private MultipleInputsController _schoolCode;
    [SerializeField]
    private Image[] _boxImages;
    [SerializeField]
    private GameObject _invalidCodeText;
    [SerializeField]
    private Color _validColor;
    [SerializeField]
    private Color _errorColor;

    private bool _sendingRequest;
    
    private void SendRequest()
    {
        _invalidCodeText.SetActive(false);
        var code = _schoolCode.InnerText;
        for (var i = 0; i < _schoolCode.AttachedInputs.Length; i++)
        {
            _schoolCode.AttachedInputs[i].interactable = false;
        }
        // Cleared in the response callback; while it is set, the handler added in Awake ignores
        // further completed inputs.
        _sendingRequest = true;

        var requestModel = new SchoolCodeRequestModel()
        {
            schoolCode = code
        };
        
        // The code goes into the URL as a path segment.
        RequestsController.SendGetRequest(RequestPaths.LoginPaths.GET_INFO_BY_SCHOOL_CODE + "/" + code, null, true,
            response =>
            {
                _sendingRequest = false;
                ErrorMessage._errorType = Core.Game.Login.LoginScreenController.ErrorTypeEnum.Error;
                // A response that is not an HTTP error is parsed and passed to the overridable
                // hook. An HTTP error goes straight to the error animation.
                if (!response.isHttpError)
                {
                    AlleraLoginDataModel alleraLoginDataModel = JsonUtility.FromJson<AlleraLoginDataModel>(response.downloadHandler.text);
                    ManageCorrectSchoolCodeResponse(alleraLoginDataModel);
                    return;
                }
                
                StartCoroutine(ResultAnimation(null));
            });
    }

    protected virtual void ManageCorrectSchoolCodeResponse(AlleraLoginDataModel alleraLoginDataModel)
    {
        StartCoroutine(ResultAnimation(alleraLoginDataModel));
    }

    private struct SchoolCodeRequestModel
    {
        public string schoolCode;
    }
    
    private struct SchoolCodeResponseModel
    {
        public string name;
        public string schoolName;
        public string courseName;
    }
    
    public void DontRememberPassword()
    {
        GoToScreen<Core.Game.Login.LoginScreenParameter>(LoginScreens.allera_recovery_schoolCode, null);
    }

    private void Awake()
    {
        base.Awake();
        // Subscribed once for the object's lifetime; the flag check drops completions that arrive
        // while a lookup is still pending.
        _schoolCode.OnMultipleInputsAreFilled += () =>
        {
            if (!_sendingRequest)
            {
                SendRequest();
            }
        };
    }
    
    private void OnEnable()
    {
        // Every time the screen is shown, the inputs are unlocked and emptied and the invalid text
        // is hidden, so an earlier attempt leaves nothing behind.
        _invalidCodeText.SetActive(false);
        for (var i = 0; i < _schoolCode.AttachedInputs.Length; i++)
        {
            _schoolCode.AttachedInputs[i].interactable = true;
        }
        
        _schoolCode.ClearAllInputValues(false);
    }

    public void Continue()
    {
        GoToScreen(LoginScreens.birthday);
    }
    
    protected IEnumerator ResultAnimation(AlleraLoginDataModel alleraLoginDataModel)
    {
        // Null means failure, whether from an HTTP error or a rejection by
        // ManageCorrectSchoolCodeResponse.
        var isValid = alleraLoginDataModel != null;
        for (var i = 0; i < _schoolCode.AttachedInputs.Length; i++)
        {
            _schoolCode.AttachedInputs[i].interactable = false;
        }
        var color = isValid ? _validColor : _errorColor;
        for (var i = 0; i < _boxImages.Length; i++)
        {
            _boxImages[i].color = color;
        }

        // The result colour stays for 1.5 seconds while the inputs are still locked.
        yield return new WaitForSeconds(1.5f);

        for (var i = 0; i < _boxImages.Length; i++)
        {
            _boxImages[i].color = Color.white;
        }
        for (var i = 0; i < _schoolCode.AttachedInputs.Length; i++)
        {
            _schoolCode.AttachedInputs[i].interactable = true;
        }
        _invalidCodeText.SetActive(!isValid);
        // Runs whatever listeners the hidden button has in the scene, as if it were clicked.
        _invisbleButton.onClick.Invoke();
        _schoolCode.ClearAllInputValues(false);
        // Waits one frame after the reset before navigating on.
        yield return null;
        if (alleraLoginDataModel != null)
        {
            CheckNextStep(alleraLoginDataModel);
        }
    }

    protected virtual void CheckNextStep(AlleraLoginDataModel alleraLoginDataModel)
    {
        // With no email on the record, the user goes to the verification screen with the model as
        // its parameter.
        if (string.IsNullOrEmpty(alleraLoginDataModel.email))
        {
            GoToScreen(LoginScreens.allera_verify_user, alleraLoginDataModel);
            return;
        }
        
        SetData(alleraLoginDataModel);
        SceneLoader.LoadScene("AppStartLoadingAllera");
    }
    
    protected void SetData(AlleraLoginDataModel alleraLoginDataModel)
    {
        // Stores the code as the password and sets the school code flag, which LoginBackButton
        // reads for its colour. The email is kept so that AddSchoolCodeScreenController can
        // compare later codes against it.
        EncryptedPlayerPrefs.Init();
        EncryptedPlayerPrefs.SetString("username", alleraLoginDataModel.user.username??string.Empty);
        EncryptedPlayerPrefs.SetString("password", alleraLoginDataModel.code);
        AlleraLoginData.SchoolCodeOption = true;
        
        AlleraLoginData.LastUser = alleraLoginDataModel.user;
        AlleraLoginData.AssignedSchoolCodeEmail = alleraLoginDataModel.email;
    }
}
