/*
 * Toggles a pause panel made of a text panel and an info panel, each animated through a "Hide"
 * bool, with a sound and a toggle-sprite swap on every change. ShowPausePanel and HidePausePanel
 * each stop any running transition and start PausePanel, which holds the component lock for the
 * half-second animation and deactivates the panels at its end when hiding. PauseNotification
 * replays a separate notice with an optional sound.
 */
using Core.UI.Others;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UIPauseComponent : UIComponent
    {
        /// <summary>
        /// Set at the start of each transition, so pressing PauseGameBtn again mid-animation
        /// reverses it.
        /// </summary>
        bool _isPaused = false;

        /// <summary>
        /// Running transition, kept so a new show or hide can cut it short.
        /// </summary>
        private IEnumerator _pausePanelState;

        [Header("AudioClip Sounds")]
        [SerializeField] private AudioClip _pauseSound;
        [SerializeField] private AudioClip _unpauseSound;
        [SerializeField] private AudioClip _pauseLockedSound;

        // GUI

        [Header("Pause Components")]
        [SerializeField] private GameObject _pausePanelText;
        [SerializeField] private GameObject _pauseInfoPanel;
        [SerializeField] private Animator _pauseTextAnimator;
        [SerializeField] private Animator _pauseInfoAnimator;
        
        [SerializeField] private UserInfoUIComponent _userInfo;

        [SerializeField] private GameObject _pauseNotification;
        [SerializeField] private ButtonColorToggleSwitch _toggle;

        public UserInfoUIComponent UserPanel { get { return _userInfo; } }



        public void PauseGameBtn()
        {
            if (!_isPaused)
            {
                ShowPausePanel();
            }
            else
            {
                HidePausePanel();
            }
        }

        /// <summary>
        /// Stops any voice and activates both panels so their animators can run, then restarts the
        /// transition and plays the pause sound.
        /// </summary>
        public void ShowPausePanel()
        {
            SoundManager.Instance.StopVoice();
            _pausePanelText.SetActive(true);
            _pauseInfoPanel.SetActive(true);

            if (_pausePanelState != null)
            {
                StopCoroutine(_pausePanelState);
            }
            _pausePanelState = PausePanel(true);
            StartCoroutine(_pausePanelState);

            SoundManager.Instance.PlaySoundEffect(_pauseSound, 1f, true);
        }

        public void HidePausePanel()
        {
            SoundManager.Instance.StopVoice();
            if (_pausePanelState != null)
            {
                StopCoroutine(_pausePanelState);
            }
            _pausePanelState = PausePanel(false);
            StartCoroutine(_pausePanelState);
            SoundManager.Instance.PlaySoundEffect(_unpauseSound, 1f, true);
        }

        /// <summary>
        /// Locks for the whole transition; showing activates the panels before clearing "Hide",
        /// while hiding sets "Hide" and deactivates them only after the 0.5 second wait so the hide
        /// animation can play.
        /// </summary>
        private IEnumerator PausePanel(bool state)
        {
            Lock();
            if (state)
            {
                _pauseInfoPanel.SetActive(true);
                _pausePanelText.SetActive(true);
            }
            _pauseTextAnimator.SetBool("Hide", !state);
            _pauseInfoAnimator.SetBool("Hide", !state);
            _isPaused = state;
            _toggle.SwitchSprite();
            yield return new WaitForSeconds(0.5f);
            if (!state)
            {
                _pausePanelText.SetActive(state);
                _pauseInfoPanel.SetActive(state);
            }

            _pausePanelState = null;

            if (!state)
            {
                _pauseInfoPanel.SetActive(false);
                _pausePanelText.SetActive(false);
            }
            Unlock();
        }

        /// <summary>
        /// Turning the notification off and on restarts it even when it is already showing; the
        /// locked sound plays only when a SoundManager instance and the clip both exist.
        /// </summary>
        public void PauseNotification()
        {
            _pauseNotification.SetActive(false);
            _pauseNotification.SetActive(true);

            if ((SoundManager.Instance != null) && (_pauseLockedSound != null))
                SoundManager.Instance.PlaySoundEffect(_pauseLockedSound, 1f, true);
        }
    }
}
