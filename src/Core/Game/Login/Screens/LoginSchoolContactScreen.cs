/*
 * Collects contact name, email and job for the school and stores them in the shared current
 * inputs. It moves on to the next contact screen only when none of the three is empty; empty ones
 * are tinted with the error color.
 */
#region
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolContactScreen : LoginScreenController
  {
    [SerializeField]
    private TMP_InputField _nameField;

    [SerializeField]
    private TMP_InputField _emailField;

    [SerializeField]
    private TMP_InputField _jobField;

    public override void SetInputs()
    {
      base.SetInputs();
      bool send = true;

      LoginSchoolInformation schoolInformation = LoginInstance.SchoolInformation;
      // Values are stored before validation, so empty input is kept in CurrentInputs even when the
      // screen does not advance.
      schoolInformation.CurrentInputs.contactName = _nameField.text;
      schoolInformation.CurrentInputs.email = _emailField.text;
      schoolInformation.CurrentInputs.contactJob = _jobField.text;

      // Each check runs independently, so every empty field is highlighted, not just the first;
      // text holding only spaces counts as filled.
      if ( _nameField.text == string.Empty )
        EmptyField( _nameField, out send );

      if ( _emailField.text == string.Empty )
        EmptyField( _emailField, out send );

      if ( _jobField.text == string.Empty )
        EmptyField( _jobField, out send );

      if ( send )
        GoToScreen( LoginController.LoginScreens.school_contactAlleraPersonal );
    }

    private void EmptyField( TMP_InputField field, out bool send )
    {
      LerpColor( Color.white, WrongColor, field.transform.parent.GetComponent<Image>() );

      field.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;
      send = false;
    }
  }
}
