/*
 * Relays animation start, animation end and click notifications as events that carry this
 * controller, so one handler can serve several characters. The public methods take no arguments,
 * so they can be hooked to animation events or button callbacks.
 */
using UnityEngine;

namespace Core.UI.Others
{
    public class HelpCharacterAnimationController : MonoBehaviour
    {
        public delegate void HelpCharacterDelegate(HelpCharacterAnimationController characterController);

        public event HelpCharacterDelegate OnAnimationStartEvent;
        public event HelpCharacterDelegate OnAnimationEndEvent;
        public event HelpCharacterDelegate OnClickEvent;

        public void OnAnimationStarted()
        {
            OnAnimationStartEvent?.Invoke(this);
        }

        public void OnAnimationEnd()
        {
            OnAnimationEndEvent?.Invoke(this);
        }

        public void Click()
        {
            OnClickEvent?.Invoke(this);
        }
    }
}
