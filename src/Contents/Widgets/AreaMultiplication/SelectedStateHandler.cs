/*
 * Handles a cell inside the grid that is being dragged out. Releasing the drag first tells all
 * cells the drag finished, so Selectable ones return to Empty, and then asks the generator to
 * commit the grid. OnFullGridCreated turns covered cells Full, and OnFullGridFailed returns this
 * cell to Empty. While dragging, hovering moves the grid's end corner, and a cell the grid no
 * longer covers drops back to Selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.AreaMultiplication
{
    public class SelectedStateHandler : IStateHandler
    {
        public AMGridElement GridElement { get; }

        public SelectedStateHandler(AMGridElement gridElement)
        {
            GridElement = gridElement;
        }

        public void OnEnter()
        {
            GridElement.View.ShowSelectedImage();

            if (!GridElement.View.IsTiled)
            {
                GridElement.View.ShowShadowBorderImage();
            }

            GridElement.View.HideRake();
        }

        public void OnExit()
        {
            GridElement.View.HideSelectedImage();
            // A shadowed element keeps its border after leaving this state.
            if (!GridElement.IsShadowed)
            {
                GridElement.View.HideShadowBorderImage();
            }
        }

        public void OnBeginDrag()
        {
            return;
        }

        public void OnEndDrag()
        {
            GridElement.GridGenerator.TriggerEmptyElementDragFinishedEvent();
            GridElement.GridGenerator.CommitCurrentGridRequest();
        }

        public void OnFullGridCreated(AMFullGrid createdGrid)
        {
            // The grid must be in the generator's current list and must cover this cell.
            // SetFullGrid has to run before the switch because FullStateHandler.OnEnter reads
            // FullGrid.
            if (GridElement.GridGenerator.CurrentGridList.Contains(createdGrid) && createdGrid.GridDefinition.IsElementInBounds(new Vector2(GridElement.Column, GridElement.Row)))
            {
                GridElement.SetFullGrid(createdGrid);
                GridElement.ChangeState(AMGridElement.StateType.Full);
            }
        }

        public void OnFullGridFailed()
        {
            GridElement.ChangeState(AMGridElement.StateType.Empty);
        }

        public void OnPointerEnter()
        {
            Vector2 currentPosition = new Vector2(GridElement.Column, GridElement.Row);
            // Unlike SelectableStateHandler, this also tolerates a null GridInProgress.
            if (GridElement.GridGenerator.GridInProgress?.GridDefinition != null)
            {
                GridElement.GridGenerator.GridInProgress.GridDefinition.SetEndPosition(currentPosition);
            }
        }

        public void OnPointerExit()
        {
            if (!GridElement.IsDragCandidate())
            {
                GridElement.View.HideRake();
            }
        }

        public void OnEmptyElementDragStarted()
        {
            return;
        }

        public void OnEmptyElementDragFinished()
        {
            return;
        }

        public void OnGridInProgressUpdated()
        {
            Vector2 currentPosition = new Vector2(GridElement.Column, GridElement.Row);
            // Shrinking the grid away from this cell sends it back to Selectable.
            if (!GridElement.GridGenerator.GridInProgress.GridDefinition.IsElementInBounds(currentPosition))
            {
                GridElement.GridGenerator.GetElement(currentPosition).ChangeState(AMGridElement.StateType.Selectable);
            }
        }

        public void OnClick()
        {
            return;
        }
    }
}
