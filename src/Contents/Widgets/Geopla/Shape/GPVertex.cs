/*
 * Makes a shape corner draggable through a ProDraggable, adding one if the object has none, and
 * snaps it to a grid point from GPGridController.Instance when dropped. Drag start and end are
 * passed on both as events of this vertex and as static events for listeners that follow every
 * vertex. _lastValidPosition is set in Awake and again at each successful snap; a drop with no
 * grid point in reach moves the vertex back there.
 */
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Shape
{
    /// <summary>
    /// A corner of a shape: a draggable handle that attaches to the nearest free grid point when
    /// dropped. A drop with no grid point near leaves it at its last valid place and marks the
    /// position as invalid.
    /// </summary>
    public class GPVertex : MonoBehaviour
    {
        public delegate void GPVertexDelegate(GPVertex gpVertex);

        [SerializeField] private Image _attachedImage;
        [SerializeField] private ImageRotationCompensator _angleDrawer;
        [SerializeField] private Canvas _canvas;

        private ProDraggable _draggable;
        private Image _image;
        private bool _isLocked;
        private Color _attachedColor = Color.white;
        private Vector3 _lastValidPosition;

        /// <summary>
        /// Static events live apart from any instance, so handlers added here stay registered until
        /// they are removed.
        /// </summary>
        public static event GPVertexDelegate OnAnyGPVertexBeginDrag;
        public static event GPVertexDelegate OnAnyGPVertexEndDrag;
        public static event GPVertexDelegate OnAnyGPVertexDestroyed;

        public event GPVertexDelegate OnGPVertexBeginDrag;
        public event GPVertexDelegate OnGPVertexEndDrag;
        public event GPVertexDelegate OnGPVertexIsAttached;

        public ProDraggable Draggable => _draggable;
        public Image AttachedImage => _attachedImage;
        public ImageRotationCompensator AngleDrawer => _angleDrawer;
        public Canvas Canvas => _canvas;
        public GPShape ParentGPShape { get; set; }
        /// <summary>
        /// Starts true and is updated at every drop.
        /// </summary>
        public bool IsLastPositionValid { get; private set; } = true;

        /// <summary>
        /// A locked vertex cannot be dragged.
        /// </summary>
        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                // Before Awake there is no ProDraggable yet; Awake then applies the stored lock.
                if (_draggable != null) _draggable.IsDraggable = !value;
            }
        }

        public Color AttachedColor
        {
            get => _attachedColor;
            // Storing the colour does not change the image; SetAttachedColor applies it.
            set => _attachedColor = value;
        }

        public void SetAttachedColor()
        {
            if (_attachedImage != null) _attachedImage.color = _attachedColor;
        }

        public void DisableRaycastTarget() => SetRaycastTarget(false);

        public void EnableRaycastTarget() => SetRaycastTarget(true);

        private void SetRaycastTarget(bool value)
        {
            if (_image != null) _image.raycastTarget = value;
            if (_attachedImage != null) _attachedImage.raycastTarget = value;
        }

        private void Awake()
        {
            _image = GetComponent<Image>();
            _draggable = GetComponent<ProDraggable>();
            if (_draggable == null) _draggable = gameObject.AddComponent<ProDraggable>();
            _draggable.IsDraggable = !_isLocked;
            _draggable.OnDragStartEvent += OnBeginDrag;
            _draggable.OnDragEndEvent += OnEndDrag;
            // The start position counts as valid, so a first drop far from every grid point
            // returns the vertex here.
            _lastValidPosition = transform.position;
        }

        private void OnDestroy()
        {
            if (_draggable != null)
            {
                _draggable.OnDragStartEvent -= OnBeginDrag;
                _draggable.OnDragEndEvent -= OnEndDrag;
            }
            // Lets listeners drop references to this vertex as it is destroyed.
            OnAnyGPVertexDestroyed?.Invoke(this);
        }

        private void OnBeginDrag(GameObject draggedGameObject)
        {
            OnGPVertexBeginDrag?.Invoke(this);
            OnAnyGPVertexBeginDrag?.Invoke(this);
        }

        private void OnEndDrag(GameObject draggedGameObject)
        {
            // Snapping comes before the end events, so their listeners see the final position and
            // IsLastPositionValid.
            Attach();
            OnGPVertexEndDrag?.Invoke(this);
            OnAnyGPVertexEndDrag?.Invoke(this);
        }

        /// <summary>
        /// Snaps to the nearest unlocked grid point closer than the grid spacing.
        /// </summary>
        private void Attach()
        {
            GPGridController grid = GPGridController.Instance;
            GPPoint nearest = null;
            float nearestSqrDistance = float.MaxValue;
            if (grid != null && grid.GridGPPoints != null)
            {
                foreach (GPPoint point in grid.GridGPPoints)
                {
                    // Locked grid points are skipped. Whether a point already holds another vertex
                    // is not checked here.
                    if (point == null || point.IsLocked) continue;
                    // Only x and y count, and squared distances are compared, so no square root is
                    // needed.
                    float sqrDistance = ((Vector2)(point.transform.position - transform.position)).sqrMagnitude;
                    if (sqrDistance < nearestSqrDistance)
                    {
                        nearestSqrDistance = sqrDistance;
                        nearest = point;
                    }
                }
            }

            // Without a grid, nearest is null, so the drop is always invalid.
            float maxDistance = grid != null ? grid.MinGPVertexDistance : 0f;
            // With MinGPVertexDistance 50, a point 40 away gives 1600 ≤ 2500 and is valid, while
            // one 60 away gives 3600 > 2500 and is not.
            IsLastPositionValid = nearest != null && nearestSqrDistance <= maxDistance * maxDistance;
            if (!IsLastPositionValid)
            {
                // An invalid drop raises no attach event.
                transform.position = _lastValidPosition;
                return;
            }

            Vector3 position = nearest.transform.position;
            // The vertex keeps its own depth and takes only the point's x and y.
            position.z = transform.position.z;
            transform.position = _lastValidPosition = position;
            // Raised only on a successful snap, before the end-drag events.
            OnGPVertexIsAttached?.Invoke(this);
        }
    }
}
