/*
 * Marks a cell's answer as correct on its correctness square and then tells the grid layout to
 * move on to its next check.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class CorrectCellStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;
        public CorrectCellStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        public void Enter()
        {
            // The colour is set, yet the square is hidden, so nothing shows until another state
            // turns it on.
            _cell._correctnessSquare.color = Color.green;
            _cell._correctnessSquare.gameObject.SetActive(false);
            // The check step is skipped when no layout controller exists yet.
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.IterateInterrogation();
            }

        }

        public void Enter(Color color)
        {
            _cell._correctnessSquare.color = color;
            _cell._correctnessSquare.gameObject.SetActive(true);
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.IterateInterrogation();
            }
        }

        public void Execute()
        {
        }

        public void Exit()
        {
        }
        #endregion
    }
}
