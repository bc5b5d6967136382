/*
 * Inner product cell; selecting it hides the remove buttons, and deselecting it recolours its text
 * by correctness.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class InteriorCell : Cell
    {
        public override void OnSelect(GameObject go)
        {
            base.OnSelect(go);
            _rectangularMultiplicationModel.ChangeRemoveButtonStatus(false);
        }

        public override void OnDeSelect(GameObject go)
        {
            base.OnDeSelect(go);
            _rectangularMultiplicationModel.CorrectCellTextColor(this);
        }

        public override void OnModify(string name)
        {
            // Dependent cells are emptied before this value is validated and the state checked;
            // the base callback runs last.
            _rectangularMultiplicationModel.EmptyCellsFrom(this);
            _rectangularMultiplicationModel.ValidateCell(this);
            _rectangularMultiplicationModel.CheckState(this);

            base.OnModify(name);
        }
    }
}
