/*
 * Animates a hand image that moves to an object, grabs it, carries it to a target object or
 * position, and then returns to where it started. StartAnimation first resets any running loop. It
 * then runs ManageMoveCoroutine once or repeats it through StartAnimationInLoop. Each pass chains
 * MoveCoroutine, ZoomCoroutine and ColorCoroutine, and raises events at pickup, at arrival and at
 * the end. The flags _zoomOut and _isInLoop coordinate these coroutines: _zoomOut lets the first
 * move past 90% shrink the hand and the object back, and _isInLoop leaves re-enabling the object's
 * drag component to the loop.
 */
using Definitions;
using static Definitions.General;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Tools
{
    public class SmartDraggAnimationController : MonoBehaviour
    {
        #region Members

        /// <summary>
        /// Raised with the dragged object after it lands and the hand opens, just before
        /// IsGoalReached is set.
        /// </summary>
        public event GameObjectDelegate OnGoalReached;
        /// <summary>
        /// Raised with the dragged object when the hand closes on it and the carry is about to
        /// start.
        /// </summary>
        public event GameObjectDelegate OnHandPicksObject;
        /// <summary>
        /// Raised once per pass after the hand has returned and been hidden, so in a loop it fires
        /// on every repetition.
        /// </summary>
        public event VoidDelegate OnAnimationIsCompleted;
        public event VoidDelegate OnAnimationStart;
        public event VoidDelegate OnLoopAnimationStart;
        /// <summary>
        /// Handle of the running loop; EndLoopAnimation takes a non-null value as the sign that
        /// there is a loop to stop.
        /// </summary>
        private Coroutine _loopCoroutine;

        [SerializeField] private Image _hand;
        [SerializeField] private Sprite _openHand;
        [SerializeField] private Sprite _closedHand;
        [SerializeField] private AudioClip _clacSound;
        [SerializeField] private CanvasGroup _handCanvas;
        /// <summary>
        /// Set when both zoom-ups start. The first ZoomOut call after that shrinks the hand and the
        /// object and clears the flag, so later calls in the same pass do nothing.
        /// </summary>
        private bool _zoomOut;
        /// <summary>
        /// World position the hand returns to after each pass and on EndLoopAnimation.
        /// </summary>
        private Vector3 _handOriginPosition;
        private ZoomableObject _handZoomable;
        private ZoomableObject _draggableZoomable;
        private const float ZOOM_SPEED = 3f;
        /// <summary>
        /// Alpha the hand canvas fades up to while the hand is shown.
        /// </summary>
        private const float HAND_ALPHA_STD = 0.4f;
        /// <summary>
        /// While set, a pass leaves the drag component disabled and IsAnimationPlaying true,
        /// because the loop moves the object back before it re-enables dragging.
        /// </summary>
        private bool _isInLoop;
        /// <summary>
        /// Kept so EndLoopAnimation can restore scale and dragging on the object that was being
        /// looped.
        /// </summary>
        private GameObject _loopDraggedObject;
        private float _loopDelay = 5f;
        /// <summary>
        /// Units per second for MoveCoroutine: t grows by AnimationSpeed / distance each second.
        /// </summary>
        private float _animationSpeed = 3f;
        #endregion

        #region Properties
        public float LoopDelay { get => _loopDelay; set => _loopDelay = value; }
        public float AnimationSpeed { get => _animationSpeed; set => _animationSpeed = value; }
        /// <summary>
        /// True from StartAnimation until a single pass ends, or until EndLoopAnimation for a loop.
        /// </summary>
        public bool IsAnimationPlaying { get; private set; }

        /// <summary>
        /// False during a pass and set true once the object is at the goal; it stays true while the
        /// hand travels back.
        /// </summary>
        public bool IsGoalReached { get; private set; }

        #endregion

        #region Private Methods

        private void Awake()
        {
            // Index 0 is the hand's resting scale and index 1 the same scale grown by 0.2 in x and
            // y, e.g. (1,1,1) becomes (1.2,1.2,1).
            _handZoomable = new ZoomableObject { _targetZooms = new Vector3[] { _hand.transform.localScale, _hand.transform.localScale + new Vector3(0.2f, 0.2f, 0) }, _transform = _hand.transform };
        }

        private void Start()
        {
            // Forces a layout pass so the stored return point reflects the laid-out canvas.
            Canvas.ForceUpdateCanvases();
            _handOriginPosition = _hand.gameObject.transform.position;
        }
        /// <summary>
        /// One full pass toward a target object. The target's position is read when each move
        /// starts, so later movement of the target is not followed.
        /// </summary>
        private IEnumerator ManageMoveCoroutine(GameObject draggObject, GameObject targetObject)
        {
            _hand.gameObject.SetActive(true);
            IsGoalReached = false;
            // Prefers ProDraggable over DraggableGameObject and disables only one of them, so the
            // user cannot drag the object while the hand carries it.
            if (draggObject != null)
            {
                if (draggObject.GetComponent<ProDraggable>())
                {
                    draggObject.GetComponent<ProDraggable>().enabled = false;
                }
                else if (draggObject.GetComponent<DraggableGameObject>())
                {
                    draggObject.GetComponent<DraggableGameObject>().enabled = false;
                }
            }
            // Records the object's current scale as its resting scale. Each pass overwrites this
            // record, and EndLoopAnimation restores from the latest one.
            _draggableZoomable = new ZoomableObject { _targetZooms = new Vector3[] { draggObject.transform.localScale, draggObject.transform.localScale + new Vector3(0.2f, 0.2f, 0) }, _transform = draggObject.transform };

            // Not awaited: the fade-in begins after half a second while the hand is already
            // moving.
            StartCoroutine(ColorCoroutine(_handCanvas, HAND_ALPHA_STD));
            yield return StartCoroutine(MoveCoroutine(_hand.gameObject, draggObject.transform.position));

            _hand.sprite = _closedHand;
            yield return new WaitForSeconds(0.1f);
            // Hand and object grow together; the matching shrink comes from ZoomOut once a
            // following move passes 90% of its path.
            StartCoroutine(ZoomCoroutine(1, _draggableZoomable));
            StartCoroutine(ZoomCoroutine(1, _handZoomable));
            SoundManager.Instance.PlaySoundEffect(_clacSound, 1, true);
            _zoomOut = true;
            OnHandPicksObject?.Invoke(draggObject);

            // The hand's move is not awaited. Hand and object start from the same point at the
            // same speed, so they travel together and only the object's move is waited on.
            StartCoroutine(MoveCoroutine(_hand.gameObject, targetObject.transform.position));

            if (draggObject != null)
            {
                yield return StartCoroutine(MoveCoroutine(draggObject, targetObject.transform.position));
            }
            yield return new WaitForSeconds(0.25f);
            _hand.sprite = _openHand;
            // In a loop the drag component stays off here; StartAnimationInLoop re-enables it
            // after moving the object back.
            if (!_isInLoop)
            {
                if (draggObject != null)
                {
                    if (draggObject.GetComponent<ProDraggable>())
                    {
                        draggObject.GetComponent<ProDraggable>().enabled = true;
                    }
                    else if (draggObject.GetComponent<DraggableGameObject>())
                    {
                        draggObject.GetComponent<DraggableGameObject>().enabled = true;
                    }
                }
            }
            OnGoalReached?.Invoke(draggObject);

            IsGoalReached = true;

            // The fade-out and the return run together. The return also passes 90%, but _zoomOut
            // is already false, so no zoom is retriggered.
            StartCoroutine(ColorCoroutine(_handCanvas, 0));
            yield return StartCoroutine(MoveCoroutine(_hand.gameObject, _handOriginPosition));

            _hand.gameObject.SetActive(false);
            OnAnimationIsCompleted?.Invoke();
            // A loop keeps IsAnimationPlaying true between passes.
            if (!_isInLoop)
            {
                IsAnimationPlaying = false;
            }
        }
        /// <summary>
        /// Same pass as the overload above, but it carries the object to a fixed world position
        /// instead of a target object.
        /// </summary>
        private IEnumerator ManageMoveCoroutine(GameObject draggObject, Vector3 newPosition)
        {
            _hand.gameObject.SetActive(true);
            IsGoalReached = false;

            if (draggObject.GetComponent<ProDraggable>())
            {
                draggObject.GetComponent<ProDraggable>().enabled = false;
            }
            else if (draggObject.GetComponent<DraggableGameObject>())
            {
                draggObject.GetComponent<DraggableGameObject>().enabled = false;
            }

            _draggableZoomable = new ZoomableObject { _targetZooms = new Vector3[] { draggObject.transform.localScale, draggObject.transform.localScale + new Vector3(0.2f, 0.2f, 0) }, _transform = draggObject.transform };

            StartCoroutine(ColorCoroutine(_handCanvas, HAND_ALPHA_STD));
            yield return StartCoroutine(MoveCoroutine(_hand.gameObject, draggObject.transform.position));

            _hand.sprite = _closedHand;
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ZoomCoroutine(1, _draggableZoomable));
            StartCoroutine(ZoomCoroutine(1, _handZoomable));
            SoundManager.Instance.PlaySoundEffect(_clacSound, 1, true);
            _zoomOut = true;
            OnHandPicksObject?.Invoke(draggObject);

            StartCoroutine(MoveCoroutine(_hand.gameObject, newPosition));

            yield return StartCoroutine(MoveCoroutine(draggObject, newPosition));

            yield return new WaitForSeconds(0.25f);
            _hand.sprite = _openHand;
            if (!_isInLoop)
            {
                if (draggObject.GetComponent<ProDraggable>())
                {
                    draggObject.GetComponent<ProDraggable>().enabled = true;
                }
                else if (draggObject.GetComponent<DraggableGameObject>())
                {
                    draggObject.GetComponent<DraggableGameObject>().enabled = true;
                }
            }
            OnGoalReached?.Invoke(draggObject);
            IsGoalReached = true;

            StartCoroutine(ColorCoroutine(_handCanvas, 0f));
            yield return StartCoroutine(MoveCoroutine(_hand.gameObject, _handOriginPosition));

            _hand.gameObject.SetActive(false);
            OnAnimationIsCompleted?.Invoke();
            if (!_isInLoop)
            {
                IsAnimationPlaying = false;
            }
        }

        /// <summary>
        /// Called by MoveCoroutine at 90% of any move. It acts only when a pickup has armed
        /// _zoomOut, so the hand's first approach to the object does nothing.
        /// </summary>
        private void ZoomOut()
        {
            if (_zoomOut)
            {
                StartCoroutine(ZoomCoroutine(0, _handZoomable));
                StartCoroutine(ZoomCoroutine(0, _draggableZoomable));
                _zoomOut = false;
            }
        }

        /// <summary>
        /// Moves target linearly with t = elapsed * AnimationSpeed / distance; at AnimationSpeed 3
        /// and distance 6 the move takes 2 s and ZoomOut fires after 1.8 s. Vector3.Lerp clamps t
        /// at 1, which lands exactly on finalPosition and ends the loop. A zero distance ends it
        /// before the first frame.
        /// </summary>
        private IEnumerator MoveCoroutine(GameObject target, Vector3 finalPosition)
        {
            bool zoomedOut = false;
            float startTime = Time.time;
            Vector3 originPosition = target.transform.position;
            float totalDistance = Vector3.Distance(originPosition, finalPosition);
            while (target.transform.position != finalPosition)
            {
                yield return null;
                // Stops quietly if the object was destroyed while the coroutine waited a frame.
                if (target == null)
                {
                    yield break;
                }
                float t = ((Time.time - startTime) * AnimationSpeed) / totalDistance;
                target.transform.position = Vector3.Lerp(originPosition, finalPosition, t);

                if (t > 0.9f)
                {
                    if (!zoomedOut)
                    {
                        zoomedOut = true;
                        ZoomOut();
                    }
                }
            }
        }

        /// <summary>
        /// zoomType indexes _targetZooms: 0 returns to the saved scale, 1 enlarges. At ZOOM_SPEED 3
        /// this takes about a third of a second. The target scale is set exactly at the end.
        /// </summary>
        private IEnumerator ZoomCoroutine(int zoomType, ZoomableObject zoomableObject)
        {
            // Skips zooming when the transform is gone, both here and on each frame.
            if (zoomableObject._transform == null)
            {
                yield break;
            }

            float initialT = 0;
            Vector3 initialScale = zoomableObject._transform.localScale;
            while (initialT < 1)
            {
                if (zoomableObject._transform == null)
                {
                    yield break;
                }

                zoomableObject._transform.localScale = Vector3.Lerp(initialScale, zoomableObject._targetZooms[zoomType], initialT);
                initialT += Time.deltaTime * ZOOM_SPEED;
                yield return null;
            }
            zoomableObject._transform.localScale = zoomableObject._targetZooms[zoomType];
        }

        /// <summary>
        /// After a half-second delay, steps the group's alpha by 0.01 per frame toward target, e.g.
        /// 40 frames from 0 to 0.4. The loop stops once alpha crosses target, so the last step can
        /// overshoot it slightly.
        /// </summary>
        private IEnumerator ColorCoroutine(CanvasGroup canvas, float target)
        {
            yield return new WaitForSeconds(0.5f);
            if(canvas.alpha > target)
            {
                while (canvas.alpha > target) 
                {
                    canvas.alpha -= 0.01f;
                    yield return null;
                }

                yield break;
            }
            else
            {
                while (canvas.alpha < target)
                {
                    canvas.alpha += 0.01f;
                    yield return null;
                }
            }
        }
        
        /// <summary>
        /// Repeats passes until EndLoopAnimation stops it. The start position is captured once, so
        /// every repetition begins from the same place.
        /// </summary>
        private IEnumerator StartAnimationInLoop(GameObject draggedObject, GameObject targetObject)
        {
            Vector3 initialPosition = draggedObject.transform.position;
            while (true)
            {
                OnLoopAnimationStart?.Invoke();
                yield return StartCoroutine(ManageMoveCoroutine(draggedObject, targetObject));
                if (draggedObject != null)
                {
                    // Snaps the object back instantly and restores the dragging that the pass left
                    // off because _isInLoop was set.
                    draggedObject.transform.position = initialPosition;
                    if (draggedObject.GetComponent<ProDraggable>())
                    {
                        draggedObject.GetComponent<ProDraggable>().enabled = true;
                    }
                    else if (draggedObject.GetComponent<DraggableGameObject>())
                    {
                        draggedObject.GetComponent<DraggableGameObject>().enabled = true;
                    }
                }

                // _loopDelay is read on each repetition, so a new LoopDelay takes effect at the
                // next wait.
                yield return new WaitForSeconds(_loopDelay);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Stopping the loop also stops the child coroutines it started. The hand is reset
        /// directly, and the dragged object keeps its current position at its resting scale.
        /// </summary>
        public void EndLoopAnimation()
        {
            if (_loopCoroutine != null)
            {
                // Stops every coroutine on this component, including fades and zooms, so the state
                // they would have finished is set directly below.
                StopAllCoroutines();
                _loopCoroutine = null;
                _isInLoop = false;
                _zoomOut = false;
                _handCanvas.alpha = 0;
                _hand.sprite = _openHand;
                // The hand goes back to the scale saved in Awake.
                _hand.transform.localScale = _handZoomable._targetZooms[0];
                _hand.transform.position = _handOriginPosition;
                if (_loopDraggedObject != null)
                {
                    _loopDraggedObject.transform.localScale = _draggableZoomable._targetZooms[0];
                    if (_loopDraggedObject.GetComponent<ProDraggable>())
                    {
                        _loopDraggedObject.GetComponent<ProDraggable>().enabled = true;
                    }
                    else if (_loopDraggedObject.GetComponent<DraggableGameObject>())
                    {
                        _loopDraggedObject.GetComponent<DraggableGameObject>().enabled = true;
                    }
                }
                IsAnimationPlaying = false;
            }
        }
        /// <summary>
        /// A single pass that is already running is not stopped here, since EndLoopAnimation acts
        /// only when a loop coroutine is stored.
        /// </summary>
        public void StartAnimation(GameObject draggedObject, GameObject targetObject, bool isLoop = false)
        {
            EndLoopAnimation();
            OnAnimationStart?.Invoke();
            Canvas.ForceUpdateCanvases();
            // Moves the dragged object to the end of its parent's children so it draws above its
            // UI siblings.
            draggedObject.transform.SetAsLastSibling();
            _isInLoop = isLoop;
            IsAnimationPlaying = true;
            if (!isLoop)
            {
                StartCoroutine(ManageMoveCoroutine(draggedObject, targetObject));
            }
            else
            {
                _loopDraggedObject = draggedObject;
                _loopCoroutine = StartCoroutine(StartAnimationInLoop(draggedObject, targetObject));
            }
        }

        /// <summary>
        /// Always plays a single pass, so _isInLoop is cleared.
        /// </summary>
        public void StartAnimation(GameObject draggedObject, Vector3 newPosition)
        {
            EndLoopAnimation();
            OnAnimationStart?.Invoke();
            Canvas.ForceUpdateCanvases();
            draggedObject.transform.SetAsLastSibling();
            _isInLoop = false;
            IsAnimationPlaying = true;
            StartCoroutine(ManageMoveCoroutine(draggedObject, newPosition));
        }

        #endregion

        #region Inner Classes
        /// <summary>
        /// Signature for the events that pass the dragged object.
        /// </summary>
        public delegate void GameObjectDelegate(GameObject g);

        /// <summary>
        /// Pairs a transform with its two zoom scales: index 0 resting, index 1 enlarged.
        /// </summary>
        private class ZoomableObject
        {
            public Vector3[] _targetZooms;
            public Transform _transform;
        }
        #endregion
    }
}
