/*
 * Spins this object about its local z axis by a fixed step while enabled, with each zero-delay
 * Invoke scheduling the next and OnDisable cancelling them.
 */
using UnityEngine;

namespace Effects
{
    public class EndlessRotation : MonoBehaviour
    {
        [SerializeField, Header("Rotation speed. Negative values will inverse direction")]
        private float _stdSpeed = 0.05f;
        
        public float StdSpeed { get => _stdSpeed; set => _stdSpeed = value; }

        void OnEnable()
        {
            Invoke("Rotate",0f);
        }

        void Rotate()
        {
            // The step is in degrees per call and is not scaled by Time.deltaTime.
            transform.Rotate(Vector3.forward * StdSpeed);
            Invoke("Rotate",0f);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }
    }
}
