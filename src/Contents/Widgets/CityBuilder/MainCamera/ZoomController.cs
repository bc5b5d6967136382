/*
 * Moves a camera's orthographic size by 0.09 per step in the given direction, clamped to 3.5 to 7;
 * for example, 6.95 plus one step gives 7.
 */
using UnityEngine;

namespace Contents.Widgets.CityBuilder.MainCamera
{
    public class ZoomController : MonoBehaviour
    {

        private readonly Vector2 ZOOM_BOUNDS = new Vector2(3.5f, 7);
        private readonly float ZOOM_SPEED = 0.09f;

        public void SetZoom(Camera mainCamera, int zoomDirection)
        {
            mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize + (zoomDirection * ZOOM_SPEED), ZOOM_BOUNDS.x, ZOOM_BOUNDS.y);
        }
    }
}
