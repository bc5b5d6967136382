/*
 * Screen holding text fields for name, surname, access code and classroom, whose SetInputs does
 * nothing beyond the base screen controller's.
 */
#region
using Contents.UI.UtilsUI;
using TMPro;
using UnityEngine;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolEditScreen : LoginScreenController
  {
    [SerializeField]
    private TextMeshProUGUI _nameField;

    [SerializeField]
    private TextMeshProUGUI _surNameField;

    [SerializeField]
    private TextMeshProUGUI _accesCodeField;

    [SerializeField]
    private TextMeshProUGUI _classroomField;

    public override void SetInputs()
    {
      base.SetInputs();
    }
  }
}
