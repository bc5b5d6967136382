/*
 * Handles an empty cell while another cell's drag is in progress. Hovering it moves the
 * in-progress grid's end corner onto this cell. When the grid updates to cover the cell, the cell
 * takes the in-progress decoration and becomes Selected. When the drag finishes without it
 * joining, it returns to Empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.AreaMultiplication
{
    public class SelectableStateHandler : IStateHandler
    {
        public AMGridElement GridElement { get; }

        public SelectableStateHandler(AMGridElement gridElement)
        {
            GridElement = gridElement;
        }

        public void OnEnter()
        {
            GridElement.View.ShowEmptyImage();
            GridElement.View.HideRake();
        }

        public void OnExit()
        {
            return;
        }

        public void OnBeginDrag()
        {
            return;
        }

        public void OnEndDrag()
        {
            return;
        }

        public void OnPointerEnter()
        {
            Vector2 currentPosition = new Vector2(GridElement.Column, GridElement.Row);
            // The update is skipped when no definition exists yet. GridInProgress itself must not
            // be null, since it is dereferenced directly.
            if (GridElement.GridGenerator.GridInProgress.GridDefinition != null)
            {
                GridElement.GridGenerator.GridInProgress.GridDefinition?.SetEndPosition(currentPosition);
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
            GridElement.ChangeState(AMGridElement.StateType.Empty);
        }

        public void OnGridInProgressUpdated()
        {
            Vector2 currentPosition = new Vector2(GridElement.Column, GridElement.Row);
            if (GridElement.GridGenerator.GridInProgress.GridDefinition.IsElementInBounds(currentPosition))
            {
                GridElement.View.SetDecoration(GridElement.GridGenerator.GridInProgressDecoration);
                // The cell is looked up again by its coordinates, and that element is the one
                // switched.
                GridElement.GridGenerator.GetElement(currentPosition).ChangeState(AMGridElement.StateType.Selected);
            }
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
