/*
 * Holds the transition panel mid-animation until translations are fetched, then presses a
 * configured button from code.
 */
using System.Collections;
using Contents.UI.Others;
using Core.TranslationModule;
using UnityEngine;
using UnityEngine.UI;

namespace Core.ManipulativeZone
{
    public class ManipulativeZoneAutoloader : MonoBehaviour
    {
        [SerializeField] private TransitionPanelController _transitionPanelController;
        
        [SerializeField] private Button _onTextsLoadedAutoClickButton;

        private void Awake() => StartCoroutine(WaitForTextTranslator());

        private IEnumerator WaitForTextTranslator()
        {
            // A normalizedTime above zero means the down animation has started; disabling the
            // animator then freezes it until the texts arrive, and enabling it again resumes it.
            yield return new WaitUntil(() => _transitionPanelController.DownAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0);
            _transitionPanelController.DownAnimator.enabled = false;
            yield return new WaitUntil(() => TranslationsAPIHandler.IsFetched);
            _transitionPanelController.DownAnimator.enabled = true;
            // After a half-second pause, the button's click listeners run as if it had been
            // pressed.
            yield return new WaitForSeconds(0.5f);
            _onTextsLoadedAutoClickButton.onClick.Invoke();
        }
    }
}
