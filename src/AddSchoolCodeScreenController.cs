/*
 * Specializes the school code screen for a player who already has a school code email assigned.
 * The base class sends the lookup, calls ManageCorrectSchoolCodeResponse, plays the result
 * animation and then calls CheckNextStep. Here a code that resolves to a different email is shown
 * as invalid. A code whose email matches returns straight to the app start scene. A code with no
 * email is linked to the assigned email, and after a successful link the credentials are stored.
 */
using System;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login.Allera.RequestData;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Game.Login.Screens;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

public class AddSchoolCodeScreenController : SchoolCodeScreenController
{
    [SerializeField]
    private GameObject _loadingPanel;
    
    /// <summary>
    /// Loads the app start loading scene by name; CheckNextStep uses it on both of its successful
    /// exits.
    /// </summary>
    public void BackToGame()
    {
        SceneLoader.LoadScene("AppStartLoadingAllera");
    }
    
    protected override void ManageCorrectSchoolCodeResponse(AlleraLoginDataModel alleraLoginDataModel)
    {
        var assignedSchoolCodeEmail = AlleraLoginData.AssignedSchoolCodeEmail;
        // An empty email still passes this check, because CheckNextStep then links the code to the
        // assigned email. Example: assigned email a and response email b gives the error
        // animation.
        var hasDifferentSchoolCode = !string.IsNullOrEmpty(alleraLoginDataModel.email)
                                     && assignedSchoolCodeEmail != alleraLoginDataModel.email;
        if (hasDifferentSchoolCode)
        {
            // Passing null makes ResultAnimation show the error colour and the invalid text, and
            // it then skips CheckNextStep.
            StartCoroutine(ResultAnimation(null));
            return;
        }
        
        StartCoroutine(ResultAnimation(alleraLoginDataModel));
    }

    protected override void CheckNextStep(AlleraLoginDataModel alleraLoginDataModel)
    {
        var assignedSchoolCodeEmail = AlleraLoginData.AssignedSchoolCodeEmail;
        // Only responses whose email is empty or equal to the assigned one get here. Equal means
        // the code already belongs to that email, so no request is sent.
        if (alleraLoginDataModel.email == assignedSchoolCodeEmail)
        {
            BackToGame();
            return;
        }
        // Covers the screen while the link request runs.
        _loadingPanel.SetActive(true);
        
        Core.Game.Login.Allera.RequestData.GameRequestsController.RequestsAlleraLogin.SendLinkEmailWithCodeRequest(alleraLoginDataModel.code, assignedSchoolCodeEmail,
            request =>
            {
                // HTTP and network errors both count as failure, and only success writes the
                // credentials, so a failed link stores nothing.
                if (!request.isHttpError && !request.isNetworkError)
                {
                    // A null username is stored as an empty string, and the school code itself is
                    // saved as the password.
                    EncryptedPlayerPrefs.SetString("username",
                        alleraLoginDataModel.user.username??string.Empty);
                    EncryptedPlayerPrefs.SetString("password", alleraLoginDataModel.code);
                    AlleraLoginData.LastUser = alleraLoginDataModel.user;
                    BackToGame();
                }
                else
                {
                    ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Invalid email");
                }
            });
    }
}
