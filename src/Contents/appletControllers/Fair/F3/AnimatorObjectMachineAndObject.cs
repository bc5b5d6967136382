/*
 * Drives five Animators (the object machine, the object, its container and two tutorial hands) and
 * three conveyor sounds. Each parameter's name and type is looked up in one inspector-set array by
 * a fixed index. Init hands this class's relay methods to the two event-controller components and
 * stores the caller's callbacks, so that later calls to ObjectInitialMoveAnimationEnd and
 * ObjectFinalMoveAnimationEnd reach that caller. Init then sets the machine and object bool
 * parameters to false. Each public step method only sets one parameter, so the order of play comes
 * from whoever calls them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorObjectMachineAndObject : MonoBehaviour
    {
        [SerializeField] private Animator _objectMachineAnimator;
        [SerializeField] private Animator _objectAnimator;
        [SerializeField] private Animator _objectContainerAnimator;
        [SerializeField] private Animator _tutorialFingerHandAnimator;
        [SerializeField] private Animator _tutorialGrabHandAnimator;
        /// <summary>
        /// Indices are fixed by the methods below: 0 is the CreateObject trigger, 1 the
        /// ObjectAtScene/ObjectGoneScene bool, 2 the object move bool, 3 and 4 the FallObject and
        /// ResetAnimation triggers, 5 and 6 the shake triggers, and 7 to 9 the tutorial bools. The
        /// array therefore needs at least ten entries in this order, and each entry's Type must
        /// match the overload its method calls, or the call has no effect.
        /// </summary>
        [SerializeField] private F3AnimatorController.AnimatorParameter[] _parameters;
        [SerializeField] private EventControllerObject _eventControllerObject;
        [SerializeField] private EventControllerObjectContainer _eventControllerObjectContainer;
        [SerializeField] private AudioSource _startConveyorFX;
        [SerializeField] private AudioSource _loopConveyorFX;
        [SerializeField] private AudioSource _endConveyorFX;


        public F3AnimatorController.AnimatorParameter[] Parameters => _parameters;
        public Animator ObjectMachineAnimator => _objectMachineAnimator;
        public Animator ObjectAnimator => _objectAnimator;
        public Animator ObjectContainerAnimator => _objectContainerAnimator;
        public Animator TutorialFingerHandAnimator => _tutorialFingerHandAnimator;
        public Animator TutorialGrabHandAnimator => _tutorialGrabHandAnimator;
        public EventControllerObject EventControllerObject => _eventControllerObject;
        public EventControllerObjectContainer EventControllerObjectContainer => _eventControllerObjectContainer;
        public AudioSource StartConveyorFX => _startConveyorFX;
        public AudioSource LoopConveyorFX => _loopConveyorFX;
        public AudioSource EndConveyorFX => _endConveyorFX;


        /// <summary>
        /// Caller callbacks stored by Init. They are null until then, so the relay methods below do
        /// nothing before Init.
        /// </summary>
        UnityAction _objectInitialMoveAnimationEndCallback;
        UnityAction _objectFinalMoveAnimationEndCallback;
        UnityAction _changeTutorialStateCallback;


        /// <summary>
        /// Each overload acts only when type matches its own kind, so a parameter configured with
        /// the wrong Type is silently skipped. This one fires a trigger.
        /// </summary>
        public void ChangeParameter(Animator animator, string name, F3AnimatorController.ParameterType type)
        {
            if (type == F3AnimatorController.ParameterType.triggerType)
            {
                animator.SetTrigger(name);
            }
        }

        public void ChangeParameter(Animator animator, string name, F3AnimatorController.ParameterType type, bool state)
        {
            if (type == F3AnimatorController.ParameterType.boolType)
            {
                animator.SetBool(name, state);
            }
        }

        public void ChangeParameter(Animator animator, string name, F3AnimatorController.ParameterType type, int value)
        {
            if (type == F3AnimatorController.ParameterType.intType)
            {
                animator.SetInteger(name, value);
            }
        }

        public void ChangeParameter(Animator animator, string name, F3AnimatorController.ParameterType type, float value)
        {
            if (type == F3AnimatorController.ParameterType.floatType)
            {
                animator.SetFloat(name, value);
            }
        }

        public void ObjectAtScene()
        {
            ChangeParameter(ObjectMachineAnimator, Parameters[1].Name, Parameters[1].Type, true);
        }

        public void ObjectGoneScene()
        {
            ChangeParameter(ObjectMachineAnimator, Parameters[1].Name, Parameters[1].Type, false);
        }

        public void CreateObject()
        {
            ChangeParameter(ObjectMachineAnimator, Parameters[0].Name, Parameters[0].Type);
        }

        public void ObjectMachineShake()
        {
            ChangeParameter(ObjectMachineAnimator, Parameters[5].Name, Parameters[5].Type);
        }

        public void ObjectInitialMoveAnimationStart()
        {
            StartConveyorFX.Play();
            LoopConveyorFX.Play();
            // The volume set here applies when EndObjectMove later plays EndConveyorFX.
            EndConveyorFX.volume = 0.6f;
            ChangeParameter(ObjectAnimator, Parameters[2].Name, Parameters[2].Type, true);
        }


        /// <summary>
        /// Sets the same parameter as ObjectInitialMoveAnimationStart, without starting the
        /// conveyor sounds.
        /// </summary>
        public void StartObjectMove()
        {
            ChangeParameter(ObjectAnimator, Parameters[2].Name, Parameters[2].Type, true);
        }

        public void ObjectShake()
        {
            ChangeParameter(ObjectAnimator, Parameters[6].Name, Parameters[6].Type);
        }

        /// <summary>
        /// Stops the looping sound before the end sound plays, then sets parameter 2 to false.
        /// </summary>
        public void EndObjectMove()
        {
            LoopConveyorFX.Stop();
            EndConveyorFX.Play();
            ChangeParameter(ObjectAnimator, Parameters[2].Name, Parameters[2].Type, false);
        }

        public void FallObject()
        {
            ChangeParameter(ObjectContainerAnimator, Parameters[3].Name, Parameters[3].Type);
        }

        public void ResetAnimation()
        {
            ChangeParameter(ObjectContainerAnimator, Parameters[4].Name, Parameters[4].Type);
        }

        public void SetActiveTutorialCreateObject(bool active)
        {
            ChangeParameter(TutorialFingerHandAnimator, Parameters[7].Name, Parameters[7].Type, active);
        }

        public void SetActiveTutorialChangeShape(bool active)
        {
            ChangeParameter(TutorialFingerHandAnimator, Parameters[9].Name, Parameters[9].Type, active);
        }

        public void SetActiveTutorialGrabHand(bool active)
        {
            ChangeParameter(TutorialGrabHandAnimator, Parameters[8].Name, Parameters[8].Type, active);
        }

        /// <summary>
        /// Enables or disables the whole Animator component rather than setting a parameter; while
        /// disabled the Animator does not update.
        /// </summary>
        public void SetActiveObjectContainerAnimation(bool active)
        {
            ObjectContainerAnimator.enabled = active;
        }

        public void SetActiveTutorialAnimation(bool active)
        {
            TutorialGrabHandAnimator.enabled = active;
        }

        /// <summary>
        /// Relay passed to EventControllerObject in Init; it forwards to the caller's callback when
        /// one was given.
        /// </summary>
        public void ObjectInitialMoveAnimationEnd()
        {
            _objectInitialMoveAnimationEndCallback?.Invoke();
        }

        public void ObjectFinalMoveAnimationEnd()
        {
            _objectFinalMoveAnimationEndCallback?.Invoke();
        }

        public void ChangeTutorialState()
        {
            _changeTutorialStateCallback?.Invoke();
        }

        public void Init(
            UnityAction objectInitialMoveAnimationEndCallback,
            UnityAction objectFinalMoveAnimationEndCallback
            )
        {
            // The event controllers get this class's relay methods, and the relays read the stored
            // callbacks only when they run. Assigning the callbacks on the next lines therefore
            // still takes effect.
            EventControllerObject.Init(ObjectInitialMoveAnimationEnd, ObjectFinalMoveAnimationEnd);
            EventControllerObjectContainer.Init(ObjectAtScene, ObjectInitialMoveAnimationStart);

            _objectInitialMoveAnimationEndCallback = objectInitialMoveAnimationEndCallback;
            _objectFinalMoveAnimationEndCallback = objectFinalMoveAnimationEndCallback;

            // Sets parameters 1 and 2 to false as a starting state. EndObjectMove also stops the
            // loop sound and plays the end sound here.
            ObjectGoneScene();
            EndObjectMove();
        }        
    }
}
