/*
 * Handles a grid element in the Empty state, where a new grid starts. Dragging from an empty cell
 * makes it the anchor of the grid in progress and announces that a drag began, which moves cells
 * to Selected or Selectable. Callbacks that mean nothing here return at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.AreaMultiplication
{
    public class EmptyStateHandler : IStateHandler
    {
        public AMGridElement GridElement { get; }

        public EmptyStateHandler(AMGridElement gridElement)
        {
            GridElement = gridElement;
        }

        public void OnEnter()
        {
            // Clears the anchor flag and every decoration, fence and rake before showing the plain
            // empty look.
            GridElement.IsAnchorTile = false;
            GridElement.View.HideAllDecoratorSprites();
            GridElement.View.HideAllFences();
            GridElement.View.ShowEmptyImage();
        }

        public void OnExit()
        {
            return;
        }

        public void OnBeginDrag()
        {
            GridElement.RegenerateDecoration();

            GridElement.GridGenerator.StartGridCreation(GridElement.Column, GridElement.Row, GridElement.Decoration);
            // IsAnchorTile is set before the drag-started event fires, so that
            // OnEmptyElementDragStarted sends this cell to Selected rather than Selectable.
            GridElement.IsAnchorTile = true;
            GridElement.View.SetDecoration(GridElement.GridGenerator.GridInProgressDecoration);
            GridElement.GridGenerator.TriggerEmptyElementDragStarted();
        }

        public void OnEndDrag()
        {
            return;
        }

        public void OnPointerEnter()
        {
            return;
        }

        public void OnPointerExit()
        {
            // The rake stays visible while the cell is a drag candidate.
            if (!GridElement.IsDragCandidate())
            {
                GridElement.View.HideRake();
            }
        }

        public void OnEmptyElementDragStarted()
        {
            GridElement.RefreshCandidateRake(true);

            if (GridElement.IsAnchorTile)
            {
                GridElement.ChangeState(AMGridElement.StateType.Selected);
            }
            else
            {
                GridElement.ChangeState(AMGridElement.StateType.Selectable);
            }
        }

        public void OnEmptyElementDragFinished()
        {
            return;
        }

        public void OnGridInProgressUpdated()
        {
            return;
        }

        public void OnClick()
        {
            return;
        }

        public void OnFullGridFailed()
        {
            return;
        }

        public void OnFullGridCreated(AMFullGrid grid)
        {
            return;
        }
    }
}
