/*
 * Name screen with no validation: every input is accepted, and SetInputs copies the name and
 * surname fields into the shared house inputs, or does nothing while LoginInstance is null. Unlike
 * LoginHouseScreenName, it doesn't navigate anywhere.
 */
using Core.Game.GameRequests;
using Core.Others;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginHouseScreenName02 : LoginScreenController
    {
        [SerializeField] private TMP_InputField _name;
        [SerializeField] private TMP_InputField _surname;

        public override bool AreInputsValid()
        {
            return true;
        }

        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                LoginInstance.HouseInformation.CurrentInputs.name = _name.text;
                LoginInstance.HouseInformation.CurrentInputs.surname = _surname.text;
            }
        }

        private void Awake()
        {
            base.Awake();
        }
    }
}
