/*
 * Displays the current operation as TextMeshPro rich text, tinting one factor while an input field
 * for that side is focused. The constructor shows the panel and subscribes to global select,
 * deselect and statement-solved events; Dispose removes those subscriptions. ShowOperation stores
 * the operation that every later redraw reads. Once the statement is solved, the text gains the
 * product.
 */
using Core.EventManager;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMOperationDisplayController : IAMDisposable
    {
        private enum HighlightType
        {
            None,
            Column,
            Row
        }

        /// <summary>
        /// Colour tags are never closed; each following tag overrides the previous colour.
        /// </summary>
        private const string SELECTED_COLOR_TAG = "<color=#A4D5D9>";
        private const string NORMAL_COLOR_TAG = "<color=\"black\">";

        private AreaMultiplication_Applet.Operation _operation;
        private bool _isCurrentlySelected;

        private GameObject _operationPanel;
        private TextMeshProUGUI _operationText;

        public AMOperationDisplayController(GameObject operationPanel, TextMeshProUGUI operationText)
        {
            _operationPanel = operationPanel;
            _operationText = operationText;

            SetActiveMode(true);

            EventManager.AddListener<InputFieldSelectedEvent>(OnInputFieldSelected);
            EventManager.AddListener<InputFieldDeselectedEvent>(OnInputFieldDeselected);
            EventManager.AddListener<StatementSolvedEvent>(OnStatementSolved);
        }

        public void Dispose()
        {
            EventManager.RemoveListener<InputFieldSelectedEvent>(OnInputFieldSelected);
            EventManager.RemoveListener<InputFieldDeselectedEvent>(OnInputFieldDeselected);
            EventManager.RemoveListener<StatementSolvedEvent>(OnStatementSolved);
        }

        public void ShowOperation(AreaMultiplication_Applet.Operation operation)
        {
            // Must run before any event handler redraws, since they all read this stored
            // operation.
            _operation = operation;

            ShowOperation(HighlightType.None);
            _operationPanel.SetActive(true);
        }

        public void SetActiveMode(bool shouldEnable)
        {
            _operationPanel.SetActive(shouldEnable);
        }

        /// <summary>
        /// Column highlights the first factor and Row the second; the " x " separator is always
        /// black.
        /// </summary>
        private void ShowOperation(HighlightType highlightType)
        {
            switch (highlightType)
            {
                case HighlightType.None:
                    _operationText.text = NORMAL_COLOR_TAG +
                                          _operation.operator1.NumberToString() + " x " +
                                          _operation.operator2.NumberToString();
                    break;
                case HighlightType.Column:
                    _operationText.text = SELECTED_COLOR_TAG +
                                          _operation.operator1.NumberToString() +
                                          "<color=\"black\"> x " +
                                          _operation.operator2.NumberToString();
                    break;
                case HighlightType.Row:
                    _operationText.text = NORMAL_COLOR_TAG +
                                          _operation.operator1.NumberToString() + " x " +
                                          SELECTED_COLOR_TAG +
                                          _operation.operator2.NumberToString();
                    break;
                default:
                    Debug.LogError($"unknown highlight type: {highlightType.ToString()}");
                    break;
            }
        }

        private void OnInputFieldSelected(InputFieldSelectedEvent e)
        {
            // The flag is set for any position type, but only Column and Row change the text;
            // other types leave it as it is.
            _isCurrentlySelected = true;

            switch (e.PositionType)
            {
                case AMGridSign.PositionType.Column:
                    ShowOperation(HighlightType.Column);
                    break;
                case AMGridSign.PositionType.Row:
                    ShowOperation(HighlightType.Row);
                    break;
            }
        }

        /// <summary>
        /// Resets the highlight when the selected field loses focus; a following select tints the
        /// matching factor again.
        /// </summary>
        private void OnInputFieldDeselected(InputFieldDeselectedEvent e)
        {
            if (_isCurrentlySelected)
            {
                ShowOperation(HighlightType.None);
            }

            _isCurrentlySelected = false;
        }

        private void OnStatementSolved(StatementSolvedEvent e)
        {
            // Example: 12 and 15 show "12 x 15 = 180", with no highlight.
            _operationText.text = NORMAL_COLOR_TAG +
                                  _operation.operator1.NumberToString() + " x " +
                                  _operation.operator2.NumberToString() + " = " +
                                  (_operation.operator1 * _operation.operator2).NumberToString();
        }
    }
}
