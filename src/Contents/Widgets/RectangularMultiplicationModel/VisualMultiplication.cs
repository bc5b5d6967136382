/*
 * Displays the multiplication as text: the decomposed row and column sums, a partial-sum line and
 * the result. RowNumber and ColumnNumber parse the displayed texts back into numbers, so those
 * texts are the source of the factors. Partial sums are built either down one column or across the
 * last row of a list of columns, joined with " + ". Clearing a line hides its objects and filling
 * it shows them again.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class VisualMultiplication : MonoBehaviour
    {
        #region CONSTANTS

        private const string PLUS_ICON = "+";
        private const string INTERROGATION_ICON = "?";

        #endregion CONSTANTS

        #region FIELDS

        [Header("Texts")]
        [SerializeField] private TextMeshProUGUI _textDecomposedRowSum;
        [SerializeField] private TextMeshProUGUI _textDecomposedColumnSum;
        [SerializeField] private TextMeshProUGUI _textPartialSum;
        [SerializeField] private TextMeshProUGUI _textResult;

        [Header("Objects")]
        [SerializeField] private GameObject _partialSumObject;
        [SerializeField] private GameObject _partialEqualIcon;
        [SerializeField] private GameObject _resultObject;
        [SerializeField] private GameObject _resultEqualObject;
        [SerializeField] private RectTransform _visualMultiplicationTransform;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Parsed from the text on every read, so they reflect whatever was last written by the
        /// setters.
        /// </summary>
        public float RowNumber => UtilFunctions.StringToFloat(_textDecomposedRowSum.text);
        public float ColumnNumber => UtilFunctions.StringToFloat(_textDecomposedColumnSum.text);
        public bool InversedFactors { get; set; }

        #endregion PROPERTIES

        #region PUBLIC METHODS

        public void SetDecomposedRowSumText(float decomposedRowSum)
        {
            _textDecomposedRowSum.text = UtilFunctions.NumberToString(decomposedRowSum);
        }

        public void SetDecomposedColumnSumText(float decomposedColumnSum)
        {
            _textDecomposedColumnSum.text = UtilFunctions.NumberToString(decomposedColumnSum);
        }

        public void SetResultText(float result)
        {
            _textResult.text = UtilFunctions.NumberToString(result);
        }

        public void SetResultTextEmpty()
        {
            // Shows "?" while no result is known.
            _textResult.text = INTERROGATION_ICON;
        }

        public void SetPartialSumText(Column column, int numberRows)
        {
            // The line is cleared and hidden, then shown again, so the text below is built from
            // empty.
            EmptyPartialSum();

            SetPartialObjectsStatus(true);

            // Rows 0 to numberRows-3 are checked, and each partial cell is added with " + ". Row
            // numberRows-2 is then always appended without a type check. For example, with
            // numberRows = 4, rows 0 and 1 are checked and row 2 ends the line, giving "a + b +
            // c".
            for (int i = 0; i < numberRows - 2; i++)
            {
                if(column.CheckCellType(i, Cell.Type.PARTIAL))
                    _textPartialSum.text += column.GetCellText(i) + " " + PLUS_ICON + " ";
            }

            _textPartialSum.text += column.GetCellText(numberRows - 2);
        }

        public void SetPartialSumText(List<Column> columns, int numberRows)
        {
            EmptyPartialSum();

            SetPartialObjectsStatus(true);

            // This equals columns.Count; the loop below skips column 0 and the last column.
            int columnsCountExceptOperationColumn = columns.Count;

            // All reads use the last row, numberRows-1. With 5 columns, columns 1 and 2 are
            // checked for partial cells, and column 3 is appended last without a plus.
            for (int i = 1; i < columnsCountExceptOperationColumn - 2; i++)
            {
                if (columns[i].CheckCellType(numberRows - 1, Cell.Type.PARTIAL))
                    _textPartialSum.text += columns[i].GetCellText(numberRows - 1) + " " + PLUS_ICON + " ";
            }

            _textPartialSum.text += columns[columnsCountExceptOperationColumn - 2].GetCellText(numberRows - 1);
        }

        public void EmptyPartialSum()
        {
            // The text is cleared before the objects are hidden, so a later show never displays
            // stale sums.
            _textPartialSum.text = string.Empty;

            SetPartialObjectsStatus(false);
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        private void SetPartialObjectsStatus(bool status)
        {
            _partialSumObject.SetActive(status);
            _partialEqualIcon.SetActive(status);
        }

        public void SetResultObjectsStatus(bool status)
        {
            _resultObject.SetActive(status);
            _resultEqualObject.SetActive(status);
        }

        public void SetPosition(Vector2 position)
        {
            // The position is local to the transform's parent.
            _visualMultiplicationTransform.localPosition = position;
        }

        #endregion PRIVATE METHODS
    }
}
