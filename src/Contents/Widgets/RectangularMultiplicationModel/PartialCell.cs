/*
 * Partial-product cell. Editing it empties the final cell, validates, and checks state; selecting
 * it places the remove buttons for it.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class PartialCell : Cell
    {
        public override void InitializeCell(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            base.InitializeCell(rectangularMultiplicationModel);
            // Adds a second select listener after the base handlers, which calls
            // RemoveOtherPartialCell with this cell's coordinate;
            // DeleteRemoveOtherPartialCellsListener detaches it.
            _inputField.OnSelectEvent.AddListener(RemoveOtherPartialCells);
        }

        public override void OnSelect(GameObject go)
        {
            base.OnSelect(go);
            _rectangularMultiplicationModel.ChangeRemoveButtonsPosition(this);
        }

        public override void OnDeSelect(GameObject go)
        {
            base.OnDeSelect(go);
            _rectangularMultiplicationModel.CorrectCellTextColor(this);
        }

        public override void OnModify(string name)
        {
            // The final cell is emptied first, so its old value does not remain after a partial
            // changes.
            _rectangularMultiplicationModel.EmptyFinalCell();
            _rectangularMultiplicationModel.ValidateCell(this);
            _rectangularMultiplicationModel.CheckState(this);

            base.OnModify(name);
        }

        private void RemoveOtherPartialCells(GameObject go)
        {
            _rectangularMultiplicationModel.RemoveOtherPartialCell(Coordinate);
        }

        public void DeleteRemoveOtherPartialCellsListener()
        {
            _inputField.OnSelectEvent.RemoveListener(RemoveOtherPartialCells);
        }
    }
}
