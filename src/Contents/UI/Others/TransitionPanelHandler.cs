/*
 * Pauses and resumes the transition panel's down animator through coroutines run on a host
 * MonoBehaviour. A pause waits until the down animation has actually advanced before disabling the
 * animator. A resume waits for any pause still in progress, so a resume issued right after a pause
 * still ends with the animator enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Contents.UI.Others
{
    public class TransitionPanelHandler
    {
        private TransitionPanelController _transitionPanel;
        private MonoBehaviour _monoBehaviour;
        private bool _isPausing;

        private Coroutine _pauseCoroutine;
        private Coroutine _resumeCoroutine;

        public TransitionPanelHandler(TransitionPanelController transitionPanel,
            MonoBehaviour monoBehaviour)
        {
            _transitionPanel = transitionPanel;
            _monoBehaviour = monoBehaviour;
        }

        public void PauseAnimation()
        {
            // Stopping the previous coroutine of the same kind leaves only the latest pause
            // request pending.
            HandleCoroutine(_pauseCoroutine);
            _pauseCoroutine = _monoBehaviour.StartCoroutine(PauseAnimationCheck());
        }

        public void ResumeAnimation()
        {
            HandleCoroutine(_resumeCoroutine);
            _resumeCoroutine = _monoBehaviour.StartCoroutine(ResumeAnimationCheck());
        }

        private IEnumerator PauseAnimationCheck()
        {
            _isPausing = true;

            yield return new WaitUntil(() => _transitionPanel.DownAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0f);

            _transitionPanel.DownAnimator.enabled = false;
            _isPausing = false;
        }

        private IEnumerator ResumeAnimationCheck()
        {
            if (_isPausing)
            {
                yield return new WaitUntil(() => !_isPausing);
            }
            else if(_transitionPanel.DownAnimator.enabled)
            {
                // When no pause is pending and the animator is already enabled, resume just waits
                // one frame before setting the same flag.
                yield return null;
            }

            _transitionPanel.DownAnimator.enabled = true;
        }

        private void HandleCoroutine( Coroutine coroutine)
        {
            if (coroutine != null)
            {
                _monoBehaviour.StopCoroutine(coroutine);
            }
        }

    }
}
