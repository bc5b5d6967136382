/*
 * Plays a watering-can animation at a chosen x position. WaterInPosition cancels any run in
 * progress, records whether the answer was correct, moves and flips the can, shows it and starts a
 * coroutine. The coroutine waits 1 s, fires the Correct or Incorrect animator trigger and waits
 * 3.5 s. It then moves the can far away along x, waits 2 s more and hides it.
 */
using System.Collections;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public class WateringCanController : MonoBehaviour
    {
        [SerializeField]
        Transform _transform;

        [SerializeField]
        GameObject _canAnimationObject;
        [SerializeField]
        Animator _waterAnimation;

        const string _CORRECT = "Correct";
        const string _INCORRECT = "Incorrect";
        bool _correct;

        /// <summary>
        /// Disappear moves the can to this point instead of deactivating it, so the object stays
        /// active during the final wait.
        /// </summary>
        readonly Vector3 _disappearedPosition = new Vector3(10000000f, 0f, 0f);

        /// <summary>
        /// Captured in Start, so a position set before Start uses the zero vector's y and z.
        /// </summary>
        Vector3 _initialPosition;

        const float _waterWaitBeforeTime = 1f;
        const float _waterWaitAfterTime = 3.5f;
        const float _waterFinishAnimWait = 2f;
        /// <summary>
        /// These WaitForSeconds objects are cached and reused on every run instead of being
        /// allocated each time.
        /// </summary>
        WaitForSeconds _waterAnimationBeforeWait = new WaitForSeconds(_waterWaitBeforeTime);
        WaitForSeconds _waterAnimationAfterWait = new WaitForSeconds(_waterWaitAfterTime);
        WaitForSeconds _waterAnimationFinishwait = new WaitForSeconds(_waterFinishAnimWait);

        Coroutine _waterAnimationCoroutine;

        public void WaterInPosition(float positionX, bool correct)
        {
            // Stopping and hiding first keeps an older coroutine from moving or hiding the can
            // partway through the new run.
            if (_waterAnimationCoroutine != null)
            {
                StopCoroutine(_waterAnimationCoroutine);
                _canAnimationObject.SetActive(false);
            }

            _correct = correct;

            SetPositionX(positionX);
            // Runs after SetPositionX so that the flip reads the new position; a can left of world
            // x = 0 is mirrored.
            SetLateralScale();
            _canAnimationObject.SetActive(true);
            StartAnimation();
        }

        public void SetLateralScale()
        {
            Vector3 tempScale = _transform.localScale;
            if (_transform.position.x < 0)
            {
                // The x scale is set to exactly -1 or 1, dropping any other magnitude.
                _transform.localScale = new Vector3(-1, tempScale.y, tempScale.z);
            }
            else
            {
                _transform.localScale = new Vector3(1, tempScale.y, tempScale.z);
            }
        }

        void SetPositionX(float positionX)
        {
            Vector3 tempPosition = _initialPosition;
            _transform.position = new Vector3(positionX, tempPosition.y, tempPosition.z);
        }

        void StartAnimation()
        {
            _waterAnimationCoroutine = StartCoroutine(WateringAnimation());
        }

        IEnumerator WateringAnimation()
        {
            yield return _waterAnimationBeforeWait;

            string animationSignal = _correct ? _CORRECT : _INCORRECT;
            _waterAnimation.SetTrigger(animationSignal);

            yield return _waterAnimationAfterWait;

            Disappear();
            yield return _waterAnimationFinishwait;
            _canAnimationObject.SetActive(false);
        }

        /// <summary>
        /// <para>
        /// Moves the can to a different position to 
        /// </para>
        /// <para>
        /// <b> make it disappear from the arc position </b>
        /// </para>
        /// </summary>
        void Disappear()
        {
            _transform.position = _disappearedPosition;
        }

        void Start()
        {
            _initialPosition = _transform.position;
        }
    }
}
