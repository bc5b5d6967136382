/*
 * Animates a transform toward a target rotation in a coroutine. A new request cancels any
 * animation still running, so only the latest request moves the transform.
 */
using System.Collections;
using UnityEngine;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class LerpRotation : MonoBehaviour
    {
        [SerializeField] private Transform _target;

        [SerializeField] private float _animationDuration = 2f;

        private IEnumerator _rotationCoroutine;

        public float AnimationDuration
        {
            get => _animationDuration;
            set => _animationDuration = value;
        }

        public void StartRotattion(Quaternion targetRotation) 
        {
            if (_rotationCoroutine != null)
            {
                StopCoroutine(_rotationCoroutine);
                _rotationCoroutine = null;
            }
            
            _rotationCoroutine = RotationCoroutine(targetRotation);

            StartCoroutine(_rotationCoroutine);
        }

        private IEnumerator RotationCoroutine( Quaternion targetRotation )
        {
            float currentTime = 0;

            // The loop runs for a fifth of AnimationDuration. With 2 seconds it lasts 0.4 seconds,
            // and each frame blends from the current rotation by currentTime / 2, a fraction that
            // stays below 0.2. With a duration of zero or less the loop does not run.
            while (currentTime < AnimationDuration * 0.2f)
            {
                _target.rotation = Quaternion.Lerp( _target.rotation, targetRotation, currentTime / AnimationDuration );

                currentTime += Time.deltaTime;

                yield return null;
            }

            // The final assignment snaps to the exact target, whatever the loop reached.
            _target.rotation = targetRotation;

            print("minimap rotation ended");

            _rotationCoroutine = null;
        }
    }
}
