/*
 * Handles a cell whose grid has been solved: the solved image is shown while in this state and
 * hidden on leaving. Clicking can start an addition request, as in FullStateHandler, but without
 * the Abstract-model check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.AreaMultiplication
{
    public class SolvedStateHandler : IStateHandler
    {
        public AMGridElement GridElement { get; }

        public SolvedStateHandler(AMGridElement gridElement)
        {
            GridElement = gridElement;
        }

        public void OnEnter()
        {
            GridElement.View.ShowSolvedImage();
        }

        public void OnExit()
        {
            GridElement.View.HideSolvedImage();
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
            // As in every state, the rake is hidden on exit unless the cell is a drag candidate.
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
            // Ignored while an addition is already running or once the statement is solved.
            if (!GridElement.GridGenerator.AdditionController.IsAdditionOn && !GridElement.GridGenerator.IsStatementSolved)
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
