/*
 * Fires Animator triggers for the Mac parent and re-raises the end of its move as an event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.A103
{
    public class MacsParentAnimationController : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        public event UnityAction OnMacParentAnimationEnds;

        public void StartAnimation(MacsAnimations trigger)
        {
            // The enum member's name is used as the trigger name, so the Animator parameters must
            // match it exactly.
            _animator.SetTrigger(trigger.ToString());
        }

        public void Event_OnMoveAnimationEnds()
        {
            OnMacParentAnimationEnds?.Invoke();
        }
    }
}
