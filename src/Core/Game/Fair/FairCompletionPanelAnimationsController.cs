/*
 * Lets the panel's animation clips lock and unlock the completion buttons and play feedback sounds
 * through animation events. Init adds a lock event at the start and an unlock event at the end of
 * every clip in _animationClips. The private handlers are found by method name, so renaming one
 * breaks its event without any compile error.
 */
using UnityEngine.UI;

namespace Core.Game.Fair
{
    using AudioUtils.Sound;
    using UnityEngine;

    public class FairCompletionPanelAnimationsController : MonoBehaviour
    {
        [SerializeField]
        private FairCompletionPanel _fairCompletionPanel;

        [SerializeField]
        private AnimationClip[] _animationClips;

        [Header("Audio clips for animation events")]
        [SerializeField]
        private AudioClip[] _feedbackAudioClips;

        // This is called with an animation event
        // ReSharper disable once UnusedMember.Local
        private void EnableButtonInteractions()
        {
            _fairCompletionPanel.BackButton.interactable = true;
            _fairCompletionPanel.NextButton.interactable = true;
            _fairCompletionPanel.RepeatButton.interactable = true;
        }
        
        // This is called with an animation event
        // ReSharper disable once UnusedMember.Local
        private void DisableButtonInteractions()
        {
            _fairCompletionPanel.BackButton.interactable = false;
            _fairCompletionPanel.NextButton.interactable = false;
            _fairCompletionPanel.RepeatButton.interactable = false;
        }

        // This is called with an animation event
        // ReSharper disable once UnusedMember.Local
        private void PlayAudioClip(int clip)
        {
            // clip is the animation event's int parameter and indexes _feedbackAudioClips. With no
            // SoundManager instance, nothing plays.
            SoundManager.Instance?.PlaySoundEffect(_feedbackAudioClips[clip], 1f, true);
        }

        public void Init()
        {
            // The functionName strings must match the handler method names in this class exactly.
            AnimationEvent startEvent = new AnimationEvent
            {
                functionName = "DisableButtonInteractions",
                time = 0
            };

            AnimationEvent endEvent = new AnimationEvent
            {
                functionName = "EnableButtonInteractions"
            };

            for (int i = 0; i < _animationClips.Length; i++)
            {
                _animationClips[i].AddEvent(startEvent);
                // The end event's time is set to each clip's length just before it is added, so a
                // 0.8 s clip unlocks the buttons at 0.8 s.
                endEvent.time = _animationClips[i].length;
                _animationClips[i].AddEvent(endEvent);
            }
        }
    }
}
