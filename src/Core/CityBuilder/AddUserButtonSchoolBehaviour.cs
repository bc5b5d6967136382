/*
 * School-account variant of the add-user button: a click locks interaction and opens the student
 * password panel. Only a valid password unlocks interaction and plays the upward transition, then
 * goes to the add-other-school-code login screen.
 */
using Contents.UI.Others;
using Core.Game.Login;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class AddUserButtonSchoolBehaviour : AddUserButtonBehaviour
    {
        protected override void AddUserButtonClicked()
        {
            LockInteraction();
            OpenStudentPassword(PasswordIsValidCallback);
        }

        private void PasswordIsValidCallback()
        {
            UnlockInteraction();
            _transitionPanelController.StartAnimation(TransitionPanelController.Direction.up, () => LoginManagerParameter.GoLogin(LoginController.LoginScreens.allera_add_other_school_code));
        }
    }
}
