/*
 * First step of the rectangular multiplication scheme. Decomposition cells are made interactable
 * and interior cells are locked. On success the scheme moves to InteriorMultiplication, the
 * decomposition cells' input colour status is switched off, interior cells are unlocked, and
 * ManualSelectEmptyType is called for the interior type. Adding content re-locks interior cells,
 * and removing content defers to OnRemoveCellsDecomposition once the decomposition cells count as
 * filled.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class Decomposition : State
    {
        #region PROPERTIES

        public override StateType Type => StateType.DECOMPOSITION;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public Decomposition(RectangularMultiplicationModelScheme rectangularMultiplicationModel) : base(rectangularMultiplicationModel) 
        {
            _completeCellType = Cell.Type.DECOMPOSITION;
        }

        #endregion CONSTRUCTORS

        #region PUBLIC METHODS

        #region INHERITED METHODS

        public override void Start()
        {
            _rectangularMultiplicationModel.SetCellsInteractable(true, _completeCellType);

            _rectangularMultiplicationModel.SetCellsInteractable(false, Cell.Type.INTERIOR);

            // Selection happens only once the scheme reports IsInitialized, so a state started
            // during setup makes no selection.
            if (_rectangularMultiplicationModel.IsInitialized)
            {
                _rectangularMultiplicationModel.ManualSelectEmptyType(_completeCellType);
            }
        }

        public override void Return()
        {
        }

        public override void Success()
        {
            // The next state is set first, so the calls below run with InteriorMultiplication
            // already in place.
            _rectangularMultiplicationModel.SetState(new InteriorMultiplication(_rectangularMultiplicationModel));

            _rectangularMultiplicationModel.SetCellsInputFieldColorStatus(false, _completeCellType);

            _rectangularMultiplicationModel.SetCellsInteractable(true, Cell.Type.INTERIOR);

            _rectangularMultiplicationModel.ManualSelectEmptyType(Cell.Type.INTERIOR);
        }

        public override void OnAddingContent()
        {
            _rectangularMultiplicationModel.SetCellsInteractable(false, Cell.Type.INTERIOR);
        }

        public override void OnRemovingContent()
        {
            // Only when CheckFilledCellsOfType reports the decomposition cells filled does removal
            // go to OnRemoveCellsDecomposition.
            if(_rectangularMultiplicationModel.CheckFilledCellsOfType(CompleteCellType))
            {
                _rectangularMultiplicationModel.OnRemoveCellsDecomposition();
            }
        }

        #endregion INHERITED METHODS

        #endregion PUBLIC METHODS
    }
}
