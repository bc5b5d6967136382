/*
 * Places and toggles the four add and remove buttons for rows and columns of the table, and moves
 * the visual multiplication label relative to the table. SetUnitButtonSeparation must run before
 * any remove button is positioned, because every offset is a multiple of the per-cell step it
 * computes. When a cell is selected, the scheme calls ChangeRemoveButtonsPosition or its partial
 * variant. Both store the coordinate that the remove-button click handlers later pass back to the
 * scheme. The automatic-activation flag decides whether repositioning also shows or hides the
 * remove buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class ButtonsController : MonoBehaviour
    {
        /// <summary>
        /// Added to the layout spacing to give the per-cell step between columns (x) and between
        /// rows (y).
        /// </summary>
        private readonly Vector2 CELL_SIZE_DELTA = new Vector2(200, 75);
        /// <summary>
        /// Offset from the table's local position where the visual multiplication rests; the
        /// Vector2 converts with z set to 0.
        /// </summary>
        private readonly Vector3 INITIAL_VISUAL_MULTIPLICATION = new Vector2(235, 15);

        private const float REMOVE_ROW_X_SEPARATION = -40f;
        private const float REMOVE_COL_Y_SEPARATION = 40f;
        private const float VISUAL_MULTIPLICATION_Y = -60f;

        [SerializeField]
        private RectTransform _rectTransformTable;

        [SerializeField]
        private VisualMultiplication _visualMultiplication;

        [SerializeField]
        private HorizontalLayoutGroup _horizontalLayoutGroupTables;

        [Header("Buttons")]
        [SerializeField]
        private RectangularMultiplicationButton _addColumnButton;

        [SerializeField]
        private RectangularMultiplicationButton _removeColumnButton;

        [SerializeField]
        private RectangularMultiplicationButton _addRowButton;

        [SerializeField]
        private RectangularMultiplicationButton _removeRowButton;

        /// <summary>
        /// Per-cell step. It is zero until SetUnitButtonSeparation runs, and until then every
        /// remove button lands at only the fixed offsets from the table origin.
        /// </summary>
        private Vector2 _unitButtonSeparation;

        /// <summary>
        /// When false, repositioning still stores the coordinate and moves buttons, but leaves
        /// their visibility and the visual multiplication untouched.
        /// </summary>
        private bool _automaticButtonActivation = true;

        private Vector2Int _selectedCellCoordinate;
        public bool AutomaticButtonActivationStatus { set => _automaticButtonActivation = value; }
        public Vector2Int SelectedCellCoordinate { get => _selectedCellCoordinate; set => _selectedCellCoordinate = value; }

        public void SetUnitButtonSeparation()
        {
            // The same spacing is used on both axes. For example, a spacing of 10 gives a step of
            // (210, 85).
            _unitButtonSeparation = new Vector2(_horizontalLayoutGroupTables.spacing, _horizontalLayoutGroupTables.spacing) + CELL_SIZE_DELTA;
        }

        public void SetButtonListeners(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            _addColumnButton.UIButton.onClick.AddListener(rectangularMultiplicationModel.OnAddColumnButtonClick);
            // The lambda reads _selectedCellCoordinate at click time, so a removal targets the
            // most recently selected cell. Each call to this method adds another set of listeners.
            _removeColumnButton.UIButton.onClick.AddListener(() => { rectangularMultiplicationModel.OnRemoveColumnButtonClick(_selectedCellCoordinate); });
            _addRowButton.UIButton.onClick.AddListener(rectangularMultiplicationModel.OnAddRowButtonClick);
            _removeRowButton.UIButton.onClick.AddListener(() => { rectangularMultiplicationModel.OnRemoveRowButtonClick(_selectedCellCoordinate); });
        }

        #region Set Button Status
        public void SetAddButtonsStatus(bool status)
        {
            _addColumnButton.SetStatus(status);
            _addRowButton.SetStatus(status);
        }

        public void SetAddButtonsInteractable(bool status)
        {
            SetAddColumnButtonInteractable(status);
            SetAddRowButtonInteractable(status);
        }

        public void SetAddColumnButtonInteractable(bool status)
        {
            _addColumnButton.SetInteractable(status);
        }

        public void SetAddRowButtonInteractable(bool status)
        {
            _addRowButton.SetInteractable(status);
        }

        public void SetRemoveButtonsStatus(bool status)
        {
            SetRemoveColumnButtonsStatus(status);
            SetRemoveRowButtonsStatus(status);
        }

        public void SetRemoveColumnButtonsStatus(bool status)
        {
            _removeColumnButton.SetStatus(status);

            // Hiding the column remove button also drops the visual multiplication back to rest;
            // showing it does not move the label.
            if (!status)
                MoveVisualMultiplication(status);
        }

        public void SetRemoveRowButtonsStatus(bool status)
        {
            _removeRowButton.SetStatus(status);
        }
        #endregion

        #region Remove Button Position
        /// <summary>
        /// The column takes precedence. A coordinate with x &gt; 0 shows only the column button,
        /// and one with x == 0 and y &gt; 0 shows only the row button. At (0, 0) nothing is
        /// positioned, and with automatic activation both buttons are hidden.
        /// </summary>
        public void ChangeRemoveButtonsPosition(Vector2Int cellCoordinate)
        {
            _selectedCellCoordinate = cellCoordinate;

            bool rowStatus = false;
            bool colStatus = false;

            if (cellCoordinate.x > 0)
            {
                rowStatus = false;
                colStatus = true;
                // Centres the button over column x. With a step of 210 and x = 2, the offset is
                // 210 * 2 + 105 = 525, at a height of 40 above the table.
                _removeColumnButton.SetLocalPosition(_rectTransformTable.localPosition + new Vector3(_unitButtonSeparation.x * cellCoordinate.x + _unitButtonSeparation.x / 2, REMOVE_COL_Y_SEPARATION));
            }

            else if (cellCoordinate.y > 0)
            {
                rowStatus = true;
                colStatus = false;
                // Places the button 40 units left of the table, centred on row y. With a step of
                // 85 and y = 3, y is -255 - 42.5 = -297.5.
                _removeRowButton.SetLocalPosition(_rectTransformTable.localPosition + new Vector3(REMOVE_ROW_X_SEPARATION, -_unitButtonSeparation.y * cellCoordinate.y - _unitButtonSeparation.y / 2));
            }

            if (_automaticButtonActivation)
            {
                SetRemoveRowButtonsStatus(rowStatus);
                SetRemoveColumnButtonsStatus(colStatus);

                // Raises the visual multiplication by 60 units while the column remove button is
                // shown; otherwise it stays at rest.
                MoveVisualMultiplication(colStatus);
            }
        }

        /// <summary>
        /// Variant for partial cells. The column button sits one row step lower than in
        /// ChangeRemoveButtonsPosition, the row button one column step further right, and the
        /// visual multiplication always stays at rest.
        /// </summary>
        public void ChangeRemoveButtonsPartialPosition(Vector2Int cellCoordinate, bool partialColumn)
        {
            _selectedCellCoordinate = cellCoordinate;
            bool colStatus;
            bool rowStatus;

            if (partialColumn)
            {
                colStatus = true;
                rowStatus = false;
                _removeColumnButton.SetLocalPosition(_rectTransformTable.localPosition + new Vector3(_unitButtonSeparation.x * cellCoordinate.x + _unitButtonSeparation.x / 2, REMOVE_COL_Y_SEPARATION - _unitButtonSeparation.y));
            }
            else
            {
                colStatus = false;
                rowStatus = true;
                _removeRowButton.SetLocalPosition(_rectTransformTable.localPosition + new Vector3(REMOVE_ROW_X_SEPARATION + _unitButtonSeparation.x, -_unitButtonSeparation.y * cellCoordinate.y - _unitButtonSeparation.y / 2));
            }

            if (_automaticButtonActivation)
            {
                SetRemoveRowButtonsStatus(rowStatus);
                SetRemoveColumnButtonsStatus(colStatus);

                MoveVisualMultiplication(false);
            }
        }
        #endregion

        private void MoveVisualMultiplication(bool up)
        {
            // When up is true the y offset is -1 * -60 = +60; when false it is 0.
            _visualMultiplication.SetPosition(_rectTransformTable.localPosition + INITIAL_VISUAL_MULTIPLICATION + new Vector3(0, (up ? -1 : 0) * VISUAL_MULTIPLICATION_Y));
        }

        #region Button Selection Feedback
        public void SelectFeedbackRemoveRowButton(bool status)
        {
            _removeRowButton.SelectFeedback(status);
        }

        public void SelectFeedbackAddRowButton(bool status)
        {
            _addRowButton.SelectFeedback(status);
        }

        public void SelectFeedbackRemoveColumnButton(bool status)
        {
            // Shows the column remove button for either status, without moving the visual
            // multiplication.
            SetRemoveColumnButtonsStatus(true);
            _removeColumnButton.SelectFeedback(status);
        }

        public void SelectFeedbackAddColumnButton(bool status)
        {
            _addColumnButton.SelectFeedback(status);
        }
        #endregion
    }
}
