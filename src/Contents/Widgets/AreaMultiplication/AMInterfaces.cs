/*
 * Contracts for the area multiplication widget: a state handler bound to a grid element that
 * reacts to pointer, drag, click and grid events, a receiver for Unity drag events, and a dispose
 * hook.
 */
namespace Contents.Widgets.AreaMultiplication
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public interface IStateHandler
    {
        AMGridElement GridElement { get; }

        void OnEnter();
        void OnExit();

        void OnPointerEnter();
        void OnPointerExit();

        void OnBeginDrag();
        void OnEndDrag();

        void OnEmptyElementDragStarted();
        void OnEmptyElementDragFinished();

        void OnGridInProgressUpdated();

        void OnClick();
        void OnFullGridFailed();

        /// <summary>
        /// This is the only IStateHandler callback that carries data, namely the completed full
        /// grid.
        /// </summary>
        void OnFullGridCreated(AMFullGrid grid);
    }

    public interface IAMDragReceiver
    {
        /// <summary>
        /// These take Unity's PointerEventData, unlike the parameterless drag callbacks of
        /// IStateHandler.
        /// </summary>
        void OnBeginDrag(PointerEventData eventData);
        void OnDrag(PointerEventData eventData);
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IAMDisposable
    {
        void Dispose();
    }
}
