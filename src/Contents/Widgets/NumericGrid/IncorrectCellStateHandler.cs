/*
 * Marks a cell's answer as wrong by showing its correctness square, red by default or in the
 * colour given.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class IncorrectCellStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;
        public IncorrectCellStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        public void Enter()
        {
            _cell._correctnessSquare.color = Color.red;
            _cell._correctnessSquare.gameObject.SetActive(true);
        }

        public void Enter(Color color)
        {
            _cell._correctnessSquare.color = color;
            _cell._correctnessSquare.gameObject.SetActive(true);
            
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
