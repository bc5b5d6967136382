/*
 * Plays a hand-drag tutorial over burrow positions as a coroutine on a host MonoBehaviour until
 * the player acts. The constructor registers FinishTutorial for OnPlayerAction through
 * AddListenerOnce; when it runs, it marks the tutorial ended and stops the coroutine and the
 * current hand animation. StartTutorial either calls the end callback at once when the tutorial
 * has already ended, or stores the positions and callback and starts the drag sequence. The
 * sequence calls the callback only after its last drag.
 */
using System.Collections;
using Core.UI.TutorialHand;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Motors.Motor4
{
    public class Motor4Tutorial
    {
        public bool HasTutorialEnded { get; private set; }

        private readonly MonoBehaviour _monoBehaviour;
        private readonly TutorialHandController _handController;
        /// <summary>
        /// One cached WaitForSeconds is reused between drags, giving each drag two seconds.
        /// </summary>
        private readonly WaitForSeconds _handDelayTimeInSeconds = new WaitForSeconds(2f);
        private Vector3[] _burrowPositions;
        private UnityAction _onTutorialEndCallback;
        private TutorialHandController.HandColors _initialHandColors;

        private TutorialHandAnimation _activeHandAnimation;

        public readonly WaitForSeconds WaitTimeInSeconds = new WaitForSeconds(1f);
        public readonly WaitForSeconds DelayTimeInSeconds = new WaitForSeconds(4f);
        private Coroutine _activeCoroutine;

        public Motor4Tutorial(MonoBehaviour monoBehaviour, TutorialHandController handController)
        {
            _monoBehaviour = monoBehaviour;
            _handController = handController;

            Initialize();
        }

        private void Initialize()
        {
            HasTutorialEnded = false;
            Core.EventManager.EventManager.AddListenerOnce<OnPlayerAction>(OnAnyBurrowSelected);
        }

        public void StartTutorial(Vector3[] burrowPositions, UnityAction onTutorialEndCallback)
        {
            if (HasTutorialEnded)
            {
                onTutorialEndCallback();
                return;
            }

            _burrowPositions = burrowPositions;
            _onTutorialEndCallback = onTutorialEndCallback;
            StartTutorial();
        }

        private void StartTutorial()
        {
            // A restart first stops the running sequence and its hand animation so two sequences
            // never drive the hand together.
            if (_activeCoroutine != null)
            {
                StopAnimations();
            }

            _activeCoroutine = _monoBehaviour.StartCoroutine(InitialTutorialPathSolving());
        }

        private void OnAnyBurrowSelected(OnPlayerAction a)
        {
            FinishTutorial();
        }

        /// <summary>
        /// With N positions it plays N-1 drags, each from one position to the next, about 2(N-1)
        /// seconds in all; fewer than two positions call the callback on the first step, which
        /// Unity runs inside StartCoroutine.
        /// </summary>
        private IEnumerator InitialTutorialPathSolving()
        {
            for (var i = 0; i < _burrowPositions.Length - 1; i++)
            {
                // DragAnimation takes points in the hand controller's local space, so world
                // positions are converted first.
                var initialPosition = _handController.transform.InverseTransformPoint(_burrowPositions[i]);
                var targetPosition = _handController.transform.InverseTransformPoint(_burrowPositions[i + 1]);

                _activeHandAnimation = _handController.DragAnimation(
                    initialPosition,
                    targetPosition,
                    false
                );

                // The first drag's colors are captured and every later drag is given those same
                // colors.
                if (i == 0)
                {
                    _initialHandColors = _handController.HandAnimationColors;
                }
                else
                {
                    _handController.ApplyHandAnimationData(_activeHandAnimation, _initialHandColors);
                }

                yield return _handDelayTimeInSeconds;
            }

            _onTutorialEndCallback();
        }

        /// <summary>
        /// Does not invoke the stored end callback; after this, only a new StartTutorial call
        /// invokes it, and it does so at once.
        /// </summary>
        private void FinishTutorial()
        {
            HasTutorialEnded = true;
            StopAnimations();
        }

        private void StopAnimations()
        {
            _monoBehaviour.StopCoroutine(_activeCoroutine);

            if (_activeHandAnimation == null)
            {
                return;
            }

            _activeHandAnimation.StopHandAnimation();
        }
    }
}
