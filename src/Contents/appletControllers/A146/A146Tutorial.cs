/*
 * Shows a hand-guided tutorial on the A146 screen when the player does not act in time. StartTimer
 * launches a coroutine that calls StartTutorial after maxTimer seconds, unless a florigone drag
 * start stops it first. StartTutorial locks dragging and help, places the shadow at the
 * statement's point on the numeric line, and plays a drag animation. When that animation ends, the
 * florigone is returned, dragging is re-enabled and drag-end handlers wait for the player. A click
 * animation then points at the unlocked submit button, and EndTutorial closes everything once the
 * controller reports a correct result. InitializeDependencies must run first, since every step
 * reads _controller.
 */
using System.Collections;
using Core.UI.TutorialHand;
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A146
{
    using Core.Game.Entities.SessionsModule;

    public class A146Tutorial : MonoBehaviour
    {
        // ∞ SERIALIZABLES ∞ ∞ 

        [SerializeField] private Transform _transform;

        [Header("Elements")]
        [SerializeField] private GameObject _elementsContainer;

        [SerializeField] private TutorialHandController _tutorialHandController;

        [SerializeField] private RectTransform _florigoneShadowRectTransform;

        [SerializeField] private GameObject _background;

        // ∞ PRIVATE ∞ ∞ 

        private WaitForEndOfFrame _waitForEndOfFrame;
        private Coroutine _inactivityTimerCoroutine;
        private A146Controller _controller;

        private const float DEFAULT_INACTIVITY_TIMER = 1f;

        private const float WAIT_AFTER_DRAG_ANIMATION = 1f;
        private const float HAND_SCALE = 0.5f;
        private const float HAND_CLICK_ROTATION = -220f;
        private TutorialHandAnimation _submitClickAnimation;
        private const float FLORIGONE_OFFSET = 1f;

        /// <summary>
        /// Keeps EndTutorial from being added to the submit click event a second time while an
        /// earlier subscription is still in place.
        /// </summary>
        private bool _endTutorialSubscrived;

        /// <summary>
        /// Florigone position taken before the demo drag and restored in PlayerReadyCoroutine.
        /// </summary>
        private Vector3 _startPosition;
        
        /// <summary>
        /// Starts true; StartTutorial sets it false, and TutorialCorrection then records the next
        /// outcome.
        /// </summary>
        public bool LastTutorialPassed { get; set; } = true;

        public RectTransform FlorigoneShadowRectTransform => _florigoneShadowRectTransform;
        
        public void InitializeDependencies(A146Controller controller)
        {
            _controller = controller;
            // A drag start cancels a pending timer, so a player who starts dragging before it
            // expires never sees the tutorial.
            controller.FlorigoneController.Draggable.OnDragStartEvent += StopTimer;
        }

        public void StartTimer(float maxTimer = DEFAULT_INACTIVITY_TIMER)
        {
            // Any running timer is stopped first, so repeated calls restart the countdown instead
            // of running two coroutines.
            if (_inactivityTimerCoroutine != null) StopCoroutine(_inactivityTimerCoroutine);

            _inactivityTimerCoroutine = StartCoroutine(Timer(maxTimer));
        }

        public void StopTimer(GameObject a)
        {
            if (_inactivityTimerCoroutine != null) StopCoroutine(_inactivityTimerCoroutine);
        }

        private void StartTutorial()
        {
            LastTutorialPassed = false;
            _controller.FlorigoneController.SetDraggableStatus(false);
            _controller.DisableHelp();
            _elementsContainer.SetActive(true);

            // Converts the statement's number to an x position on the numeric line; only x is
            // changed, so the shadow keeps its own height and depth.
            var florigonePositionX = _controller.NumericLineController.GetPositionFromNumericLineValue(_controller.StatementNumber);

            _florigoneShadowRectTransform.position = new Vector3(florigonePositionX, _florigoneShadowRectTransform.position.y, _florigoneShadowRectTransform.position.z);

            DragTutorial();
        }


        private IEnumerator Timer(float maxTimer)
        {
            float timer = 0;

            while (true)
            {
                // Accumulates frame time; with the default of 1 second, the tutorial starts on the
                // first frame after more than one second has passed.
                timer += Time.deltaTime;

                if (timer > maxTimer)
                {
                    StartTutorial();
                    yield break;
                }

                yield return _waitForEndOfFrame;
            }
        }

        private IEnumerator InactivityTimer(float maxTimer)
        {
            while (true)
            {
                float timer = 0;

                while (!IsActivityDetected())
                {
                    timer += Time.deltaTime;

                    if (timer > maxTimer)
                    {
                        // Player is inactive, start the tutorial
                        StartTutorial();
                        yield break;
                    }

                    yield return _waitForEndOfFrame;
                }
                yield return null;
            }
        }

        private bool IsActivityDetected()
        {
            // Generic method for determining if any interaction happens
            return Input.anyKey;
        }

        private void DragTutorial()
        {
            _startPosition = _controller.FlorigoneController.FlorigoneTransform.position;
            
            // The hand drags the florigone object toward the shadow's local position; the
            // animation's end event leads on to PlayerReadyCoroutine.
            var dragAnimation =  _tutorialHandController.DragAnimation(_controller.FlorigoneController.GameObject, _florigoneShadowRectTransform.localPosition, false);
            SetDragHandScale(dragAnimation.transform);
            
            dragAnimation.OnDragAnimationEnd += SetPlayerReadyAfterHandAnimation;
        }

        private void SetPlayerReadyAfterHandAnimation()
        {
            StartCoroutine(PlayerReadyCoroutine());
        }

        private IEnumerator PlayerReadyCoroutine()
        {
            var currentPos = _controller.FlorigoneController.transform.position;

            // Sets the florigone's z to 0, then pauses WAIT_AFTER_DRAG_ANIMATION (1 s) before
            // putting it back at _startPosition and re-enabling dragging.
            _controller.FlorigoneController.transform.position = new Vector3(currentPos.x,currentPos.y,0);
            
            yield return new WaitForSeconds(WAIT_AFTER_DRAG_ANIMATION);
            
            _controller.FlorigoneController.SetPosition(_startPosition);
            _controller.FlorigoneController.SetDraggableStatus(true);

            // Both handlers run on every drag end until they unsubscribe: ReadyToSubmit after the
            // first one, and ClearShadow only once a drop lands near the shadow.
            _controller.FlorigoneController.Draggable.OnDragEndEvent += ReadyToSubmit;
            _controller.FlorigoneController.Draggable.OnDragEndEvent += ClearShadow;
        }

        private void ReadyToSubmit(GameObject a)
        {
            // Unsubscribes at once, so the submit hint appears a single time, after the first drag
            // end, whatever the drop distance.
            _controller.FlorigoneController.Draggable.OnDragEndEvent -= ReadyToSubmit;
            
            SubmitTutorial();
        }

        private void ClearShadow(GameObject a)
        {
            // A drop within FLORIGONE_OFFSET (1 world unit) of the shadow hides the shadow and
            // locks dragging; a farther drop leaves this handler attached for another try.
            if (CheckFlorigoneDistance())
            {
                _florigoneShadowRectTransform.gameObject.SetActive(false);
                _controller.FlorigoneController.SetDraggableStatus(false);

                _controller.FlorigoneController.Draggable.OnDragEndEvent -= ClearShadow;
            }
        }

        private bool CheckFlorigoneDistance()
        {
            return Vector3.Distance(_controller.FlorigoneController.FlorigoneTransform.position, _florigoneShadowRectTransform.position) < FLORIGONE_OFFSET;
        }

        private void SubmitTutorial()
        {
            // The click hand targets the submit button's local position, and the button is
            // unlocked here because LoadStatement leaves it locked.
            _submitClickAnimation = _tutorialHandController.ClickAnimation(_controller.UI.SubmitButton.transform.localPosition, true);
            SetClickHandScale(_submitClickAnimation.transform);

            if (_controller.UI.SubmitButton.IsLocked)
            {
                _controller.UI.SubmitButton.Unlock();
            }

            if (!_endTutorialSubscrived)
            {
                _controller.UI.SubmitButton.OnPointerClickEvent += EndTutorial;
                _endTutorialSubscrived = true;
            }
        }

        private void EndTutorial()
        {
            // The Unity object checks skip stopping an animation whose object has already been
            // destroyed.
            if (_submitClickAnimation && _submitClickAnimation.gameObject)
            {
                _submitClickAnimation.StopHandAnimation();
            }
            
            // On an incorrect result the tutorial elements stay visible and EndTutorial stays
            // subscribed, so the next submit click checks again.
            if (_controller.LastStatementResult)
            {
                _elementsContainer.SetActive(false);
                _controller.EnableHelp();
                _controller.UI.SubmitButton.OnPointerClickEvent -= EndTutorial;
                _endTutorialSubscrived = false;
            }
        }

        private void SetDragHandScale(Transform transform)
        {
            transform.localScale = new Vector2(HAND_SCALE, HAND_SCALE);
            // Also doubles the florigone's scale for the demo drag.
            _controller.FlorigoneController.FlorigoneTransform.localScale = new Vector2(2, 2);
            transform.rotation = Quaternion.identity;
        }
        
        private void SetClickHandScale(Transform transform)
        {
            transform.localScale = new Vector2(HAND_SCALE, HAND_SCALE);
            // Turns the click hand by HAND_CLICK_ROTATION, -220 degrees around z.
            transform.rotation = Quaternion.Euler(0, 0, HAND_CLICK_ROTATION);
        }

        public void TutorialCorrection(bool correct)
        {
            // Once the tutorial is passed, later calls are ignored until StartTutorial resets the
            // flag; while it is pending, each call stores its value, and false keeps it open for
            // the next call.
            if (LastTutorialPassed) return;
            LastTutorialPassed = correct;
        }
    }
}
