/*
 * Cell look that shows only the rule square and hides the painted circle. The colour overload also
 * recolours the square.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class SquareStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;

        public SquareStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }

        #region Interface Implementation

        public void Enter()
        {
            // Leaves the square with whatever colour it last had.
            _cell._ruleSetSquare.enabled = true;
            _cell._paintedCircle.enabled = false;
        }

        public void Enter(Color color)
        {
            _cell._ruleSetSquare.enabled = true;
            _cell._paintedCircle.enabled = false;
            _cell._ruleSetSquare.color = color;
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
