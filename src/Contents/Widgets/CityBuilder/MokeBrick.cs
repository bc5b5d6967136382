/*
 * Shows a preview brick that follows the mouse while a builder acts. Show activates it, decides
 * from the build method whether its renderer is visible, and subscribes to the builder's matching
 * end event. It also starts a coroutine that keeps sending simulated pointer-enter events to
 * whatever is under the mouse. When the action ends, the preview stops and hides, and after a drag
 * it also simulates a click at the mouse position. Init must run before Show, since it creates the
 * click simulator.
 */
using System.Collections;
using UnityEngine;
using Contents.Widgets.CityBuilder.MainCamera;

namespace Contents.Widgets.CityBuilder
{
    public class MokeBrick : MonoBehaviour
    {
        [SerializeField] private Transform _mokeBrickCameraController = null;
        [SerializeField] private Renderer _renderer = null;
        private CityBuilderCamera _camera;
        private MouseActionSimulator _clickSimulator;
        public bool IsActive { get; set; }

        // Coroutine
        private IEnumerator _clickCoroutine;

        public void Init(CityBuilderCamera mainCamera)
        {
            _camera = mainCamera;
            _clickSimulator = new MouseActionSimulator(_camera.Camera);
            _camera.RotationController.OnRotationUpdates += UpdateMinimapCameraRotation;
        }

        public void Show(Builder builder, BuildMethods instantiationMethod)
        {
            IsActive = true;
            this.gameObject.SetActive(true);
            _renderer.material = builder.Solid;

            // In drag-and-drop the preview is visible and the drop ends with a click. In
            // tap-to-build it stays hidden and ends without one.
            if (instantiationMethod == BuildMethods.DraggAndDrop)
            {
                builder.OnEndDragEvent += Builder_OnEndDragAndDrop;
                _renderer.gameObject.SetActive(true);
            }
            else if (instantiationMethod == BuildMethods.TapToBuild)
            {
                builder.OnStopTapToBuild += Builder_OnEndTapToBuild;
                _renderer.gameObject.SetActive(false);
            }
            StartClickCoroutine();
        }

        private void LateUpdate()
        {
            if (IsActive)
            {
                transform.position = Input.mousePosition;
            }
        }

        private void Builder_OnEndDragAndDrop(Builder builder)
        {
            // The preview is stopped before the click is simulated, and the handler then
            // unsubscribes itself.
            StopBrickShadowCaller();
            _clickSimulator.SimulateClick();
            builder.OnEndDragEvent -= Builder_OnEndDragAndDrop;
        }

        private void Builder_OnEndTapToBuild(Builder builder)
        {
            builder.OnStopTapToBuild -= Builder_OnEndTapToBuild;
            StopBrickShadowCaller();
        }

        private void StopBrickShadowCaller()
        {
            StopClickCoroutine();
            IsActive = false;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called on each rotation update from the main camera's rotation controller, keeping the
        /// preview's camera controller at the same angles.
        /// </summary>
        public void UpdateMinimapCameraRotation(Vector3 newRotation)
        {
            _mokeBrickCameraController.eulerAngles = newRotation;
        }

        /// <summary>
        /// The null check keeps only one coroutine running. StopClickCoroutine clears the field so
        /// the next Show can start a new one.
        /// </summary>
        private void StartClickCoroutine()
        {
            if (_clickCoroutine == null)
            {
                _clickCoroutine = ClickRepeatedlyWhileDragging();
                StartCoroutine(_clickCoroutine);
            }
        }

        private IEnumerator ClickRepeatedlyWhileDragging()
        {
            while (true)
            {
                // Sends one pointer enter, then waits FrameUpdateRatio - 1 frames; with a ratio of
                // 3, an enter goes out every second frame. A ratio below 2 yields nothing, and the
                // loop never returns control.
                _clickSimulator.SimulatePointerEnter();

                // Wait without blocking
                for (int i = 0; i < W8Utils.FrameUpdateRatio - 1; i++)
                {
                    yield return null;
                }
            }
        }

        private void StopClickCoroutine()
        {
            if (_clickCoroutine != null)
            {
                StopCoroutine(_clickCoroutine);
                _clickCoroutine = null;
            }
        }
    }
}
