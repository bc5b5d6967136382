/*
 * Final confirmation screen for the school setup. On enable it shows class, teacher and student
 * totals and adjusts the layout and title. Accept sends the report-mail preference once, marks the
 * account as set and loads the Home scene; Cancel only hides the screen.
 */
#region
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Others;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolConfirmSchoolScreen : LoginScreenController
  {
    [SerializeField]
    private TMP_Text _totalClassesText;

    [SerializeField]
    private TMP_Text _totalTeachersText;

    [SerializeField]
    private TMP_Text _totalUsersText;

    [SerializeField]
    private TMP_Text _titleUsersText;

    [SerializeField]
    private Slider _sendEmailsToggle;

    [SerializeField]
    private Button _acceptButton;

    [SerializeField]
    private Button _cancelButton;

    [SerializeField]
    private GameObject _sendToSchoolObject;

    [SerializeField]
    private TextMeshProUGUI _titleText;

    [SerializeField]
    private GridLayoutGroup _gridLayoutGroup;

    #region Methods

    private void OnEnable()
    {
      _acceptButton.onClick.AddListener( EndEditSchool );
      _cancelButton.onClick.AddListener( ReturnToStartScreen );
      // Reset to three columns on each enable, since a previous enable may have switched it to
      // two.
      _gridLayoutGroup.constraintCount = 3;
      if ( LoginInstance != null )
      {
        _totalClassesText.SetText( LoginInstance.SchoolInformation.Classrooms.Length.ToString() );
        _totalTeachersText.SetText( LoginInstance.SchoolInformation.Teachers.Length.ToString() );
        _totalUsersText.SetText( LoginInstance.SchoolInformation.StudentsCount.ToString() );
        _totalUsersText.gameObject.SetActive( LoginInstance.SchoolInformation.StudentsCount > 0 );
        _titleUsersText.gameObject.SetActive( LoginInstance.SchoolInformation.StudentsCount > 0 );
        // With no students, the student total and its title are hidden, the grid drops to two
        // columns, and the method returns early, leaving the send-to-school object and the title
        // text as they were.
        if ( LoginInstance.SchoolInformation.StudentsCount <= 0 )
        {
          _gridLayoutGroup.constraintCount = 2;
          return;
        }
      }

      _sendToSchoolObject.SetActive( !AccountData.IsSet );

      // Both the title key and the font style depend on whether the account is already set.
      string key = AccountData.IsSet ? "S5683" : "S5150";
      _titleText.SetText( TextTranslator.GetCurrentLanguageValue( key, 0, out bool _, false ) );

      if ( AccountData.IsSet )
        _titleText.fontStyle = FontStyles.Bold;
      else
        _titleText.fontStyle = FontStyles.Normal;
    }

    private void EndEditSchool()
    {
      // Only an account not yet set sends the preference and becomes set, so a later confirmation
      // just loads Home.
      if ( !AccountData.IsSet )
      {
        GameRequestsController.SchoolRequests.SetReportsMails( BuildRequestData() );
        AccountData.IsSet = true;
      }

      SceneLoader.LoadScene( "Home" );
    }

    private GameRequestsController.SchoolRequests.SetReportsMailsRequestData BuildRequestData()
    {
      // Any slider value other than exactly 0 counts as accepted; for example 0.5 gives true.
      bool accepted = !( _sendEmailsToggle.value == 0 );
      return new GameRequestsController.SchoolRequests.SetReportsMailsRequestData
      {
        sendReports = accepted
      };
    }

    private void ReturnToStartScreen()
    {
      gameObject.SetActive( false );
    }

    private void OnDisable()
    {
      _acceptButton.onClick.RemoveListener( EndEditSchool );
      _cancelButton.onClick.RemoveListener( ReturnToStartScreen );
    }

    #endregion
  }
}
