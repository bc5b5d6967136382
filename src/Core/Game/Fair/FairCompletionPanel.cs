/*
 * Completion screen for a fair activity: it shows the panel with its three buttons locked, waits
 * for the length of the opening clip, then unlocks the buttons and hands the score to the
 * animator. FairApplet calls Init and ActivatePanel and owns the button listeners; this component
 * only exposes the buttons.
 */
using UnityEngine.UI;

namespace Core.Game.Fair
{
    using System.Collections;
    using UnityEngine;

    public class FairCompletionPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _fairCompletionPanel;

        [SerializeField]
        private Button _backButton;

        [SerializeField]
        private Button _repeatButton;

        [SerializeField]
        private Button _nextButton;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private AnimationClip _openPanelAnimation;

        public Button BackButton => _backButton;
        public Button RepeatButton => _repeatButton;
        public Button NextButton => _nextButton;
        public FairApplet FairApplet { get; private set; }


        public void Init(FairApplet fairApplet)
        {
            this.FairApplet = fairApplet;
        }

        // We use this because events are set off a couple of milliseconds outside of the just moment of the victory / fail sfx
        public void ActivatePanel(int score)
        {
            // The buttons are locked before the coroutine starts, so nothing can be pressed while
            // the opening animation plays.
            _fairCompletionPanel.SetActive(true);
            DisableButtonInteractions();

            StartCoroutine(ActivatePanelCoroutine(score));
        }

        public void EnableButtonInteractions()
        {
            _backButton.interactable = true;
            _repeatButton.interactable = true;
            _nextButton.interactable = true;
        }

        public void DisableButtonInteractions()
        {
            _backButton.interactable = false;
            _repeatButton.interactable = false;
            _nextButton.interactable = false;
        }

        private IEnumerator ActivatePanelCoroutine(int score)
        {
            // WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens
            // this wait.
            yield return new WaitForSeconds(_openPanelAnimation.length);
            EnableButtonInteractions();
            // score runs from -2 to 3 as chosen by FairApplet, e.g. -1 for one star with an
            // already held gem.
            _animator.SetInteger("Stars", score);
        }

        public void ClearButtonOnClickListeners()
        {
            // RemoveAllListeners drops only listeners added from code, not those set in the
            // Inspector.
            _backButton.onClick.RemoveAllListeners();
            _repeatButton.onClick.RemoveAllListeners();
            _nextButton.onClick.RemoveAllListeners();
        }
    }
}
