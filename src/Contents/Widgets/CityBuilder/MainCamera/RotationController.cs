/*
 * Applies mouse-driven yaw and pitch to a transform, keeping pitch between 0 and 90 degrees and
 * roll at zero. After every manual or drag rotation it raises OnRotationUpdates with the resulting
 * Euler angles.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder.MainCamera
{
    public class RotationController
    {
        private readonly Vector2 AXIS_X_BOUNDS = new Vector2(0, 90);

        private const string MOUSE_X_AXIS = "Mouse X";
        private const string MOUSE_Y_AXIS = "Mouse Y";

        public event UnityAction<Vector3> OnRotationUpdates;

        /// <summary>
        /// Both speeds are replaced by the constructor arguments.
        /// </summary>
        private float _speedH = 2;
        private float _speedV = 2;

        public RotationController(float speedHorizontal, float speedVertical) 
        {
            _speedH = speedHorizontal;
            _speedV = speedVertical;
        }

        public void SetRotationManually(Vector3 rotation, Transform target)
        {
            // The rotation is applied as given, with no pitch clamp.
            target.rotation = Quaternion.Euler(rotation);
            OnRotationUpdates?.Invoke(target.eulerAngles);
        }

        public void SetRotation(Transform target)
        {
            // Reading back euler angles gives pitch within 0 to 360, so a slight upward tilt reads
            // near 360 and is shifted below zero before clamping.
            float yaw = target.eulerAngles.y;
            float pitch = target.eulerAngles.x;
            if (pitch > 180f) pitch -= 360f;

            yaw += _speedH * Input.GetAxis(MOUSE_X_AXIS);
            // Pitch moves opposite to the mouse Y axis: with speed 2 and an axis value of 1, pitch
            // drops by 2 degrees. A read of 350 becomes -10, and the clamp then lifts it to 0.
            pitch -= _speedV * Input.GetAxis(MOUSE_Y_AXIS);

            
            pitch = Mathf.Clamp(pitch, AXIS_X_BOUNDS.x, AXIS_X_BOUNDS.y);

            target.eulerAngles = new Vector3(pitch, yaw, 0f);

            OnRotationUpdates?.Invoke( target.eulerAngles );
        }
    }
}
