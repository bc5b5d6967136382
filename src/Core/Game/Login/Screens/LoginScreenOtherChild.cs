/*
 * Asks whether another child is added and pushes each answer on a stack, so OnBack can undo it.
 * Yes adds a child and goes to the school code screen; no goes to licence generation and trims
 * navigation to the last entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginScreenOtherChild : LoginScreenController
    {
        private Stack<bool> _decisions = new Stack<bool>();
        private int _currentAddedChilds = 0;

        public void AddOtherChild(bool isAdding)
        {
            _decisions.Push(isAdding);

            if (isAdding)
            {
                LoginInstance.HouseInformation.AddChild();
                GoToScreen(LoginController.LoginScreens.house_schoolCode);
            }
            else
            {
                GoToScreen(LoginController.LoginScreens.house_generatingLicence);
                LoginInstance.ClearAllNavigationExceptLast();
            }
        }

        public override void OnBack()
        {
            base.OnBack();
            // Pops the latest answer; only a yes added a child, so only a yes removes the last
            // child.
            if (_decisions.Pop())
            {
                if (LoginInstance != null)
                {
                    LoginInstance.HouseInformation.RemoveLastChild();
                }
            }
        }
    }
}
