/*
 * Relays the start and end of a train animation clip to callbacks given to Init.
 * AddTrainAnimationEvents replaces the clip's events with two events, one at time 0 and one at the
 * clip's length, which call OnAnimationStart and OnAnimationEnd by name.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.A34 
{
    public class A34TrainAnimationController : MonoBehaviour
    {
        Action _onAnimationStartAction;
        Action _onAnimationEndAction;
        /// <summary>
        /// Must be called before the clip plays; otherwise Invoke on a null delegate throws.
        /// </summary>
        public void Init(Action onAnimationStart, Action onAnimationEnd)
        {
            _onAnimationStartAction = onAnimationStart;
            _onAnimationEndAction = onAnimationEnd;
        }

        public void OnAnimationStart()
        {
            _onAnimationStartAction.Invoke();
        }
        public void OnAnimationEnd()
        {
            _onAnimationEndAction.Invoke();
        }

        /// <summary>
        /// Overwrites any events already on the clip. Unity delivers them only to components on the
        /// GameObject that plays it.
        /// </summary>
        public void AddTrainAnimationEvents(AnimationClip animationClip)
        {
            var animationEvents = new AnimationEvent[]
{
                      new AnimationEvent(),
                      new AnimationEvent()
};

            animationEvents[0].functionName = nameof(OnAnimationStart);
            animationEvents[0].time = 0.0f;

            animationEvents[1].functionName = nameof(OnAnimationEnd);
            animationEvents[1].time = animationClip.length;

            animationClip.events = animationEvents;
        }
    }
}
