/*
 * View of the rake. It tints the rake image normal or greyed and shows or hides it through the
 * canvas group's alpha, so the object stays active. Hiding also moves it back to its local origin.
 * Drag input goes through an AMRakeViewDragListener to whatever receiver is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMRakeView : MonoBehaviour
    {
        public enum VisibilityType 
        { 
            Normal,
            Greyed
        }

        [SerializeField] private Transform _thisTransform;
        [SerializeField] private GameObject _thisGameObject;

        [SerializeField] private RectTransform _rakeAnchor;
        [SerializeField] private Image _rakeImage;
        [SerializeField, Range(0f, 1f)] private float _rakeImageGreyedAlpha;

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private AMRakeViewDragListener _rakeViewDragListener;

        private VisibilityType _currentVisibilityType;
        private IAMDragReceiver _dragReceiver;

        public RectTransform RakeAnchor { get { return _rakeAnchor; } }

        public void ChangeMode(VisibilityType visibilityType)
        {
            switch (visibilityType)
            {
                case VisibilityType.Normal:
                    _rakeImage.color = Color.white;
                    break;
                case VisibilityType.Greyed:
                    // Greyed means black at the configured alpha, which the Inspector limits to
                    // 0..1.
                    _rakeImage.color = new Color(Color.black.r, Color.black.g, Color.black.b, _rakeImageGreyedAlpha);
                    break;
                default:
                    break;
            }
        }

        public void Show()
        {
            SetGroupAlpha(1);
        }
        public void Hide()
        {
            // Resetting before hiding makes the next Show start at the origin.
            ResetPosition();

            SetGroupAlpha(0);
        }


        public void ResetPosition()
        {
            if (_thisTransform != null && _thisTransform.localPosition != Vector3.zero)
            {
                _thisTransform.localPosition = Vector3.zero;
            }
        }

        public void SetGroupAlpha(float alpha)
        {
            // Out-of-range values are clamped; for example, 1.4 becomes 1 and -0.2 becomes 0.
            alpha = Mathf.Clamp(alpha, 0f, 1f);

            _canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Unlike the enable and disable methods, this assumes the listener is assigned.
        /// </summary>
        public void SetDragReceiver(IAMDragReceiver dragReceiver)
        {
            _rakeViewDragListener.SetDragReceiver(dragReceiver);
        }

        /// <summary>
        /// The null check lets a rake without a listener ignore this call.
        /// </summary>
        public void EnableDraggableMode()
        {
            if (_rakeViewDragListener != null)
            {
                _rakeViewDragListener.EnableDraggableMode();
            }
        }

        public void DisableDraggableMode()
        {
            if (_rakeViewDragListener != null)
            {
                _rakeViewDragListener.DisableDraggableMode();
            }
        }
    }
}
