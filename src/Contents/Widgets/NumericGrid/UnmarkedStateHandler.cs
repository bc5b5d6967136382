/*
 * Cell look with neither the square nor the circle showing; it also makes the cell's number
 * visible again.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class UnmarkedStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;
        public UnmarkedStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        public void Enter()
        {
            _cell._ruleSetSquare.enabled = false;
            _cell._paintedCircle.enabled = false;
            _cell.ChangeState(NumericGridCell.CellState.ShowText);
        }

        public void Enter(Color color)
        {
            _cell._ruleSetSquare.enabled = false;
            _cell._paintedCircle.enabled = false;
            // The colour is stored on the hidden circle, so a later state that shows the circle
            // without setting a colour, such as CircledStateHandler.Enter(), appears in this
            // colour.
            _cell._paintedCircle.color = color;
            _cell.ChangeState(NumericGridCell.CellState.ShowText);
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
