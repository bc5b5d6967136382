/*
 * Handles a cell that belongs to a committed AMFullGrid. Entering needs FullGrid to be set
 * already, because it clears that grid's IsMultiplicationCorrect flag; SelectedStateHandler sets
 * it just before switching here. Clicking a full cell can start an addition request.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.AreaMultiplication
{
    public class FullStateHandler : IStateHandler
    {
        public AMGridElement GridElement { get; }

        public FullStateHandler(AMGridElement gridElement)
        {
            GridElement = gridElement;
        }

        public void OnEnter()
        {
            GridElement.FullGrid.IsMultiplicationCorrect = false;
            GridElement.IsAnchorTile = false;

            GridElement.View.ShowSelectedImage();
            GridElement.View.ShowFullImage();
            GridElement.RefreshFences();
            GridElement.View.HideShadowImage();
            GridElement.View.HideShadowBorderImage();
        }

        public void OnExit()
        {
            // Only the Abstract model removes the full image on leaving. Other models leave it
            // shown.
            if (GridElement.GridGenerator.ModelType == AMController.ModelType.Abstract)
            {
                GridElement.View.HideFullImage();
            }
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
            return;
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
            return;
        }

        public void OnClick()
        {
            // Requests are refused in the Abstract model, while an addition is already running, or
            // after the statement is solved.
            if (GridElement.GridGenerator.ModelType != AMController.ModelType.Abstract && !GridElement.GridGenerator.AdditionController.IsAdditionOn && !GridElement.GridGenerator.IsStatementSolved)
            {
                GridElement.GridGenerator.AdditionController.NewRequestFromElement(GridElement, false);
            }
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
