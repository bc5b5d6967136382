/*
 * Cell look that shows the rule square on its own. The plain Enter also greys it out, hides the
 * number and locks the input field, while the colour overload only recolours it.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public class MaskedStateHandler : ICellAestheticsStateHandler
    {
        NumericGridCell _cell;
        public MaskedStateHandler(NumericGridCell cell)
        {
            _cell = cell;
        }
        #region Interface Implementation

        public void Enter()
        {
            _cell._ruleSetSquare.enabled = true;
            _cell._paintedCircle.enabled = false;
            _cell._ruleSetSquare.color = Color.grey;
            // Only this overload hides the text and turns off input, so entering with a colour
            // leaves the cell editable.
            _cell.ChangeState(NumericGridCell.CellState.HideText);
            _cell.InputField.interactable = false;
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
