/*
 * Every frame after movement, turns this object to point at _zoomImage in the XY plane and
 * stretches _image toward it. The bar stops half a _lupaImage width short of the target, and a
 * further _image local x offset is subtracted.
 */
using UnityEngine;

namespace Contents.Widgets.LNBLocation.Controllers
{
    public class ZoomBarController : MonoBehaviour
    {
        [SerializeField] Transform _zoomImage;
        [SerializeField] Transform _endEffector;
        [SerializeField] RectTransform _image;
        [SerializeField] RectTransform _lupaImage;

        private void LateUpdate()
        {
            Vector3 direction = _zoomImage.transform.localPosition - transform.localPosition;
            // Only x and y are used, so any depth difference does not change the length or the
            // angle.
            float distance = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            
            _image.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Abs(distance) - (_lupaImage.rect.width / 2 + _image.transform.localPosition.x));

            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward).normalized;
        }
    }
}
