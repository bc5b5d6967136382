/*
 * Keeps the minimap cube camera in step with the main camera and lets the player pick a cube side
 * to jump to. When the main camera rotates freely, its angles are copied onto the minimap camera
 * controller and the arrows are hidden. Picking a side, by clicking the cube or an arrow, animates
 * toward that side. It also raises OnMinimapCameraRotationUpdates with the side's view and shows
 * the arrows to its neighbours.
 */
using Contents.Tools;
using Contents.Widgets.CityBuilder.MainCamera;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class Minimap : MonoBehaviour
    {
        [SerializeField] private float _animationSpeed = 3f;
        [SerializeField] private MinimapCube _minimap3dCube;
        [SerializeField] private MinimapItemClicker _clicker;
        [SerializeField] private ArrowsController _arrowManager;
        [SerializeField] private Transform _minimapCamController;
        [SerializeField] private LerpRotation _lerpRotator;

        public event UnityAction<ModelViews> OnMinimapCameraRotationUpdates;

        public void Init( CityBuilderCamera mainCamera, ModelViews initialView)
        {
            // mainCamera.Init must have run first, otherwise RotationController is null.
            mainCamera.RotationController.OnRotationUpdates += UpdateMinimapCameraRotation;

            _arrowManager.Init();

            _minimap3dCube.Init();

            // Arrow handlers are attached after _arrowManager.Init because Arrows is built there.
            foreach(var p in _arrowManager.Arrows)
            {
                p.Value.OnArrowClicked += ShowCubeSide;
            }

            // Applying the initial view also hides every arrow, so none shows until a side is
            // picked.
            UpdateMinimapCameraRotation(W8Utils.CameraRotationByView[initialView]);

            _clicker.OnObjectClicked += Clicker_OnObjectClicked;
        }

        private void UpdateMinimapCameraRotation( Vector3 newRotation )
        {
            _minimapCamController.eulerAngles = newRotation;

            _arrowManager.DisableArrows();
        }

        public void ShowCubeSide(MinimapCubeSide side)
        {
            if(side != null)
            {
                Quaternion targetRotation = Quaternion.Euler(W8Utils.CameraRotationByView[side.View]);

                _lerpRotator.StartRotattion( targetRotation );

                OnMinimapCameraRotationUpdates?.Invoke( side.View );

                _arrowManager.SetArrows( side );
            }
        }


        private void Clicker_OnObjectClicked(GameObject target)
        {
            // GetComponent returns null when the clicked object has no MinimapCubeSide, and
            // ShowCubeSide then does nothing.
            MinimapCubeSide side = target.GetComponent<MinimapCubeSide>();

            ShowCubeSide(side);
        }
    }
}
