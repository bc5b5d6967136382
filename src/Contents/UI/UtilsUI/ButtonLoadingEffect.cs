/*
 * Swaps a button's normal look for a loading effect and back again. StartLoadingAnimation hides
 * the image, color panel and text, shows the effect and blocks clicks. FinishLoadingAnimation
 * fires the animator's Close trigger and re-enables the button. OnEndAnimation restores the
 * visuals and raises OnAnimationEnd.
 */
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.UI.UtilsUI
{
    public class ButtonLoadingEffect : MonoBehaviour
    {
        [SerializeField] private Image _buttonImage;
        [SerializeField] private Button _buttonParent;
        [SerializeField] private GameObject _colorPanel;
        [SerializeField] private GameObject _loadingEffect;
        [SerializeField] private GameObject _buttonText;

        [SerializeField] private Animator _animator;

        private bool _isRunning;
        public bool IsRunning => _isRunning;

        /// <summary>
        /// Set to true here and not changed in this file, so StartLoadingAnimation always runs its
        /// body.
        /// </summary>
        private bool _enableLoaddingEffect = true;

        public event VoidDelegate OnAnimationStart;
        public event VoidDelegate OnAnimationEnd;
        public void StartLoadingAnimation()
        {
            if (_enableLoaddingEffect)
            {
                _buttonImage.enabled = false;
                _buttonParent.interactable = false;
                _colorPanel.SetActive(false);
                _loadingEffect.SetActive(true);
                _buttonText.SetActive(false);
                _isRunning = true;
                OnAnimationStart?.Invoke();
            }
        }
        
        public void FinishLoadingAnimation()
        {
            // Only interactivity and the running flag are reset here; the hidden image and text
            // come back in OnEndAnimation.
            if (_animator != null)
            {
                _animator.SetTrigger("Close");
            }
            _isRunning = false;
            _buttonParent.interactable = true;
        }

        /// <summary>
        /// Every field is null-checked so this can run from JalleViaButton.OnEnable. It always raises
        /// OnAnimationEnd, even if no loading ran.
        /// </summary>
        public void OnEndAnimation()
        {
            if (_buttonImage != null)
            {
                _buttonImage.enabled = true;
            }

            if (_colorPanel != null)
            {
                _colorPanel.SetActive(true);
            }

            if (_loadingEffect != null)
            {
                _loadingEffect.SetActive(false);
            }

            if (_buttonText != null)
            {
                _buttonText.SetActive(true);
            }

            // Clearing Close keeps a leftover, unconsumed trigger from ending the next loading
            // animation straight away.
            if (_animator != null)
            {
                _animator.ResetTrigger("Close");
            }
            
            OnAnimationEnd?.Invoke();
        }
    }
}
