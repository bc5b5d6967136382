/*
 * Welcome screen after a school login. Awake copies the account's school information into the
 * login controller, shows the school name and activates either the new-school or the
 * returning-school objects. Submitting clears the navigation history except its last entry before
 * opening the classes screen.
 */
#region
using System;
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;
using Application = UnityEngine.Application;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolLoginSuccessfulScreen : LoginScreenController
  {
    /// <summary>
    /// Pairs a school with its classrooms in a serializable shape.
    /// </summary>
    [Serializable]
    public struct ResponseData
    {
      public School school;
      public Classroom[] classrooms;
    }

    [SerializeField]
    private TextMeshProUGUI _schoolNameField;

    [SerializeField]
    private JalleViaButton _submitButton;

    [SerializeField]
    private GameObject[] _newSchoolObjects;

    [SerializeField]
    private GameObject[] _oldSchoolObjects;

    public override void SetInputs()
    {
      base.SetInputs();
      LoginInstance.ClearAllNavigationExceptLast();
      GoToScreen( LoginController.LoginScreens.school_classes );
    }

    private void Awake()
    {
      base.Awake();
      if ( LoginInstance != null )
      {
        LoginInstance.SchoolInformation = AccountData.SchoolInformation;
        _schoolNameField.text = LoginInstance.SchoolInformation.School.name;
      }

      SetWelcomeMessage();
    }

    private void SetWelcomeMessage()
    {
      if ( IsNewSchool() )
      {
        ActivateNewSchoolWelcomeMessage();
      }
      else
      {
        ActivavteOldSchoolWelcomeMessage();
      }
    }

    private void ActivavteOldSchoolWelcomeMessage()
    {
      for ( int i = 0; i < _oldSchoolObjects.Length; i++ )
      {
        _oldSchoolObjects[i].SetActive( true );
      }
    }

    private void ActivateNewSchoolWelcomeMessage()
    {
      for ( int i = 0; i < _newSchoolObjects.Length; i++ )
      {
        _newSchoolObjects[i].SetActive( true );
      }
    }

    /// <summary>
    /// A school counts as new while countMovedForward is zero or less; only the matching set of
    /// objects is activated, and the other set is left unchanged.
    /// </summary>
    private static bool IsNewSchool()
    {
      return AccountData.SchoolInformation.School.countMovedForward <= 0;
    }
  }
}
