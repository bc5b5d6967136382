/*
 * Copies the text of the recovery controller's email field into the shared school inputs (into
 * `schoolName`) and moves the login flow to the `school_contactAlleraSchool` screen. A second
 * entry point shows the parental panel. It opens the translator button's URL only if that panel
 * reports a positive result.
 */
using Contents.UI.ThirdParty.UIGradient;
using Others;
using UnityEngine.Networking;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Gilzoide.DataDrivenUI;
using Utils;
using Random = UnityEngine.Random;
using Core.TranslationModule.Components;
using Contents.UI.UtilsUI;
using Contents.UI.Others;
using Core.Game.Data;
using Core.Others;
using Core.Game.GameRequests;
using Core.Game.Login.Screens;
using Core.Game.Entities.UserManagement;
using UnityEngine.Events;

namespace Core.Game.Login.Screens
{
    //Responsable del frontend de la seccion de solicitud de usuarios de credenciales de escuelas
    public class LoginSchoolRecoverEmailScreen : LoginScreenController
    {
        [SerializeField] private EmailRecoveryController _emailRecoveryController;
        [SerializeField] private TextTranslatorButton _textTranslatorButton;
        [SerializeField] private ParentalPanelController _parentalPanel;

        //////////////////////////INNERCLASSES///////////////////////////////
        [Serializable]
        private struct RequestData
        {
            public string email;
        }
        //////////////////////////INNERCLASSES///////////////////////////////

        private bool _sendingRequest;

        /// <summary>
        /// The base `SetInputs` runs first. Without a login controller, nothing is stored and no
        /// navigation takes place.
        /// </summary>
        public override void SetInputs()
        {
            base.SetInputs();
            if (LoginInstance != null)
            {
                LoginInstance.SchoolInformation.CurrentInputs.schoolName = _emailRecoveryController.EmailField.text;
                GoToScreen(LoginController.LoginScreens.school_contactAlleraSchool);
            }
        }
        public void OpenParentalControlAndHelpWeb()
        {
            _parentalPanel.Show();
            // A false result from the panel does nothing. Only a true result assigns the text id
            // and then calls `OpenUrl`, in that order.
            _parentalPanel.OnSubmitResult += (result) =>
            {
                if (result)
                {
                    _textTranslatorButton.TextId = "S4632";
                    _textTranslatorButton.OpenUrl();
                }
            };
        }
    }
}
