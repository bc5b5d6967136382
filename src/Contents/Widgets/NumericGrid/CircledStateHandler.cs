/*
 * Cell look that shows only the painted circle and hides the rule square. The colour overload also
 * recolours the circle.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class CircledStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;

        public CircledStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        /// <summary>
        /// Leaves the circle with whatever colour it last had.
        /// </summary>
        public void Enter()
        {
            _cell._ruleSetSquare.enabled = false;
            _cell._paintedCircle.enabled = true;
        }

        public void Enter(Color color)
        {
            _cell._ruleSetSquare.enabled = false;
            _cell._paintedCircle.enabled = true;
            _cell._paintedCircle.color = color;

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
