/*
 * A login screen with no behavior of its own; its Awake only forwards to the base Awake.
 */
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginHouseScreenCodeConfirmed : LoginScreenController
    {
        private void Awake()
        {
            base.Awake();
        }
    }
}
