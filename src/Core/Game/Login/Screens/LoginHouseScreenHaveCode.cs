/*
 * Records whether the player has a school code and routes to the school-code screen if so,
 * otherwise to course selection.
 */
using UnityEngine;

using Utils;
using Core.Game.Entities.UserManagement;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login house - haveCode
    /// </summary>
    public class LoginHouseScreenHaveCode : LoginScreenController
    {
        public void SetSchoolCode(bool haveSchoolCode)
        {
            if (LoginInstance != null)
            {
                // Stored before navigating because course selection later reads it to choose its
                // next screen.
                LoginInstance.HaveSchoolCode = haveSchoolCode;

                if (haveSchoolCode)
                    GoToScreen(LoginController.LoginScreens.house_schoolCode);
                else
                    GoToScreen(LoginController.LoginScreens.house_course);
            }
        }
    }
}
