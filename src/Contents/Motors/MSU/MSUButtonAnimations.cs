/*
 * Drives the visual feedback of one answer button. It keeps an animator trigger hash for each
 * animation type and appends end-of-clip events to the correct and hide clips; those events
 * broadcast global events. It also runs coloring coroutines that the caller supplies. Initialize
 * must run before TriggerColorAnimation, because until then there is no coroutine dictionary to
 * look in.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.EventManager;
using UnityEngine;

namespace Contents.Motors.MSU
{
    public class MSUButtonAnimations : MonoBehaviour
    {
        public enum AnimationType{
            Correct,
            Fail,
            Hide
        }
        [System.Serializable]
        private struct AnimationClips{
            
            [SerializeField] private AnimationClip _hideAnimationClip;
            [SerializeField] private AnimationClip _correctAnimationClip;
            
            public AnimationClip HideAnimationClip => _hideAnimationClip;
            public AnimationClip CorrectAnimationClip => _correctAnimationClip;
        }
        [SerializeField] private AnimationClips _animationClips;
        
        /// <summary>
        /// The hashes are computed once, so triggers are set by int rather than by string. Fail
        /// maps to the "FailHide" trigger.
        /// </summary>
        private readonly Dictionary<AnimationType, int> _animationTriggers=new Dictionary<AnimationType,int>()
        {
            {AnimationType.Correct, Animator.StringToHash("Correct")},
            {AnimationType.Fail, Animator.StringToHash("FailHide")},
            {AnimationType.Hide, Animator.StringToHash("Hide")},
        }; 
        
        private readonly OnAnimatedActionFinish _onAnimatedActionFinishEvent = new OnAnimatedActionFinish();
        private readonly OnButtonAnimationFinished _onButtonAnimationFinishedEvent = new OnButtonAnimationFinished();
       
        private Dictionary<AnimationType, IEnumerator> _animationColorCoroutines;
        
        public void Initialize(Dictionary<AnimationType,IEnumerator> coloringCoroutines)
        {
            AddEventsToAnimationClip(_animationClips.CorrectAnimationClip);
            AddEventsToAnimationClip(_animationClips.HideAnimationClip);
            _animationColorCoroutines = coloringCoroutines;
        }
        
        public int GetTriggerFromAnimationType(AnimationType type) => _animationTriggers[type];

        public void TriggerColorAnimation(AnimationType type) => StartCoroutine(_animationColorCoroutines[type]);
        
        /// <summary>
        /// Both events fire at clip.length, the last moment of the clip. Assigning the array
        /// replaces any events already on the clip, so calling Initialize again does not stack
        /// duplicates.
        /// </summary>
        private void AddEventsToAnimationClip(AnimationClip clip)
        {
            clip.events = new[]
            {
                new AnimationEvent
                {
                    // Unity animation events call methods by name, so these strings must match the
                    // private methods below. Renaming either side stops the finish events.
                    functionName = "OnButtonAnimationFinished",
                    time = clip.length
                },
                new AnimationEvent
                {
                    functionName = "OnAnimationFinishedEvent",
                    time = clip.length
                }
            };
        }
        
        private void OnAnimationFinishedEvent()
        {
            EventManager.TriggerEvent(_onAnimatedActionFinishEvent);
        }

        private void OnButtonAnimationFinished()
        {
            EventManager.TriggerEvent(_onButtonAnimationFinishedEvent);
        }  
    }
}
