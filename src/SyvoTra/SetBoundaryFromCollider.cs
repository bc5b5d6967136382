using UnityEngine;

namespace SyvoTra
{
    // This class sets the boundaries of the camera from the assigned Box Collider so that they match it exactly.
    // This class is used together with the MobileTouchCamera.
    [RequireComponent(typeof(MobileTouchCamera))]
    public class SetBoundaryFromCollider : MonoBehaviour
    {
        [SerializeField] private BoxCollider boxCollider = default;
        
        public void Start()
        {
            if (boxCollider == null)
            {
                Debug.LogError("This script requires a box collider to be assigned.");
                return;
            }

            var cam = GetComponent<MobileTouchCamera>();
            // Collider bounds are the world-space axis-aligned box, so a rotated collider yields
            // its enclosing box.
            var topLeft = boxCollider.bounds.min;
            var bottomRight = boxCollider.bounds.max;

            // XYZ mode takes the limits from the box's x and y extents; every other mode takes
            // them from x and z.
            if (cam.CameraAxes == MobileTouchCamera.Axes3D.XYZ)
            {
                cam.BoundaryMin = new Vector2(topLeft.x, topLeft.y);
                cam.BoundaryMax = new Vector2(bottomRight.x, bottomRight.y);
            } 
            else
            {
                cam.BoundaryMin = new Vector2(topLeft.x, topLeft.z);
                cam.BoundaryMax = new Vector2(bottomRight.x, bottomRight.z);
            }

            cam.ResetCameraBoundaries();
        }
    }
}
