/*
 * Result cell of the table. Editing it validates the value, checks state and updates the visual
 * multiplication result before the base callback runs. Selecting it hides the remove buttons.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class FinalCell : Cell
    {
        private readonly Color FINAL_CORRECT_COLOR = Color.green;

        /// <summary>
        /// A correct result turns the background green; otherwise the box only runs its selection
        /// feedback with false.
        /// </summary>
        public void CorrectCellBackground()
        {
            if (Correct)
            {
                SetInputFieldColorStatus(false);
                SetBackgroundColor(FINAL_CORRECT_COLOR);
            }
            else
            {
                _cellBox.SelectFeedback(false);
            }
        }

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
            // On a filled cell this redirects to the non-interactable colour.
            SetInputFieldColorStatus(true);
            _rectangularMultiplicationModel.ValidateCell(this);
            _rectangularMultiplicationModel.CheckState(this);

            _rectangularMultiplicationModel.SetVisualMultiplicationResult(this);

            base.OnModify(name);
        }
    }
}
