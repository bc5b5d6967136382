/*
 * Ties together one card's parts. Init builds the canvas, movement and color handlers from the
 * serialized references and hooks the draggable's pointer events to sorting-order changes.
 * Movement, Color and CanvasHandler stay null until Init runs, so Init must come before any use of
 * them or of Block. The remaining properties hold state that other code reads and writes.
 */
using static Definitions.General;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardController : MonoBehaviour
    {
        [SerializeField] private Transform _transform;

        [SerializeField] private CardContentHandler _cardContentHandler;
        [SerializeField] private Tools.ProDraggable _draggable;

        public Tools.ProDraggable Draggable => _draggable;

        public Vector3 CurrentPosition => _transform.localPosition;
        public Vector3 LastStablePosition { get; set; }

        public List<int> PossiblePositions { get; set; } = new List<int>();
        public Queue<CardController> SameCards { get; set; } = new Queue<CardController>();

        public CardMovementHandler Movement { get; private set; }
        public CardColorHandler Color { get; private set; }

        public float Weight { get; set; }
        public bool IsCorrect { get; set; }
        public bool IsBlocked { get; set; }

        public Transform Transform => _transform;

        public CardCanvasHandler CanvasHandler { get; private set; }
        public CardContentHandler CardContentHandler => _cardContentHandler;

        public void Init()
        {
            CanvasHandler = new CardCanvasHandler(_cardContentHandler.Canvas);
            Movement = new CardMovementHandler(_transform, this);
            Color = new CardColorHandler(_cardContentHandler.ColorFeedbackEffect);

            // Pointer down raises the card to GRABBED. Pointer up lowers it to
            // RETURNING_LAST_GRABBED, one level above cards that are merely RETURNING.
            _draggable.OnPointerDownEvent += CanvasHandler.SetGrabbingSortingOrderLayer;
            _draggable.OnPointerUpEvent += CanvasHandler.SetReturningSortingOrderLayer;
        }

        /// <summary>
        /// Calls Object.Destroy on the card's GameObject. Unity removes the object at the end of
        /// the frame, not immediately.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Dragging is turned off when block is true and back on when it is false. The sort order
        /// is set to BLOCKED for both values.
        /// </summary>
        public void Block(bool block)
        {
            DraggableStatus(!block);
            IsBlocked = block;
            CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.BLOCKED);
        }
                
        /// <summary>
        /// Enables or disables the ProDraggable component itself.
        /// </summary>
        public void DraggableStatus(bool status)
        {
            _draggable.enabled = status;
        }
    }
}
