/*
 * Waits W8Utils.FrameUpdateRatio frames in a coroutine and then raises OnDisabling. StartDisabing
 * restarts the count from zero, and StopDisabler cancels it without raising the event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class AutoDisabler : MonoBehaviour
    {
        private IEnumerator _currentDisablingCoroutine;

        public event UnityAction OnDisabling;

        public void StartDisabing()
        {
            if (_currentDisablingCoroutine != null)
            {
                StopCoroutine(_currentDisablingCoroutine);
            }

            _currentDisablingCoroutine = DisablingCoroutine();
            StartCoroutine(_currentDisablingCoroutine);
        }

        public void StopDisabler()
        {
            if (_currentDisablingCoroutine != null)
            {
                StopCoroutine(_currentDisablingCoroutine);
                _currentDisablingCoroutine = null;
            }
        }

        private IEnumerator DisablingCoroutine()
        {
            for(int i =0;i< W8Utils.FrameUpdateRatio; i++)
            {
                yield return null;
            }

            // The field is cleared before the event is raised, so a handler that calls
            // StartDisabing gets a fresh countdown that stays tracked.
            _currentDisablingCoroutine = null;

            OnDisabling?.Invoke();
        }
    }
}
