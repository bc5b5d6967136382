/*
 * Spins the object around z while it is enabled and can slow it down to a stop. WheelRotation adds
 * 1 to a frame counter at each end of frame and sets the angle to counter × rotation speed × speed
 * factor. WheelStop shrinks the factor by 0.1% per frame until it drops to 0.35, then stops both
 * coroutines and puts the factor back to 1. ForceStop ends every coroutine at once.
 */
using System.Collections;
using UnityEngine;

namespace Contents.Animations
{
    public class WheelDirector : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // CONSTANTES
        //----------------------------------------------------------------------------

        private const float WHEEL_DECAYING_FACTOR = 0.35f;
        /// <summary>
        /// Fraction of the current factor removed each frame, so the decay is geometric. Going from
        /// 1 to 0.35 takes about ln(0.35)/ln(0.999) ≈ 1049 frames, roughly 17.5 s at 60 fps.
        /// </summary>
        private const float WHEEL_DECAYING_SPEED = 0.001f;

        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------

        [SerializeField] private float _rotationSpeed = 5f;
        [SerializeField] private float _wheelSpeedFactor = 1f;
        private float _rotation = 0f;
        private IEnumerator _wheelsRotation;
        private IEnumerator _wheelsStop;

        //----------------------------------------------------------------------------
        // METODOS
        //----------------------------------------------------------------------------

        private void OnEnable() 
        {
            // Each enable starts a fresh rotation coroutine; the counter keeps its value across
            // disables.
            RotateWheel();
        }

        private void OnDisable() 
        {
            StopCoroutine(_wheelsRotation);
        }

        private IEnumerator WheelRotation() 
        {
            while (true)
            {
                // Counts frames, not seconds, so the spin rate depends on frame rate. At 60 fps
                // with speed 5 and factor 1, that is 300 degrees per second.
                _rotation++;
                transform.rotation = Quaternion.Euler(0, 0, -_rotation * _rotationSpeed * _wheelSpeedFactor);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator WheelStop() 
        {
            while (_wheelSpeedFactor > WHEEL_DECAYING_FACTOR)
            {
                _wheelSpeedFactor -= (_wheelSpeedFactor * WHEEL_DECAYING_SPEED);
                yield return new WaitForEndOfFrame();
            }
            StopCoroutine(_wheelsRotation);
            StopCoroutine(_wheelsStop);
            // Reset after stopping so that the next RotateWheel spins at full speed.
            _wheelSpeedFactor = 1f;
        }

        public void RotateWheel() 
        {
            _wheelsRotation = WheelRotation();
            StartCoroutine(_wheelsRotation);
        }

        public void Stop() 
        {
            _wheelsStop = WheelStop();
            StartCoroutine(_wheelsStop);
        }

        public void ForceStop()
        {
            // Also cancels a slowdown in progress, which leaves the factor at its partly decayed
            // value until WheelStop next completes.
            StopAllCoroutines();
        }
    }
}
