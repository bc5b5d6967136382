/*
 * Drives the painter's Animator through one bool parameter at index 0, true while painting, and
 * relays the painter event controller's callback to the caller. Init wires EventControllerPainter
 * to PainterInitialAnimationEnd, stores the caller's callback and sets painting to false. Before
 * Init the relay does nothing, because the stored callback is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorPainter : F3AnimatorController
    {
        [SerializeField] private EventControllerPainter _eventControllerPainter;


        public EventControllerPainter EventControllerPainter => _eventControllerPainter;


        UnityAction _painterInitialAnimationEndCallback;


        public void StartPainting()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }

        public void EndPainting()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

        public void PainterInitialAnimationEnd()
        {
            _painterInitialAnimationEndCallback?.Invoke();
        }

        public void Init(
            UnityAction painterInitialAnimationEndCallback
            )
        {
            EventControllerPainter.Init(PainterInitialAnimationEnd);

            _painterInitialAnimationEndCallback = painterInitialAnimationEndCallback;

            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }        
    }
}
