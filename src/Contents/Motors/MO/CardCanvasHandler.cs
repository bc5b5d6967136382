/*
 * Maps a card's state to a Canvas sorting order, offset from the order the canvas had when the
 * handler was built. Grabbed cards draw above returning ones, returning ones above resting ones,
 * and blocked cards one below resting. The constructor reads the base order once and moves the
 * canvas to the "Activity" sorting layer.
 */
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardCanvasHandler
    {
        public enum SortType
        {
            BLOCKED = -1,
            RESTING,
            RETURNING,
            RETURNING_LAST_GRABBED,
            GRABBED
        }

        private Canvas _canvas;
        private int _layerSortingOrder;

        public CardCanvasHandler(Canvas canvas)
        {
            _canvas = canvas;
            // The base is the initial order plus one. An initial order of 0 gives base 1, so
            // BLOCKED maps to 0, RESTING to 1 and GRABBED to 4.
            _layerSortingOrder = _canvas.sortingOrder + 1;
            _canvas.sortingLayerName = "Activity";
        }

        public void SetSortingOrderBySortType(SortType type)
        {
            _canvas.sortingOrder = _layerSortingOrder + (int)type;
        }

        public void ResetSortingOrderLayer()
        {
            SetSortingOrderBySortType(SortType.RESTING);
        }

        /// <summary>
        /// CardController.Init subscribes this to the draggable's pointer-down event, which is why
        /// it takes a GameObject argument.
        /// </summary>
        public void SetGrabbingSortingOrderLayer(GameObject draggedObject = null)
        {
            SetSortingOrderBySortType(SortType.GRABBED);
        }

        public void SetReturningSortingOrderLayer(GameObject draggedObject = null)
        {
            SetSortingOrderBySortType(SortType.RETURNING_LAST_GRABBED);
        }

        /// <summary>
        /// orderNumber is an offset from the same base as the SortType values, so 0 matches RESTING
        /// and 3 matches GRABBED.
        /// </summary>
        public void SetSortingOrderInLayer(int orderNumber)
        {
            _canvas.sortingOrder = _layerSortingOrder + orderNumber;
        }
    }
}
