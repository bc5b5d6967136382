/*
 * Clears the correctness mark by making the square transparent and hiding it. The colour overload
 * does nothing.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class NoCorrectnessStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;
        public NoCorrectnessStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        public void Enter()
        {
            _cell._correctnessSquare.color = Color.clear;
            _cell._correctnessSquare.gameObject.SetActive(false);
        }

        public void Enter(Color color)
        {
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
