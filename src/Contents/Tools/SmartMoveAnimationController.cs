/*
 * Plays a carry animation for a draggable object without a hand: the object grows, moves to a
 * target, shrinks back near the end and gets its drag component back. StartAnimation runs
 * ManageMoveCoroutine once or repeats it through StartAnimationInLoop. Between passes the loop
 * moves the object back to its start and waits LoopDelay. The _zoomOut flag links a pass's zoom-up
 * to the shrink that MoveCoroutine triggers at 90% of the path, and _isInLoop leaves re-enabling
 * dragging to the loop.
 */
using Definitions;
using static Definitions.General;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Tools
{
    public class SmartMoveAnimationController : MonoBehaviour
    {
        #region Members

        public event VoidDelegate OnAnimationIsCompleted;
        public event VoidDelegate OnAnimationStart;

        [SerializeField] private AudioClip _clacSound;
        /// <summary>
        /// When false, or when no clip is assigned, the pickup sound is skipped.
        /// </summary>
        [SerializeField] private bool _enableSoundEffects = true;
        private bool _zoomOut;
        private ZoomableObject _draggableZoomable;
        private const float ZOOM_SPEED = 3f;
        private bool _isInLoop;
        /// <summary>
        /// Scales the base rate in MoveCoroutine; at 1 the object covers 3 units per second.
        /// </summary>
        private float _animationSpeed = 1f;
        private float _loopDelay = 5f;
        private Coroutine _loopCoroutine;

        #endregion

        #region Properties

        public float LoopDelay { get => _loopDelay; set => _loopDelay = value; }
        public float AnimationSpeed { get => _animationSpeed; set => _animationSpeed = value; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Disables dragging and waits 0.1 s, then grows the object and plays the sound. It moves
        /// the object and waits 0.25 s before restoring dragging and raising completion.
        /// </summary>
        private IEnumerator ManageMoveCoroutine(GameObject draggObject, GameObject targetObject)
        {

            // Only one drag component is switched off, with ProDraggable taking precedence.
            if (draggObject.GetComponent<ProDraggable>())
            {
                draggObject.GetComponent<ProDraggable>().enabled = false;
            }
            else if (draggObject.GetComponent<DraggableGameObject>())
            {
                draggObject.GetComponent<DraggableGameObject>().enabled = false;
            }

            // Index 0 keeps the pre-animation scale that ZoomOut returns to; index 1 adds 0.2 in x
            // and y.
            _draggableZoomable = new ZoomableObject { _targetZooms = new Vector3[] { draggObject.transform.localScale, draggObject.transform.localScale + new Vector3(0.2f, 0.2f, 0) }, _transform = draggObject.transform };

            yield return new WaitForSeconds(0.1f);

            StartCoroutine(ZoomCoroutine(1, _draggableZoomable));
            if (_enableSoundEffects && _clacSound != null)
            {
                SoundManager.Instance.PlaySoundEffect(_clacSound, 1, true);
            }
            _zoomOut = true;

            yield return StartCoroutine(MoveCoroutine(draggObject, targetObject.transform.position));

            yield return new WaitForSeconds(0.25f);

            // In a loop, StartAnimationInLoop re-enables dragging after moving the object back.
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
            OnAnimationIsCompleted?.Invoke();
        }

        /// <summary>
        /// Shrinks the object once per pickup; the flag makes repeated calls within a pass do
        /// nothing.
        /// </summary>
        private void ZoomOut()
        {
            if (_zoomOut)
            {
                StartCoroutine(ZoomCoroutine(0, _draggableZoomable));
                _zoomOut = false;
            }
        }

        /// <summary>
        /// t = elapsed * 3 / distance * AnimationSpeed, so a distance of 6 at AnimationSpeed 1
        /// takes 2 s with the shrink at 1.8 s. Lerp clamps t at 1, which lands exactly on
        /// finalPosition and ends the loop.
        /// </summary>
        private IEnumerator MoveCoroutine(GameObject target, Vector3 finalPosition)
        {
            bool zoomedOut = false;
            float startTime = Time.time;
            Vector3 originPosition = target.transform.position;
            float totalDistance = Vector3.Distance(originPosition, finalPosition);
            while (target.transform.position != finalPosition)
            {
                // ZOOM_SPEED doubles here as the base movement rate.
                float t = ((Time.time - startTime) * ZOOM_SPEED / totalDistance) * AnimationSpeed;
                target.transform.position = Vector3.Lerp(originPosition, finalPosition, t);

                if (t > 0.9f)
                {
                    if (!zoomedOut)
                    {
                        zoomedOut = true;
                        ZoomOut();
                    }
                }
                yield return null;
            }
        }

        private IEnumerator ZoomCoroutine(int zoomType, ZoomableObject zoomableObject)
        {
            float initialT = 0;
            Vector3 initialScale = zoomableObject._transform.localScale;
            while (initialT < 1)
            {
                zoomableObject._transform.localScale = Vector3.Lerp(initialScale, zoomableObject._targetZooms[zoomType], initialT);
                initialT += Time.deltaTime * ZOOM_SPEED;
                yield return null;
            }
            zoomableObject._transform.localScale = zoomableObject._targetZooms[zoomType];
        }

        /// <summary>
        /// Fades a CanvasGroup by 0.01 per frame toward target after a half-second delay.
        /// </summary>
        private IEnumerator ColorCoroutine(CanvasGroup canvas, float target)
        {
            yield return new WaitForSeconds(0.5f);
            if (canvas.alpha > target)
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
        /// Brings the object above its siblings on each repetition, then restores its start
        /// position and dragging after each pass.
        /// </summary>
        private IEnumerator StartAnimationInLoop(GameObject draggedObject, GameObject targetObject)
        {
            Vector3 initialPosition = draggedObject.transform.position;
            while (true)
            {
                draggedObject.transform.SetAsLastSibling();
                yield return StartCoroutine(ManageMoveCoroutine(draggedObject, targetObject));
                draggedObject.transform.position = initialPosition;
                if (draggedObject.GetComponent<ProDraggable>())
                {
                    draggedObject.GetComponent<ProDraggable>().enabled = true;
                }
                else if (draggedObject.GetComponent<DraggableGameObject>())
                {
                    draggedObject.GetComponent<DraggableGameObject>().enabled = true;
                }

                yield return new WaitForSeconds(_loopDelay);
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Stops only the loop coroutine. The object keeps its current position and scale, and
        /// dragging is not re-enabled here.
        /// </summary>
        public void EndLoopAnimation()
        {
            _isInLoop = false;
            if (_loopCoroutine != null)
            {
                StopCoroutine(_loopCoroutine);
            }
        }

        /// <summary>
        /// Any running loop is stopped first; then either a single pass or a new loop starts.
        /// </summary>
        public void StartAnimation(GameObject draggedObject, GameObject targetObject, bool isLoop = false)
        {
            EndLoopAnimation();
            OnAnimationStart?.Invoke();
            Canvas.ForceUpdateCanvases();
            _isInLoop = isLoop;
            if (!isLoop)
            {
                StartCoroutine(ManageMoveCoroutine(draggedObject, targetObject));
            }
            else
            {
                _loopCoroutine = StartCoroutine(StartAnimationInLoop(draggedObject, targetObject));
            }
        }
        /// <summary>
        /// Moves the object only, with no drag disabling, zoom-up or completion event. ZoomOut at
        /// 90% acts only if _zoomOut is still set from a stopped pass.
        /// </summary>
        public void StartAnimation(GameObject draggedObject, Vector3 position)
        {
            EndLoopAnimation();
            OnAnimationStart?.Invoke();
            Canvas.ForceUpdateCanvases();
            _isInLoop = false;
            StartCoroutine(MoveCoroutine(draggedObject, position));
        }

        #endregion

        #region Inner Classes
        public delegate void GameObjectDelegate(GameObject g);

        /// <summary>
        /// Pairs a transform with its resting and enlarged scales.
        /// </summary>
        private class ZoomableObject
        {
            public Vector3[] _targetZooms;
            public Transform _transform;
        }
        #endregion
    }
}
