/*
 * Lets the user resize a selector image by dragging. StartSelection turns on per-frame tracking in
 * Update, ManageInput turns mouse movement into a change of the image's sizeDelta, and
 * EndSelection snaps the result through ClampedResultantSize before raising OnSelectedEnd. The
 * largest size is the local-space distance between the min and max limit transforms, measured once
 * in Awake along with the nearest parent Canvas. MaxRows and MaxColumns, set from outside, fix the
 * grid step the final size snaps to, and the movement type confines resizing to one axis or lets
 * both change.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla
{
    public class GPSizeSelector : MonoBehaviour
    {
        public delegate void VoidDelegate();
        public event VoidDelegate OnIsSelecting;
        public event VoidDelegate OnSelectedEnd;

        public enum MovementType
        {
            horizontal, vertical, free
        }

        [SerializeField] private Image _selectorImage;

        [SerializeField] private Transform _minLimit;
        [SerializeField] private Transform _maxLimit;

        [SerializeField] private MovementType _movementType = MovementType.free;

        /// <summary>
        /// The snap step is half a column or row (minSize). The lower clamp bound evaluates as
        /// (bounds / count) * 2, which is two columns or rows. The upper bound is the full bounds,
        /// except on an axis the movement type doesn't drive, where the current size is kept as the
        /// upper limit. Example: bounds.x 600 and 6 columns give a step of ceil(600/12) = 50 and a
        /// lower bound of 200. A snapped width of 250 is 5 steps, an odd number, so it becomes 300,
        /// one whole column more.
        /// </summary>
        public Vector2 ClampedResultantSize
        {
            get
            {
                Vector2 sizeDelta = _selectorImage.rectTransform.sizeDelta;

                float minSizeWidth =
                Mathf.Round(Mathf.Ceil(_maxImageBounds.x / (this.MaxColumns * 2 ) ));
                float minSizeHeigth =
                Mathf.Round(Mathf.Ceil(_maxImageBounds.y / (this.MaxRows * 2)));
                Vector2 minSize = new Vector2(minSizeWidth, minSizeHeigth);

                float resultantSizeX = Mathf.Clamp(sizeDelta.x,
                _maxImageBounds.x / this.MaxColumns*2, _movementType == MovementType.vertical ? sizeDelta.x : _maxImageBounds.x);

                float resultantSizeY = Mathf.Clamp(sizeDelta.y,
                 _maxImageBounds.y /this.MaxRows*2,
                _movementType == MovementType.horizontal ? sizeDelta.y : _maxImageBounds.y);

                sizeDelta = new Vector2(resultantSizeX, resultantSizeY);

                // With zero rows this axis is not snapped and only the clamped value is kept.
                if (this.MaxRows != 0)
                {
                    float maxSize = Utils.UtilFunctions.SnapValue(sizeDelta.y, minSize.y);

                    // An odd count of half-steps means the size falls mid-cell, so one more
                    // half-step is added to land on a whole row.
                    if ((maxSize / minSize.y) % 2 != 0)
                    {
                        maxSize += minSize.y;
                    }

                    sizeDelta.y = maxSize;
                }

                if (this.MaxColumns != 0)
                {
                    float maxSizeWidth = Utils.UtilFunctions.SnapValue(sizeDelta.x, minSize.x);
                    if ((maxSizeWidth / minSize.x) % 2 != 0)
                    {
                        maxSizeWidth += minSize.x;
                    }
                    sizeDelta.x = maxSizeWidth;
                }

                return sizeDelta;
            }
        }

        private bool _isSelecting;
        /// <summary>
        /// Holds the previous raw screen mouse position, which is converted through the main camera
        /// again on each frame. Null means no sample has been taken yet, so the first frame of a
        /// drag only records the position.
        /// </summary>
        private Vector2? _lastMouseWorldPosition;

        private RectTransform _canvasRect;
        private Vector2 _maxImageBounds;
        protected int _maxRows;
        protected int _maxColumns;
        private float _multiplier;

        public float Multiplier { get => _multiplier; set => _multiplier = value; }
        public Image SelectorImage => _selectorImage;
        public Vector2 UnscaledSizeDelta =>
            _selectorImage.rectTransform.sizeDelta * _canvasRect.localScale;

        /// <summary>
        /// Fraction of the full bounds that the snapped size covers, per axis; for example, 300 of
        /// 600 gives 0.5.
        /// </summary>
        public Vector2 SelectedRatio => this.ClampedResultantSize / _maxImageBounds;

        public Transform MinLimit => _minLimit;
        public Transform MaxLimit => _maxLimit;

        public int MaxColumns { get => _maxColumns; set => _maxColumns = value; }
        public int MaxRows { get => _maxRows; set => _maxRows = value; }

        /// <summary>
        /// The axis the movement type doesn't drive keeps its raw size, even though
        /// ClampedResultantSize would still apply the lower clamp and the snapping to it.
        /// </summary>
        public void UpdateSize()
        {           
            Vector2 sizeClampedResult = this.ClampedResultantSize;
            float sizedX = _movementType == MovementType.vertical ?
            _selectorImage.rectTransform.sizeDelta.x : sizeClampedResult.x;
            float sizedY = _movementType == MovementType.horizontal ?
            _selectorImage.rectTransform.sizeDelta.y : sizeClampedResult.y;

            _selectorImage.rectTransform.sizeDelta = new Vector2(sizedX, sizedY);
        }

        private void Awake()
        {
            Transform parent = this.transform.parent;
            // Climbs the parents until one has a Canvas; if none does, _canvasRect stays null.
            while (_canvasRect == null && parent != null)
            {
                Canvas canvasParent = parent.GetComponent<Canvas>();
                if (canvasParent != null)
                    _canvasRect = canvasParent.GetComponent<RectTransform>();
                else
                {
                    parent = parent.parent;
                }
            }
            // The limits are measured in this transform's local space, the same frame ManageInput
            // uses for drag deltas, so the two can be compared.
            Vector2 maxLimitPos = (Vector2)this.transform.InverseTransformPoint(_maxLimit.position);
            Vector2 minLimitPos = (Vector2)this.transform.InverseTransformPoint(_minLimit.position);
            _maxImageBounds = maxLimitPos - minLimitPos;
        }

        private void Update()
        {
            if (_isSelecting)
            {
                ManageInput(Input.mousePosition);
            }
        }

        /// <summary>
        /// No position is recorded here; the first Update after this call takes the first sample.
        /// </summary>
        public void StartSelection()
        {
            if (_isSelecting)
                return;
            _isSelecting = true;
        }

        public void EndSelection()
        {
            if (!_isSelecting)
                return;
            // The size is snapped before the event, so OnSelectedEnd listeners read the final
            // size. Clearing the last position keeps the next drag from jumping by the gap between
            // the two drags.
            UpdateSize();
            _lastMouseWorldPosition = null;
            _isSelecting = false;
            OnSelectedEnd?.Invoke();
        }

        private void ManageInput(Vector2 input)
        {
            if (_lastMouseWorldPosition != null)
            {
                // Both screen points go through the main camera and into local space, so the delta
                // is in the same units as sizeDelta and the bounds.
                Vector2 screenPositionDelta = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(input)) -
                    transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(_lastMouseWorldPosition.Value));

                if (_movementType == MovementType.horizontal)
                {
                    screenPositionDelta.y = 0;
                }
                else if (_movementType == MovementType.vertical)
                {
                    screenPositionDelta.x = 0;
                }

                // The y delta is negated, so dragging down (negative local y) makes the image
                // taller, while dragging right makes it wider.
                Vector2 normalSizeDelta = _selectorImage.rectTransform.sizeDelta
                    + screenPositionDelta * new Vector2(1, -1);
                // During a drag the size is only clamped between 0 and the bounds, with no
                // snapping; an axis the movement type doesn't drive is only kept non-negative.
                Vector2 sizedDelta = new Vector2(Mathf.Clamp(normalSizeDelta.x, 0, _movementType == MovementType.vertical ? normalSizeDelta.x : _maxImageBounds.x),
                Mathf.Clamp(normalSizeDelta.y, 0, _movementType == MovementType.horizontal ?
                normalSizeDelta.y : _maxImageBounds.y));

                _selectorImage.rectTransform.sizeDelta = new Vector2(sizedDelta.x, sizedDelta.y);
                // OnIsSelecting fires only on frames where the mouse actually moved.
                if(_lastMouseWorldPosition != input)
                {
                    OnIsSelecting?.Invoke();
                }
            }
            _lastMouseWorldPosition = input;
        }
    }
}
