/*
 * Second step: interior cells become interactable. On success the scheme skips to FinalSum, with
 * the add button disabled, when CheckOneRowOrColumn is true; otherwise it moves to PartialSum and
 * switches off the interior cells' input colour status. Adding content returns to Decomposition
 * when the decomposition cells no longer count as filled. Removing content passes the result of
 * the interior correction check to StateTransition.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class InteriorMultiplication : State
    {
        #region PROPERTIES

        public override StateType Type => StateType.INTERIOR_MULTIPLICATION;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public InteriorMultiplication(RectangularMultiplicationModelScheme rectangularMultiplicationModel) : base(rectangularMultiplicationModel)
        {
            _completeCellType = Cell.Type.INTERIOR;
        }

        #endregion CONSTRUCTORS

        #region PUBLIC METHODS

        #region INHERITED METHODS

        public override void Start()
        {
            _rectangularMultiplicationModel.SetCellsInteractable(true, _completeCellType);
        }

        public override void Success()
        {
            // With a single row or column the partial-sum step is skipped and the add button is
            // disabled.
            if(_rectangularMultiplicationModel.CheckOneRowOrColumn())
            {
                _rectangularMultiplicationModel.ChangeAddButtonStatus(false);
                // The return keeps the PartialSum path below from running.
                _rectangularMultiplicationModel.SetState(new FinalSum(_rectangularMultiplicationModel));
                return;
            }
            
            _rectangularMultiplicationModel.SetState(new PartialSum(_rectangularMultiplicationModel));

            _rectangularMultiplicationModel.SetCellsInputFieldColorStatus(false, _completeCellType);
        }

        public override void Return()
        {
            _rectangularMultiplicationModel.SetState(new Decomposition(_rectangularMultiplicationModel));
        }

        public override void OnAddingContent()
        {
            // If an addition leaves the decomposition cells not filled, the scheme goes back to
            // Decomposition.
            if(!_rectangularMultiplicationModel.CheckFilledCellsOfType(Cell.Type.DECOMPOSITION))
            {
                Return();
            }
        }

        public override void OnRemovingContent()
        {
            if (_rectangularMultiplicationModel.CheckFilledCellsOfType(CompleteCellType))
            {
                // The transition is decided by the scheme from the correction check on interior
                // cells, and only when those cells are filled.
                _rectangularMultiplicationModel.StateTransition(_rectangularMultiplicationModel.CheckCorrectionCellsOfType(CompleteCellType));
            }
        }

        #endregion INHERITED METHODS

        #endregion PUBLIC METHODS
    }
}
