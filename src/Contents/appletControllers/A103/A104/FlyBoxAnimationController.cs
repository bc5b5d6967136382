/*
 * Bridges an Animator and FlyBox. StartAnimation fires the Animator trigger named after the enum
 * value. The public parameterless Event_ methods, which animation events can call, re-raise plain
 * events that FlyBox subscribes to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.A103.A104
{
    public class FlyBoxAnimationController : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        private FlyBoxsAnimations _lastAnimationCalled;

        public event UnityAction OnSelectAnimationEnds;
        public event UnityAction OnMergeAnimationEnds;
        public event UnityAction OnReturnAnimationEnds;
        public event UnityAction OnExitAnimationStart;
        public event UnityAction OnMergeAnimationIsEnding;

        public Animator Animator { get => _animator; }

        public void Event_OnSelectAniamtionEnds() => OnSelectAnimationEnds?.Invoke();

        public void Event_OnMergeAnimationEnds() => OnMergeAnimationEnds?.Invoke();

        public void Event_OnMergeAnimationIsEnding() => OnMergeAnimationIsEnding?.Invoke();

        public void StartAnimation(FlyBoxsAnimations trigger)
        {
            _lastAnimationCalled = trigger;
            // Uses the enum member's name as the trigger name, so each FlyBoxsAnimations member
            // needs a matching trigger parameter in the Animator.
            _animator.SetTrigger(trigger.ToString());
        }

        public void Event_ReturnAnimationEnds()
        {
            OnReturnAnimationEnds?.Invoke();
        }

        public void Event_StartExitAnimation()
        {
            OnExitAnimationStart?.Invoke();
        }
    }
}
