/*
 * Renders the grid from a chosen view into a sidebar image using one shared camera, which it moves
 * to that view's location for each render. Init sets the orthographic size for the model type and
 * must run before RenderView.
 */
using UnityEngine;

using Grid = Contents.Widgets.CityBuilder.Grid;

namespace Contents.Widgets.CityBuilder.ViewSidebar
{
    public class ViewRenderer : MonoBehaviour
    {
        [SerializeField] private Camera _camera;

        public ModelType CurrentModel { get; set; }

        public void Init(ModelType currentModelType)
        {
            CurrentModel = currentModelType;
            // A model type missing from W8Utils.CAMERA_SIZES throws; T1x4 gets 2.25.
            _camera.orthographicSize = W8Utils.CAMERA_SIZES[currentModelType];
            _camera.transform.localPosition = Vector3.zero;
        }

        public void RenderView(ModelViewCameraSetup setup, ViewRender render, CameraViewsLocation cameraLocation)
        {
            Transform location = cameraLocation.CameraLocations[setup.View];

            // The cast throws if the image's texture is not a RenderTexture.
            _camera.targetTexture = (RenderTexture)render.Texture;
            _camera.transform.SetParent( location );

            // SetParent keeps the camera's world pose, so its local transform is reset afterward
            // to sit exactly at the view location.
            ResetCameraSetup();

            RenderTexture backup_active = RenderTexture.active;

            RenderTexture.active = _camera.targetTexture;

            _camera.Render();

            Texture2D image = new Texture2D( _camera.targetTexture.width, _camera.targetTexture.height );
            image.ReadPixels( new Rect( 0, 0, _camera.targetTexture.width, _camera.targetTexture.height ), 0, 0 );
            image.Apply();

            // Restoring the previously active render texture leaves later rendering and reads on
            // the target they had before.
            RenderTexture.active = backup_active;

            Destroy(image);
        }

        

        private void ResetCameraSetup()
        {
            _camera.transform.localPosition = Vector3.zero;
            _camera.transform.localRotation = Quaternion.identity;
            _camera.transform.localScale = Vector3.one;
        }
    }
}
