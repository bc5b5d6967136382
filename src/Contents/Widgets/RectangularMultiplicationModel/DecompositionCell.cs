/*
 * Header cell of the table that replaces the base selection and colouring behaviour instead of
 * extending it. Selecting it asks the scheme to move the remove buttons to its row or column.
 * Editing it empties the cells that depend on it and refreshes the decomposed multiplication for
 * its column. Filled cells get non-interactable colours and a tinted background, and empty ones
 * get the interactable colour.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class DecompositionCell : Cell
    {
        [SerializeField]
        private LinesControl _linesControl;

        [SerializeField]
        private Color _inputFieldColorSelected;

        [SerializeField]
        private Color _textColorNonInteractable;

        public override void InitializeCell(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            base.InitializeCell(rectangularMultiplicationModel);
            // Coordinate must already be set here, because it decides which separator lines show.
            _linesControl.SetLines(Coordinate);
        }

        /// <summary>
        /// Does not call the base handler, so no layout rebuild happens on select.
        /// </summary>
        public override void OnSelect(GameObject go)
        {
            _inputField.AttachedText.color = _normalNumberColor;

            _inputField.targetGraphic.color = _inputFieldColorSelected;

            _rectangularMultiplicationModel.ChangeRemoveButtonsPosition(this);

            _rectangularMultiplicationModel.CellSelectedCallback(Coordinate);

            WasModified = false;
        }

        public override void OnDeSelect(GameObject go)
        {
            // State is checked before the scheme is told about the deselection.
            _rectangularMultiplicationModel.CheckState(this);
            _rectangularMultiplicationModel.CellDeselectedCallback(this);

            if (IsFilled)
            {
                _inputField.targetGraphic.color = _inputFieldColorNonInteractable;
                _inputField.AttachedText.color = _textColorNonInteractable;
            }
            else
            {
                _inputField.targetGraphic.color = _inputFieldColorInteractable;
            }
        }

        public override void OnModify(string name)
        {
            _rectangularMultiplicationModel.EmptyCellsFrom(this);

            _rectangularMultiplicationModel.SetVisualDecomposedMultiplication(Coordinate.x);

            // Only an emptied decomposition cell triggers the check that includes partial cells.
            if (!IsFilled)
                _rectangularMultiplicationModel.CheckStateWithPartials();

            // Runs last, so the scheme's modification callback sees the dependent cells already
            // emptied.
            base.OnModify(name);
        }

        /// <summary>
        /// Unlike the base version, the false branch ignores interactability. Any empty cell gets
        /// the interactable colours, and a filled one also tints its background.
        /// </summary>
        public override void SetInputFieldColorStatus(bool status)
        {
            if (status)
            {
                if (IsFilled)
                {
                    SetInputFieldColorStatus(false);
                    return;
                }

                _inputField.targetGraphic.color = _inputFieldColorInteractable;
                _inputField.AttachedText.color = _normalNumberColor;
            }
            else
            {
                if (!IsFilled)
                {
                    SetInputFieldColorStatus(true);
                    return;
                }

                _inputField.targetGraphic.color = _inputFieldColorNonInteractable;
                _inputField.AttachedText.color = _textColorNonInteractable;
                _cellBox.SetBackgroundColor(_inputFieldColorNonInteractable);
            }
        }

        public override void ManualSelect()
        {
            base.ManualSelect();
            _rectangularMultiplicationModel.ChangeRemoveButtonsPosition(this);
        }

        public override void SelectFeedback(bool status)
        {
            // Makes the non-interactable colour the one the box returns to, so ending feedback on
            // a filled cell keeps its tint.
            if (!status && IsFilled)
                _cellBox.SetOriginalColors(_inputFieldColorNonInteractable);

            base.SelectFeedback(status);
        }
    }
}
