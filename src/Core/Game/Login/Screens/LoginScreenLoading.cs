/*
 * Plays the loading animation, waits 4.1 seconds and then moves to the house register screen; it
 * is started in Awake, so it runs once per object.
 */
using System.Collections;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginScreenLoading : LoginScreenController
    {
        [SerializeField] Animator _loadingAnimator = null;


        void Awake()
        {
            base.Awake();
            StartCoroutine(DelayedNextScene());
        }

        private void CreateAccount()
        {
        }

        private IEnumerator DelayedNextScene()
        {
            _loadingAnimator.SetTrigger("Loading");
            yield return new WaitForSeconds(4.1f);
            GoToScreen(LoginController.LoginScreens.house_register);
        }
    }
}
