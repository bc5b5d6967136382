/*
 * Popup for editing a teacher's name, surname and email. SetTeacher fills the inputs from a
 * teacher. On accept, the values are written back to that teacher, copied into matching entries of
 * the editing classroom and the school teacher list, sent through UpdateTeacher and announced
 * through OnTeacherEdited before the popup hides. Accept is enabled only while FormIsCompleted
 * holds.
 */
#region
using System;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolEditTeacherPopup : MonoBehaviour
  {
    [SerializeField]
    private TMP_InputField _name;

    [SerializeField]
    private TextMeshProUGUI _namePlaceHolderText;

    [SerializeField]
    private TMP_InputField _surname;

    [SerializeField]
    private TextMeshProUGUI _surnamePlaceHolderText;

    [SerializeField]
    private TMP_InputField _email;

    [SerializeField]
    private TextMeshProUGUI _emailPlaceHolderText;

    [SerializeField]
    private Button _acceptButton;

    [SerializeField]
    private Button _cancelButton;

    private Teacher _teacher;

    public event Action<Teacher> OnTeacherEdited;

    /// <summary>
    /// Keeps the reference itself, so accepting the edit changes the caller's Teacher object in
    /// place.
    /// </summary>
    public void SetTeacher( Teacher teacher )
    {
      _teacher = teacher;
      _name.text = teacher.name;
      _namePlaceHolderText.SetText( string.Empty );
      _surname.text = teacher.surname;
      _surnamePlaceHolderText.SetText( string.Empty );
      _email.text = teacher.email;
      _emailPlaceHolderText.SetText( string.Empty );
    }

    private void CheckToActivateButton( string changedText )
    {
      if ( FormIsCompleted() )
        _acceptButton.interactable = true;
      else
        _acceptButton.interactable = false;
    }

    private bool FormIsCompleted()
    {
      // A loose email check: non-empty and containing both '@' and '.' anywhere, so 'a.b@c' passes
      // and 'a@b' fails.
      return !string.IsNullOrEmpty( _name.text ) && !string.IsNullOrEmpty( _surname.text ) && !string.IsNullOrEmpty( _email.text ) && _email.text.Contains( "@" ) && _email.text.Contains( "." );
    }

    private void OnEnable()
    {
      _acceptButton.onClick.AddListener( TeacherEdited );
      _cancelButton.onClick.AddListener( CancelEdit );
      _name.onValueChanged.AddListener( CheckToActivateButton );
      _surname.onValueChanged.AddListener( CheckToActivateButton );
      _email.onValueChanged.AddListener( CheckToActivateButton );
      // Accept starts disabled on every enable and is re-evaluated only when one of the three
      // inputs changes.
      _acceptButton.interactable = false;
    }

    private void TeacherEdited()
    {
      SaveTeacher();
      // The event fires after the teacher is updated locally and the request has been issued, and
      // it passes the same edited object.
      OnTeacherEdited?.Invoke( _teacher );
      gameObject.SetActive( false );
    }

    private void SaveTeacher()
    {
      _teacher.name = _name.text;
      _teacher.surname = _surname.text;
      _teacher.email = _email.text;
      SetAttachedTeacher();
      // Local data is updated before the request, whatever its result.
      GameRequestsController.TeacherRequests.UpdateTeacher( _teacher, UpdateTeacherCallback );
    }
    
     void UpdateTeacherCallback( Teacher updatedTeacher )
    {
    }

    /// <summary>
    /// Teachers are matched by id. Every match in the editing classroom's teacher array, which is
    /// skipped when null, and in the school's Teachers array gets the new name, surname and email.
    /// </summary>
    private void SetAttachedTeacher()
    {
      if ( LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers != null )
      {
        for ( int i = 0; i < LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers.Length; i++ )
        {
          if ( LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].id == _teacher.id )
          {
            LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].name = _teacher.name;
            LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].surname = _teacher.surname;
            LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].email = _teacher.email;
          }
        }
      }

      for ( int i = 0; i < LoginController.Instance.SchoolInformation.Teachers.Length; i++ )
      {
        if ( LoginController.Instance.SchoolInformation.Teachers[i].id == _teacher.id )
        {
          LoginController.Instance.SchoolInformation.Teachers[i].name = _teacher.name;
          LoginController.Instance.SchoolInformation.Teachers[i].surname = _teacher.surname;
          LoginController.Instance.SchoolInformation.Teachers[i].email = _teacher.email;
        }
      }
    }

    private void CancelEdit()
    {
      gameObject.SetActive( false );
    }

    private void OnDisable()
    {
      _acceptButton.onClick.RemoveListener( TeacherEdited );
      _cancelButton.onClick.RemoveListener( CancelEdit );
      _name.onValueChanged.RemoveListener( CheckToActivateButton );
      _surname.onValueChanged.RemoveListener( CheckToActivateButton );
      _email.onValueChanged.RemoveListener( CheckToActivateButton );
    }
  }
}
