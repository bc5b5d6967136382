/*
 * Shows the school's classroom, teacher and license totals. On submit it posts whether reports
 * should be sent and, on success, loads the app start scene. A flag blocks a second request while
 * one is pending.
 */
#region
using Contents.UI.UtilsUI;
using Core.Others;
using static Core.Others.RequestPaths;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolCodeConfirmed : LoginScreenController
  {
    [SerializeField]
    private TextMeshProUGUI _classes;

    [SerializeField]
    private TextMeshProUGUI _teachers;

    [SerializeField]
    private TextMeshProUGUI _students;

    [SerializeField]
    private Slider _acceptSlider;

    [SerializeField]
    private JalleViaButton _submitButton;

    private bool _sendingRequest;

    /// <summary>
    /// The slider counts as accepted only at exactly 1; the body is the struct's JSON, sent as
    /// UTF-8 with an application/json content type.
    /// </summary>
    public void SendReportsConditioned()
    {
      if ( _sendingRequest )
        return;
      _sendingRequest = true;
      _submitButton.LoadingEffect.StartLoadingAnimation();
      SendActivationCodesRequest request = new SendActivationCodesRequest()
      {
        send_reports = _acceptSlider.value == 1f
      };
      Debug.Log( "Sending activation codes request - send_reports: " + request.send_reports );
      string requestJson = JsonUtility.ToJson( request );
      UploadHandlerRaw uploadHandler = new UploadHandlerRaw( System.Text.Encoding.UTF8.GetBytes( requestJson ) );
      uploadHandler.contentType = "application/json";
      RequestsController.SendPostRequest( LoginPaths.SEND_FLYERS, uploadHandler, true, ( UnityWebRequest response ) =>
      {
        // The flag and the loading animation are reset for any response, so a failed request can
        // be retried; only a response with no HTTP or network error changes scene.
        _sendingRequest = false;
        _submitButton.LoadingEffect.FinishLoadingAnimation();
        if ( !response.isHttpError && !response.isNetworkError )
        {
          SceneLoader.LoadScene( "AppStartLoadingAllera" );
          LoginController.InitScreen = LoginController.LoginScreens.menu;
        }
      } );
    }

    /// <summary>
    /// Serializable with a public field so JsonUtility writes it under a send_reports key.
    /// </summary>
    [System.Serializable]
    struct SendActivationCodesRequest
    {
      public bool send_reports;
    }

    private void Awake()
    {
      base.Awake();
    }

    private void OnEnable()
    {
      _classes.text = LoginInstance.SchoolInformation.Classrooms.Length.ToString();
      _teachers.text = LoginInstance.SchoolInformation.TeachersCount.ToString();
      _students.text = LoginInstance.SchoolInformation.SchoolLicences.ToString();
    }
  }
}
