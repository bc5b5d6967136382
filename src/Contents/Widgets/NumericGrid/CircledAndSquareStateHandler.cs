/*
 * Cell look that shows both the rule square and the painted circle. With no colour both are simply
 * switched on; with a colour they fill up one per call, square first.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class CircledAndSquareStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;

        public CircledAndSquareStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }

        #region Interface Implementation

        public void Enter()
        {
            _cell._ruleSetSquare.enabled = true;
            _cell._paintedCircle.enabled = true;
        }

        /// <summary>
        /// First call shows the square in that colour, second shows the circle in it, and any
        /// further call changes nothing. For example, red then blue gives a red square and a blue
        /// circle.
        /// </summary>
        public void Enter(Color color)
        {
            if (!_cell._ruleSetSquare.enabled)
            {
                _cell._ruleSetSquare.enabled = true;
                _cell._ruleSetSquare.color = color;
            }
            else
            {
                if (!_cell._paintedCircle.enabled)
                {
                    _cell._paintedCircle.enabled = true;
                    _cell._paintedCircle.color = color;
                }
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
