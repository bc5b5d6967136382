/*
 * Moves or rotates a Transform over a set number of seconds, running one Unity coroutine per
 * request on this component. Each public method only starts a coroutine. The coroutine records the
 * starting value, advances a normalized time by Time.deltaTime / duration each frame and writes a
 * Vector3.Lerp of start and target. It then sets the exact target and invokes the optional
 * callback. The back-and-forth variants chain two such phases and end where they began. The
 * inspector or Initialize must supply the Transform before any call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;


namespace Utils.Lerping
{
    [ExecuteInEditMode]
    public class TimeBasedLerping : MonoBehaviour
    {
        /// <summary>
        /// Every lerp reads this Transform once at its start and writes to it every frame, so it
        /// must be assigned before any Lerp call.
        /// </summary>
        [SerializeField] Transform _transform;

        /// <summary>
        /// Running coroutines read this field every frame. Changing it mid-lerp makes them write
        /// their remaining frames to the new Transform, still using the start value they took from
        /// the old one.
        /// </summary>
        public void Initialize(Transform transformToLerp)
        {
            _transform = transformToLerp;
        }
        /// <summary>
        /// Returns at once and the move happens over later frames. Calls are neither queued nor
        /// cancelled, so two overlapping calls both write localPosition each frame, and the one
        /// that runs later in the frame decides the result.
        /// </summary>
        public void LerpElementLocal(Vector3 target, float duration, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpElementLocalCoroutine(target, duration, OnEndCallback));
        }
        public void LerpElement(Vector3 target, float duration, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpElementCoroutine(target, duration, OnEndCallback));
        }
        public void LerpRotationElement(Vector3 targetRotation, float duration, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpRotationElementCoroutine(targetRotation, duration, OnEndCallback));
        }
        /// <summary>
        /// The start is captured once, so the path is a straight line from where the Transform was
        /// at the call. Example: a duration of 0.5 at 60 frames per second adds about 0.033 per
        /// frame and reaches 1 after about 30 frames.
        /// </summary>
        IEnumerator LerpElementLocalCoroutine(Vector3 target, float duration, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.localPosition;
            Vector3 targetPosition = target;
            float time = 0f;

            while (time < 1f)
            {
                // A duration of zero makes this step infinite, so the loop ends after its first
                // frame. When Time.timeScale is 0, deltaTime is 0 and the lerp pauses. A negative
                // duration makes time fall, so the loop never exits.
                time += Time.deltaTime / duration;
                // Vector3.Lerp clamps t to the range 0 to 1, so a last step that overshoots 1
                // still lands on the target.
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                // Yielding null resumes the coroutine on the next frame.
                yield return null;
            }

            _transform.localPosition = targetPosition;
            // The callback runs only after the final write. If the GameObject is deactivated or
            // destroyed first, Unity stops the coroutine and the callback never runs.
            OnEndCallback?.Invoke();
        }

        /// <summary>
        /// World-space form of the local lerp: the world-space path stays straight even if a parent
        /// moves during the lerp.
        /// </summary>
        IEnumerator LerpElementCoroutine(Vector3 target, float duration, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.position;
            Vector3 targetPosition = target;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / duration;
                _transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.position = targetPosition;
            OnEndCallback?.Invoke();
        }

        IEnumerator LerpRotationElementCoroutine(Vector3 targetEulerRotation, float duration, UnityAction OnEndCallback = null)
        {
            // eulerAngles come back in the 0 to 360 range and are interpolated per component, so
            // the rotation follows the Euler numbers rather than the shortest arc. For example,
            // going from 350 to 10 degrees on one axis sweeps back through 180 instead of crossing
            // 0.
            Vector3 initialEulerRotation = _transform.rotation.eulerAngles;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / duration;
                _transform.rotation = Quaternion.Euler(Vector3.Lerp(initialEulerRotation, targetEulerRotation, time));
                yield return null;
            }
            _transform.rotation = Quaternion.Euler(targetEulerRotation);
            OnEndCallback?.Invoke();
        }
        public void LerpElementYLocal(float target, float duration, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpElementYLocalCoroutine(target, duration, OnEndCallback));
        }
        private IEnumerator LerpElementYLocalCoroutine(float target, float duration, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.localPosition;
            // The start is copied so x and z stay fixed and only y moves. For example, a start of
            // (1, 2, 3) with target 5 ends at (1, 5, 3).
            Vector3 targetPosition = currentPosition;
            targetPosition.y = target;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / duration;
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.localPosition = targetPosition;
            OnEndCallback?.Invoke();
        }

        public void LerpBackAndForthLocal(Vector3 target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpBackAndForthLocalCoroutine(target, goTime, returnTime, OnEndCallback));
        }
        public void LerpBackAndForth(Vector3 target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpBackAndForthCoroutine(target, goTime, returnTime, OnEndCallback));
        }

        /// <summary>
        /// Both legs run in one coroutine, so the callback fires once, after the return leg. goTime
        /// and returnTime time each leg separately.
        /// </summary>
        private IEnumerator LerpBackAndForthLocalCoroutine(Vector3 target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.localPosition;
            Vector3 targetPosition = target;
            // The return point is the position at the moment of the call, not any later position.
            Vector3 startingPosition = currentPosition;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / goTime;
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.localPosition = targetPosition;

            // Rereads the position so the return leg starts exactly at the target the first leg
            // reached.
            currentPosition = _transform.localPosition;
            targetPosition = startingPosition;
            time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / returnTime;
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.localPosition = targetPosition;
            OnEndCallback?.Invoke();
        }
        /// <summary>
        /// World-space form of the local back-and-forth: both legs write position instead of
        /// localPosition.
        /// </summary>
        private IEnumerator LerpBackAndForthCoroutine(Vector3 target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.position;
            Vector3 targetPosition = target;
            Vector3 startingPosition = currentPosition;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / goTime;
                _transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.position = targetPosition;

            currentPosition = _transform.position;
            targetPosition = startingPosition;
            time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / returnTime;
                _transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.position = targetPosition;
            OnEndCallback?.Invoke();
        }

        public void LerpBackAndForthYLocal(float target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpBackAndForthYLocalCoroutine(target, goTime, returnTime, OnEndCallback));
        }
        public void LerpBackAndForthY(float target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            StartCoroutine(LerpBackAndForthYCoroutine(target, goTime, returnTime, OnEndCallback));
        }

        private IEnumerator LerpBackAndForthYCoroutine(float target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.position;
            Vector3 targetPosition = currentPosition;
            // Only y travels to the target and back. x and z keep their starting values through
            // both legs.
            targetPosition.y = target;
            Vector3 startingPosition = currentPosition;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / goTime;
                _transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.position = targetPosition;

            currentPosition = _transform.position;
            targetPosition = startingPosition;
            targetPosition.y = startingPosition.y;
            time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / returnTime;
                _transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.position = targetPosition;
            OnEndCallback?.Invoke();
        }
        /// <summary>
        /// Local-space form of the Y back-and-forth above, writing localPosition in both legs.
        /// </summary>
        private IEnumerator LerpBackAndForthYLocalCoroutine(float target, float goTime, float returnTime, UnityAction OnEndCallback = null)
        {
            Vector3 currentPosition = _transform.localPosition;
            Vector3 targetPosition = currentPosition;
            targetPosition.y = target;
            Vector3 startingPosition = currentPosition;
            float time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / goTime;
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.localPosition = targetPosition;

            currentPosition = _transform.localPosition;
            targetPosition = startingPosition;
            targetPosition.y = startingPosition.y;
            time = 0f;

            while (time < 1f)
            {
                time += Time.deltaTime / returnTime;
                _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, time);
                yield return null;
            }

            _transform.localPosition = targetPosition;
            OnEndCallback?.Invoke();
        }
    }
}
