/*
 * Builds a help ticket from the help type stored in the login inputs and posts it as JSON to the
 * help-ticket endpoint. Callers set the help type first and then call a SendHelpRequest overload:
 * the one with contact details covers schools without credentials, and the parameterless one
 * covers the other types. Both overloads write _description and then call SendRequest. SendRequest
 * shows a loading effect, sends the subject and description, reports the result through the login
 * message panel, and then leaves or hides the screen.
 */
using System.Text;
using Core.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class LoginHelpMessagePanel : Core.Game.Login.LoginScreenController
{
    #region Private Variables

    [SerializeField] private Contents.UI.UtilsUI.JalleViaButton _submitButton;

    #endregion Private Variables

    /// <summary>
    /// Shared by both overloads and SendRequest, so it holds the last text built; a branch that
    /// builds no text sends the previous value, or an empty string on first use.
    /// </summary>
    private string _description = string.Empty;

    /// <summary>
    /// Serialized with JsonUtility, so the field names subject and description become the JSON
    /// keys.
    /// </summary>
    [System.Serializable]
    private struct HelpData
    {
        public string subject;
        public string description;
    }

    public void SendHelpRequest(string school = null, string job = null, string name = null, string email = null,
        string tlf = null, string country = null)
    {
        // Null arguments are interpolated as empty text in the message.
        switch (LoginInstance.SchoolInformation.CurrentInputs.currentHelpType)
        {
            case Core.Game.Login.LoginController.HelpTypes.schoolWithoutCredentials:
                _description = $"L'escola {school}, no té credencials. El/la {job}, de nom {name}, ha sol·licitat informació sobre com obtenir-les. \n Podem contactar amb ell/a mitjançant el correu: {email} o el telèfon {tlf}. \nSón del país: {country}";
                break;
            default:
                Debug.LogError("This type of LoginHelp shall be called by using function SendHelpRequest()");
                _description = "no es pot determinar el tipus d'ajuda demanada. Pàgina: " + Core.Game.Login.LoginController.Instance.Navigation[Core.Game.Login.LoginController.Instance.Navigation.Count - 1];
                break;
        }

        SendRequest();
    }

    public void SendHelpRequest()
    {
        switch (LoginInstance.SchoolInformation.CurrentInputs.currentHelpType)
        {
            case Core.Game.Login.LoginController.HelpTypes.generic:
                _description = "S'ha demanat ajuda generica a la pàgina " + Core.Game.Login.LoginController.Instance.Navigation[Core.Game.Login.LoginController.Instance.Navigation.Count - 1].screenId;
                break;

            case Core.Game.Login.LoginController.HelpTypes.wrongClassrooms:
                _description = "S'ha demanat ajuda perque hi ha algun problema amb les classes. ";
                break;

            case Core.Game.Login.LoginController.HelpTypes.wrongStudents:
                _description = "S'ha demanat ajuda perque hi ha algun problema amb els alumnes a la clase: " + Core.Game.Login.LoginController.Instance.WrongStudentsClassroom;
                break;

            case Core.Game.Login.LoginController.HelpTypes.schoolWithoutCredentials:
                Debug.LogError("The type of LoginHelp_4:'School without credentials' has to be send by using function SendHelpRequest(string school = null, string job = null, string name = null, string email = null, string tlf = null, string country = null) ");
                // Only logs an error; _description is not rewritten, and SendRequest still sends
                // the previous text.
                break;

            default:
                _description = "No es pot determinar el tipus d'ajuda demanada. Pàgina: " + Core.Game.Login.LoginController.Instance.Navigation[Core.Game.Login.LoginController.Instance.Navigation.Count - 1];
                Debug.LogError("No es pot determinar el tipus d'ajuda demanada. Pàgina: " + Core.Game.Login.LoginController.Instance.Navigation[Core.Game.Login.LoginController.Instance.Navigation.Count - 1]);
                break;
        }

        SendRequest();
    }

    private void SendRequest()
    {
        _submitButton.LoadingEffect.StartLoadingAnimation();
        var hlpData = new HelpData
        {
            subject = LoginInstance.SchoolInformation.CurrentInputs.currentHelpType.ToString(),
            description = _description
        };

        string data = JsonUtility.ToJson(hlpData);
        // The UTF-8 bytes of the JSON go out as the raw request body, marked as application/json.
        UploadHandler uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data)) { contentType = "application/json" };


        // The callback stops the loading animation before checking the result, so the button
        // recovers on both success and failure.
        RequestsController.SendPostRequest(Core.Others.RequestPaths.LoginPaths.SEND_HELP_TICKET, uploadHandler, true, (UnityWebRequest response) =>
        {
            _submitButton.LoadingEffect.FinishLoadingAnimation();

            // Either an HTTP or a network error counts as failure and shows translator key S3146;
            // any other response shows S3145.
            if (response.isHttpError || response.isNetworkError)
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage("S3146", null, Utils.MessagePanelScreen.MessageType.error);
            }
            else
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage("S3145", null, Utils.MessagePanelScreen.MessageType.valid);
            }

            // The help type is read again when the response arrives: school-without-credentials
            // requests go back to the menu screen, and other types only hide this panel.
            if (LoginInstance.SchoolInformation.CurrentInputs.currentHelpType == Core.Game.Login.LoginController.HelpTypes.schoolWithoutCredentials)
            {
                GoToScreen(Core.Game.Login.LoginController.LoginScreens.menu);
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }
}
