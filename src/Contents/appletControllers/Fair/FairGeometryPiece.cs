/*
 * A piece for the grid puzzle, made of child parts that are coloured together and moved together
 * through _pieceTransform. Pointer events are passed on with the piece's id to the callbacks given
 * by SetCallback, but only while dragging is active. InitializePiece disables dragging for static
 * pieces, and ActiveDraggable ignores writes for them. InitializePiece also records the start
 * position that ReturnToOrigin restores.
 */
using Contents.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair
{
    [RequireComponent(typeof(ProDraggable))]
    public class FairGeometryPiece : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {

        public bool ActiveDraggable
        {
            get => _draggable.IsDraggable;
            set
            {
                if (!_staticPiece)
                {
                    _draggable.IsDraggable = value;
                }
            }
        }

        [SerializeField] private ProDraggable _draggable;
        [SerializeField] private Transform _pieceTransform;
        [SerializeField] private Transform[] _childPieces;
        [SerializeField] private Image[] _childPiecesImages;
        [SerializeField] private bool _staticPiece;

        public bool IsPieceAlreadyPositioned => _staticPiece;

        public Transform[] ChildPieces => _childPieces;

        private Vector3 _originPosition;
        private int _pieceId;
        private System.Action<int> _pointerUpCallback;
        private System.Action<int> _pointerDownCallback;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ METHOD IMPLEMENTATIONS
     //    └─────────────────────────────────────────────────────────────────┘

        public void OnPointerDown(PointerEventData eventData)
        {
            if (ActiveDraggable)
            {
                // The callbacks are invoked without a null check, so SetCallback must run for
                // every piece that can be dragged. Static pieces get no callbacks and, after
                // InitializePiece, never pass this check.
                _pointerDownCallback(_pieceId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (ActiveDraggable)
            {
                _pointerUpCallback(_pieceId);
            }
        }

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ OTHER METHODS
     //    └─────────────────────────────────────────────────────────────────┘

        public void InitializePiece(int pieceId, Color pieceColor)
        {
            // The origin is taken at initialisation, so ReturnToOrigin restores the position the
            // piece had when the pack was loaded.
            _originPosition = _pieceTransform.localPosition;
            _pieceId = pieceId;
            for (int i = 0; i < _childPiecesImages.Length; i++)
            {
                _childPiecesImages[i].color = pieceColor;
            }
            _draggable.IsDraggable = !_staticPiece;
        }

        public void SetCallback(System.Action<int> pointerUp, System.Action<int> pointerDown)
        {
            _pointerUpCallback = pointerUp;
            _pointerDownCallback = pointerDown;
        }

        /// <summary>
        /// Sets a local position, the same space as the grid cells' localPosition that the
        /// controller passes in.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            _pieceTransform.localPosition = position;
        }

        public void ReturnToOrigin()
        {
            _pieceTransform.localPosition = _originPosition;
        }
    }
}
