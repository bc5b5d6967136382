/*
 * Runs a timed lock on a button: it makes the button non-interactable, waits 10 seconds, then
 * restores it, and keeps the running enumerator so that run can be stopped early.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class CoroutineManager : MonoBehaviour
    {
        private IEnumerator _coroutine;
        
        public void DisableSchoolCodeButtonsWithTimeout(Button sendSchoolCodesButton)
        {
            // Overwrites the stored enumerator, so CancelCoroutine stops only the most recent run.
            // A stopped run leaves the button locked until the caller restores it.
            _coroutine = DisableButton(sendSchoolCodesButton);
            StartCoroutine(_coroutine);
        }

        private IEnumerator DisableButton(Button button)
        {
            button.interactable = false;
            yield return new WaitForSeconds(10);
            button.interactable = true;
        }

        public void CancelCoroutine()
        {
            StopCoroutine(_coroutine);
        }
    }
}
