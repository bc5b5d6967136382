/*
 * Drives the main city-builder camera from player input. Each frame, Update turns mouse-wheel or
 * two-finger pinch input into orthographic zoom steps through ZoomController, while drags rotate
 * the camera transform through a RotationController built in Init. SetCameraRotation snaps to a
 * preset view and reports the new angles to RotationController listeners.
 * Minimap_OnMinimapCameraRotationUpdates instead animates toward a preset through LerpRotation and
 * raises no rotation event. Init must run before any rotation call, because RotationController is
 * null until then.
 */
using Contents.Widgets.CityBuilder.MiniMap;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder.MainCamera
{
    public class CityBuilderCamera : MonoBehaviour, IDragHandler
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private ZoomController _zoomController;
        [SerializeField] private LerpRotation _lerpRotator;

        private const string MOUSE_WHEEL_AXIS = "Mouse ScrollWheel";
        /// <summary>
        /// A negative direction shrinks orthographicSize, which brings the view closer: from 5, one
        /// zoom-in step gives 4.91.
        /// </summary>
        private const int ZOOM_IN_VALUE = -1;
        private const int ZOOM_OUT_VALUE = 1;

        public RotationController RotationController { get; set; }
        public Camera Camera => _mainCamera;

        internal void Init()
        {
            // Each call creates a fresh controller, so handlers added to an earlier instance's
            // OnRotationUpdates do not carry over.
            RotationController = new RotationController( 2, 2 );
        }

        private void Update()
        {
            bool zoomInInput = Input.GetAxis(MOUSE_WHEEL_AXIS) > 0;
            bool zoomOutInput = Input.GetAxis(MOUSE_WHEEL_AXIS) < 0;

            // A two-finger frame zooms only when the spacing changes; equal distances do not zoom.
            if ( Input.touchSupported && Input.touchCount == 2 )
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Fingers moving apart make prevMagnitude smaller than currentMagnitude and count
                // as zoom in; pinching together counts as zoom out.
                if (prevMagnitude - currentMagnitude > 0)
                {
                    zoomOutInput = true;
                }
                else if (prevMagnitude - currentMagnitude < 0)
                {
                    zoomInInput = true;
                }
            }

            // If the wheel and a pinch give opposite directions in one frame, both calls run, and
            // the steps cancel unless a bound clipped the first one.
            if (zoomInInput)
            {
                _zoomController.SetZoom(_mainCamera, ZOOM_IN_VALUE);
            }

            if (zoomOutInput)
            {
                _zoomController.SetZoom(_mainCamera, ZOOM_OUT_VALUE);
            }
        }

        public void SetCameraRotation(ModelViews initialRotation)
        {
            RotationController.SetRotationManually( W8Utils.CameraRotationByView[initialRotation], _transform );
        }

        public void OnDrag( PointerEventData eventData )
        {
            // eventData is unused; the controller reads the mouse axes itself.
            RotationController.SetRotation( _transform );
        }

        public void Minimap_OnMinimapCameraRotationUpdates(ModelViews view)
        {
            Quaternion targetRotation = Quaternion.Euler(W8Utils.CameraRotationByView[view]);

            _lerpRotator.StartRotattion( targetRotation );
        }
    }
}
