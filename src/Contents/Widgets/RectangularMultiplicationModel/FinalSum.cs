/*
 * Last step: Start creates the final cell and calls ManualSelectEmptyType for it, and Success does
 * nothing because no state follows. Return removes partial cells, clears the visual partial sum
 * and result, and goes back to PartialSum. Removing content clears the same items, then enters a
 * fresh FinalSum when CheckOneRowOrColumn is true, skipping partial sums as
 * InteriorMultiplication.Success does, and PartialSum otherwise.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class FinalSum : State
    {
        #region PROPERTIES

        public override StateType Type => StateType.FINAL_SUM;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public FinalSum(RectangularMultiplicationModelScheme rectangularMultiplicationModel) : base(rectangularMultiplicationModel) 
        {
            _completeCellType = Cell.Type.FINAL;
        }

        #endregion CONSTRUCTORS

        #region PUBLIC METHODS

        #region INHERITED METHODS

        public override void Start()
        {
            _rectangularMultiplicationModel.CreateFinalCell();

            _rectangularMultiplicationModel.ManualSelectEmptyType(_completeCellType);
        }

        public override void Success()
        {
        }

        public override void Return()
        {
            _rectangularMultiplicationModel.RemovePartialCells();

            _rectangularMultiplicationModel.SetState(new PartialSum(_rectangularMultiplicationModel));

            _rectangularMultiplicationModel.EmptyVisualMultiplicationPartialSum();
            _rectangularMultiplicationModel.EmptyVisualMultiplicationResult();
        }

        public override void OnRemovingContent()
        {
            _rectangularMultiplicationModel.RemovePartialCells();

            _rectangularMultiplicationModel.EmptyVisualMultiplicationPartialSum();
            _rectangularMultiplicationModel.EmptyVisualMultiplicationResult();

            if(_rectangularMultiplicationModel.CheckOneRowOrColumn())
            {
                // A new FinalSum instance replaces this one, so its Start logic can run again for
                // the changed grid.
                _rectangularMultiplicationModel.SetState(new FinalSum(_rectangularMultiplicationModel));
                return;
            }
            else
            {
                _rectangularMultiplicationModel.SetState(new PartialSum(_rectangularMultiplicationModel));
                return;
            }
        }

        /// <summary>
        /// Adding content has no effect in this state.
        /// </summary>
        public override void OnAddingContent()
        {
            
        }

        #endregion INHERITED METHODS

        #endregion PUBLIC METHODS
    }
}
