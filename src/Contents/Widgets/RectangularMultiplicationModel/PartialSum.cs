/*
 * Third step: Start creates the partial cells and disables the add button. Success moves to
 * FinalSum and switches off the partial cells' input colour status. Return, which any added
 * content also triggers, removes the partial cells, clears the visual partial sum, re-enables the
 * add button and goes back to InteriorMultiplication. Removing content rebuilds the state:
 * FinalSum when CheckOneRowOrColumn is true, otherwise a fresh PartialSum.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class PartialSum : State
    {
        #region PROPERTIES

        public override StateType Type => StateType.PARTIAL_SUM;

        #endregion PROPERTIES

        #region CONSTRUCTORS
        public PartialSum(RectangularMultiplicationModelScheme rectangularMultiplicationModel) : base(rectangularMultiplicationModel) 
        {
            _completeCellType = Cell.Type.PARTIAL;
        }
        #endregion CONSTRUCTORS
        #region PUBLIC METHODS

        #region INHERITED METHODS
        public override void Start()
        {
            _rectangularMultiplicationModel.CreatePartialCells();
            // The add button stays disabled for as long as partial sums are shown; Return
            // re-enables it.
            _rectangularMultiplicationModel.ChangeAddButtonStatus(false);
        }

        public override void Success()
        {
            _rectangularMultiplicationModel.SetState(new FinalSum(_rectangularMultiplicationModel));

            _rectangularMultiplicationModel.SetCellsInputFieldColorStatus(false, _completeCellType);
        }

        public override void Return()
        {
            _rectangularMultiplicationModel.RemovePartialCells();

            _rectangularMultiplicationModel.EmptyVisualMultiplicationPartialSum();

            _rectangularMultiplicationModel.ChangeAddButtonStatus(true);
            _rectangularMultiplicationModel.SetState(new InteriorMultiplication(_rectangularMultiplicationModel));
        }

        public override void OnAddingContent()
        {
            // Adding content invalidates the partial sums, so it runs the full Return path.
            Return();
        }

        public override void OnRemovingContent()
        {
            _rectangularMultiplicationModel.RemovePartialCells();
            _rectangularMultiplicationModel.EmptyVisualMultiplicationPartialSum();

            if (_rectangularMultiplicationModel.CheckOneRowOrColumn())
            {
                _rectangularMultiplicationModel.ChangeAddButtonStatus(false);
                _rectangularMultiplicationModel.SetState(new FinalSum(_rectangularMultiplicationModel));
                return;
            }

            // A fresh PartialSum replaces this one, so its Start can create partial cells that fit
            // the reduced grid.
            _rectangularMultiplicationModel.SetState(new PartialSum(_rectangularMultiplicationModel));
        }
        #endregion INHERITED METHODS

        #endregion PUBLIC METHODS
    }
}
