/*
 * Records the gender chosen by a button as an integer, casts it into the house information's
 * gender enum and moves to the next screen.
 */
using UnityEngine;

using Utils;
using Core.Game.Entities.UserManagement;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login house - gender
    /// </summary>
    public class LoginHouseScreenGender : LoginScreenController
    {
        private int _sceneId;
        private int _gender;

        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                LoginController.Instance.HouseInformation.CurrentInputs.gender = (LoginHouseInformation.Gender) _gender;
            }
        }

        /// <summary>
        /// Any int is accepted here; the cast does not check that it names a Gender member.
        /// </summary>
        public void ChangeGender(int gender)
        {
            _gender = gender;
            SetInputs();
            GoToScreen(6);
        }

        private void Awake()
        {
            base.Awake();
        }
    }
}
