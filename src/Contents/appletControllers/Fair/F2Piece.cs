/*
 * A draggable block in the escape puzzle, moved through a Rigidbody2D whose constraints keep it on
 * one axis. Pointer down makes the body non-kinematic and records where it started. Each drag
 * turns the pointer position, taken through the controller, into a physics move target. Pointer up
 * snaps the block to the grid, reports a move if the position changed and makes the body kinematic
 * again. Update resizes and rotates the block from its cell count and axis, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair
{
    /// <summary>
    /// Defines an interactable piece for the activity.
    /// Allows movement in the set direction
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(BoxCollider2D))]
    [ExecuteInEditMode]
    public class F2Piece : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
    {
        /// <summary>
        /// The axis the piece slides along. It decides both the frozen axis and the rotation.
        /// </summary>
        enum MovementType
        {
            Horizontal,
            Vertical
        }

        #region fields

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ CONFIGURABLE
     //    └─────────────────────────────────────────────────────────────────┘

        [SerializeField]
        [Range(2,3)]
        private int _cells;
        [SerializeField]
        private MovementType _movementType = MovementType.Horizontal;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ REFERENCES
     //    └─────────────────────────────────────────────────────────────────┘

        [SerializeField] private BoxCollider2D _boxCollider = default;
        [SerializeField] private Image _image = default;
        [SerializeField] private bool _isPlayerPiece = false;
        [SerializeField] private Rigidbody2D _rigidBody = default;
        [SerializeField] private RectTransform _rectTransform = default;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ FIELDS
     //    └─────────────────────────────────────────────────────────────────┘

        private Vector2 _previousPosition;
        /// <summary>
        /// Local position captured in Awake, before any drag. The controller's reset returns the
        /// piece here.
        /// </summary>
        private Vector3 _originPosition;
        private bool _blockedMovement;
        private F2Controller _controller = default;
        /// <summary>
        /// For pieces with an even cell count this is half a cell (50) along the movement axis;
        /// otherwise it is zero. It is added before snapping and removed after it.
        /// </summary>
        private Vector2 _centerPositionHolder = Vector3.zero;
        private Vector2 _mousePositionHolder = Vector2.zero;
        private Vector2 _temporalPosition = Vector2.zero;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ PROPERTIES
     //    └─────────────────────────────────────────────────────────────────┘

        public bool IsPlayerPiece => _isPlayerPiece;
        public int PieceCells => _cells;
        public bool IsMovementBlocked { get => _blockedMovement; set => _blockedMovement = value; }
        /// <summary>
        /// Write-only. It sets localPosition, not anchoredPosition, and is used by the controller's
        /// reset.
        /// </summary>
        public Vector2 Position { set => _rectTransform.localPosition = value; }
        public Vector3 OriginPosition => _originPosition;

        #endregion fields

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ INTERFACE IMPLEMENTATIONS
     //    └─────────────────────────────────────────────────────────────────┘

        public void OnPointerDown(PointerEventData pointerEventData)
        {
            // The body is dynamic only while the piece is held. The start position is kept so that
            // release can tell whether the piece moved.
            _rigidBody.isKinematic = false;
            _previousPosition = _rectTransform.anchoredPosition;
        }

        /// <summary>
        /// Example: with the pointer at viewport (0.75, 0.5), the centred value is (0.25, 0). That
        /// value is multiplied by CanvasDimensions, negated and divided by GridCellsize to give the
        /// MovePosition target. The frozen axis keeps only the component along the movement
        /// direction.
        /// </summary>
        public void OnDrag(PointerEventData pointerEventData)
        {
            if (IsMovementBlocked)
            {
                return;
            }

            _mousePositionHolder = _controller.MousePosition - Vector2.one * 0.5f;
            _temporalPosition = new Vector2(_mousePositionHolder.x * _controller.CanvasDimensions.x, _mousePositionHolder.y * _controller.CanvasDimensions.y);
            _rigidBody.MovePosition(-_temporalPosition / _controller.GridCellsize);
        }


        public void OnPointerUp(PointerEventData pointerEventData)
        {
            // When blocked, the piece only goes back to kinematic: there is no sound, no snap and
            // no counted move.
            if (IsMovementBlocked) { _rigidBody.isKinematic = true; return; }
            _controller.PlayDragSoundEffect();
            // Velocity is zeroed so the body does not keep moving once released.
            _rigidBody.velocity = Vector2.zero;
            CenterInCoordinates();
            // A move is counted only when snapping left the piece somewhere other than where the
            // drag began.
            if(_previousPosition != _rectTransform.anchoredPosition)
            {
                _controller.MovedPiece();
            }
            _rigidBody.isKinematic = true;
        }

        /// <summary>
        /// Only the player piece reacts, and only to a collider tagged FinishTag. It counts that
        /// final move and then ends the activity.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (IsPlayerPiece && collision.CompareTag(_controller.FinishTag))
            {
                _controller.MovedPiece();
                _controller.EnteredFinishLine();
            }
        }

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ OTHER METHODS
     //    └─────────────────────────────────────────────────────────────────┘

        public void InitalizePiece(F2Controller controller, Sprite sprite, string tag)
        {
            // Only the first controller passed in is kept.
            if (_controller == null) _controller = controller;
            _image.sprite = sprite;
            _previousPosition = transform.position;
            gameObject.tag = tag;
            HandleConstraints();
        }

        /// <summary>
        /// Rotation is always frozen, together with the axis across the movement direction. Nothing
        /// changes while the piece is blocked.
        /// </summary>
        private void HandleConstraints()
        {
            if(!IsMovementBlocked)
            {
                if (_movementType == MovementType.Horizontal)
                {
                    _rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
                }
                else if (_movementType == MovementType.Vertical)
                {
                    _rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
                }
            }
        }

        /// <summary>
        /// The player piece is forced to 2 cells. Vertical pieces are rotated 90 degrees, so their
        /// width runs along y. The size and the collider both become cells × 95 by 90; for example,
        /// 3 cells give 285 × 90.
        /// </summary>
        private void SetPiecePositions()
        {
            if (_isPlayerPiece)
            {
                _cells = 2;
            }
            _rectTransform.eulerAngles = _movementType == MovementType.Horizontal ? Vector3.zero : new Vector3(0, 0, 90);

            if (_movementType == MovementType.Vertical)
            {
                _centerPositionHolder = _cells % 2 == 0 ? new Vector2(0, 50) : Vector2.zero;
            }
            else
            {
                _centerPositionHolder = _cells % 2 == 0 ? new Vector2(50, 0) : Vector2.zero;
            }

            _rectTransform.sizeDelta = _boxCollider.size = new Vector2(_cells * 95, 90);
        }

        /// <summary>
        /// Example: an even piece at x = 100 shifts to 150, snaps to 150 and shifts back to 100, so
        /// even pieces land on multiples of 100. Odd pieces land on odd multiples of 50.
        /// </summary>
        private void CenterInCoordinates()
        {
            Vector2 validPosition = _rectTransform.anchoredPosition;
            validPosition.x = GetNearestFiftieth(validPosition.x + _centerPositionHolder.x) - _centerPositionHolder.x;
            validPosition.y = GetNearestFiftieth(validPosition.y + _centerPositionHolder.y) - _centerPositionHolder.y;
            _rectTransform.anchoredPosition = validPosition;
        }

        /// <summary>
        /// Maps a value to the centre of its 100-wide band. For example, 130 becomes 150 and −130
        /// becomes −150. Mathf.Sign returns 1 for 0, so 0 becomes 50.
        /// </summary>
        private float GetNearestFiftieth(float value)
        {
            return value - (value % 100) + (50 * Mathf.Sign(value));
        }

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ MONOBEHAVIOUR METHODS
     //    └─────────────────────────────────────────────────────────────────┘

        void Awake()
        {
            // Captured before LoadStatement reads OriginPosition.
            _originPosition = _rectTransform.localPosition;
        }

        private void Update()
        {
            // Reapplies size and rotation whenever transform.hasChanged is set.
            if (transform.hasChanged) SetPiecePositions();
        }
    }
}
