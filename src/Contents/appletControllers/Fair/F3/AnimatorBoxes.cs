/*
 * Drives the boxes entering and leaving through bool parameter 0 and plays the conveyor sounds.
 * Init makes EventControllerBoxes report the end of the enter animation and the start of the exit
 * animation back here, stores the caller's callbacks and clears the bool. EnterBoxes starts the
 * looping sound; when the enter animation ends, the loop stops, the end sound plays and the
 * caller's callback runs.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorBoxes : F3AnimatorController
    {
        [SerializeField] private EventControllerBoxes _eventControllerBoxes;
        [SerializeField] private AudioSource _loopConveyorFX;
        [SerializeField] private AudioSource _endConveyorFX;
        private UnityAction _enterBoxesAnimationEndCallback;
        private UnityAction _exitBoxesAnimationStartCallback;
        public EventControllerBoxes EventControllerBoxes => _eventControllerBoxes;
        public AudioSource LoopConveyorFX => _loopConveyorFX;
        public AudioSource EndConveyorFX => _endConveyorFX;
        public void EnterBoxes()
        {
            LoopConveyorFX.Play();
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }
        public void ExitBoxes()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

        public void EnterBoxesAnimationEnd()
        {
            LoopConveyorFX.Stop();
            EndConveyorFX.Play();
            // The caller's callbacks are optional, because both are invoked null-conditionally.
            _enterBoxesAnimationEndCallback?.Invoke();
        }

        public void ExitBoxesAnimationStart()
        {
            _exitBoxesAnimationStartCallback?.Invoke();
        }
            
        public void Init(UnityAction enterBoxesAnimationEndCallback, UnityAction exitBoxesAnimationStartCallback)
        {
            EventControllerBoxes.Init(EnterBoxesAnimationEnd, ExitBoxesAnimationStart);
            _enterBoxesAnimationEndCallback = enterBoxesAnimationEndCallback;
            _exitBoxesAnimationStartCallback = exitBoxesAnimationStartCallback;
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

    }
}
