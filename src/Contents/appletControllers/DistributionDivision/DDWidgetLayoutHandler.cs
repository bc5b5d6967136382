using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0618 

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// Sets the internal handling for the layout elements and working parameters within.
    /// </summary>
    public class DDWidgetLayoutHandler {
        /// <summary>
        /// Every field below is set in Initialize; the two input layouts stay null when decimals
        /// are off.
        /// </summary>
        private DDWidget _widgetController;
        private RectTransform _caret;
        private DDWidgetInputLayout _remaindersInputLayout;
        private DDWidgetInputLayout _coefficientsInputLayout;
        private Coroutine _updateLayoutAfterRebuildCoroutine;

        private bool _activeInputTextLayoutRebuild;
        private bool _isCaretAssigned;

        /// <summary>
        /// Checks the keyboard's active input field, so the caret is only reset for fields that
        /// belong to this widget.
        /// </summary>
        private bool IsActiveInputFieldInWidget => _widgetController.OperationController.IsInputFieldContained(NumericKeyBoard.Instance.ActiveInputField);

        /// <summary>
        /// Initializes the widget with a layout element for each row (if floating point is activated)
        /// </summary>
        /// <param name="widgetController"></param>
        /// <param name="remaindersLayoutElement"></param>
        /// <param name="coefficientLayoutElement"></param>
        public void Initialize(DDWidget widgetController, LayoutElement remaindersLayoutElement, LayoutElement coefficientLayoutElement) {
            _widgetController = widgetController;
            // Subscribed whether or not decimals are on; Dispose always removes it.
            NumericKeyBoard.Instance.OnCaretRepositioned += OnActiveCaretRepositioned;
            _isCaretAssigned = false;
            _activeInputTextLayoutRebuild = _widgetController.OperationController.ActiveDecimals;

            // Without decimals, no input layouts or rebuild listeners are created, and Dispose
            // skips removing them for the same flag.
            if (!_activeInputTextLayoutRebuild) return;
            
            _remaindersInputLayout = new DDWidgetInputLayout(remaindersLayoutElement);
            _coefficientsInputLayout = new DDWidgetInputLayout(coefficientLayoutElement);

            HandleListenersForFloatingPoints();
        }
        
        /// <summary>
        /// Activates the respective event handlers including the first initialization of containers.
        /// Note that for the thousands numbers to function, the restitution of an input field can't be used due to the system not allowing for more than one event
        /// invocation.
        /// </summary>
        private void HandleListenersForFloatingPoints() {
            EventManager.AddListener<OnWidgetLayoutsRebuild>(FrameDelayedUpdateInputFieldTransforms);
            EventManager.AddListener<OnInputFieldSelected>(OnWidgetInputFieldSelected);
            NumericKeyBoard.Instance.OnNumberErased += OnInputFieldNumberCleared;
            UpdateCurrentContainers();
        }
        
        /// <summary>
        /// Updates the reference buffers of each DDOperand.
        /// </summary>
        private void UpdateCurrentContainers() {
            //Remainders-Dividend layout
            _remaindersInputLayout.UpdateContainers(new List<DDOperand>(_widgetController.OperationController.Remainders) { _widgetController.OperationController.Dividend });
            
            //Divisor-Quotient layout
            _coefficientsInputLayout.UpdateContainers(new List<DDOperand>(_widgetController.OperationController.Coefficients) { _widgetController.OperationController.Divisor });
        }
        
        /// <summary>
        /// Updates the largest integer values of all input fields of _widgetOperands.
        /// </summary>
        private void UpdateHighestIntAndFloatValues() {
            _coefficientsInputLayout.UpdateHighestIntAndFloatValues();
            _remaindersInputLayout.UpdateHighestIntAndFloatValues();
        }
        
        /// <summary>
        /// Updates the minimum widths of each layout element.
        /// </summary>
        private void UpdateLayoutElements() {
            _remaindersInputLayout.UpdateLayoutElement();
            _coefficientsInputLayout.UpdateLayoutElement();
        }
        
        private void OnInputFieldNumberCleared(TextMeshProUGUI input) {
            var isInputEmpty = string.IsNullOrEmpty(input.text);
            
            // Only a field that has just been emptied is re-centred.
            if (!isInputEmpty) return;
            
            HandleEmptyInputFieldFromTextMesh(input);
        }

        private void HandleEmptyInputFieldFromTextMesh(TextMeshProUGUI input) {
            _remaindersInputLayout.HandleEmptyInputFieldForCaret(input);
            _coefficientsInputLayout.HandleEmptyInputFieldForCaret(input);
        }
        
        /// <summary>
        /// Frame delays the rebuild and updates of layout elements and input field anchor transforms.
        /// </summary>
        /// <param name="eventData"> Returned OnWidgetLayoutsRebuild event args </param>
        private void FrameDelayedUpdateInputFieldTransforms(OnWidgetLayoutsRebuild eventData) {
            // Containers are rebuilt first, because the inputs list is a snapshot of the texts
            // taken when it is built.
            UpdateCurrentContainers();
            UpdateHighestIntAndFloatValues();
            UpdateLayoutElements();
            
            // Any pending update is restarted, so repeated rebuilds in one frame position the text
            // only once.
            if(_updateLayoutAfterRebuildCoroutine != null) _widgetController.StopCoroutine(_updateLayoutAfterRebuildCoroutine);
            
            _updateLayoutAfterRebuildCoroutine = _widgetController.StartCoroutine(UpdateInputFieldTransformsCoroutine());
        }
        
        /// <summary>
        /// Waits for a frame in order for the update to take place.
        /// </summary>
        /// <returns></returns>
        private IEnumerator UpdateInputFieldTransformsCoroutine() {
            // Waits one frame so the new minWidth has been applied by the layout before the text
            // is placed.
            yield return null;
            _remaindersInputLayout.UpdateInputFieldTransforms();
            _coefficientsInputLayout.UpdateInputFieldTransforms();
        }

        /// <summary>
        /// Handles the visual update of input for when an input field is selected and it's input is currently empty.
        /// </summary>
        /// <param name="eventData"> Returned OnInputFieldSelected event args </param>
        private void OnWidgetInputFieldSelected(OnInputFieldSelected eventData) {
            if (!eventData.Operand.InputField.IsNullOrEmpty) return;

            HandleEmptyInputFieldFromTextMesh(eventData.Operand.InputField.AttachedText);
        }

        /// <summary>
        /// After a frame, retrieves the reference to the active input field caret parent rect transform.
        /// </summary>
        private void OnActiveCaretRepositioned(Transform caret) {
            //retrieves the reference of this particular caret and reset its anchor position
            if (!_isCaretAssigned) {
                // Only the first caret seen is cached; later calls reuse it even if another caret
                // is passed in.
                _caret = caret.parent.GetComponent<RectTransform>();
                _isCaretAssigned = true;
            }
            
            if (!IsActiveInputFieldInWidget) return;
            
            _caret.anchoredPosition = Vector2.zero;
        }

        public void Dispose() {
            NumericKeyBoard.Instance.OnCaretRepositioned -= OnActiveCaretRepositioned;
            // Mirrors Initialize: the decimal-only listeners were never added when this flag is
            // false.
            if (!_activeInputTextLayoutRebuild) return;
            
            EventManager.RemoveListener<OnWidgetLayoutsRebuild>(FrameDelayedUpdateInputFieldTransforms);
            EventManager.RemoveListener<OnInputFieldSelected>(OnWidgetInputFieldSelected);
            NumericKeyBoard.Instance.OnNumberErased -= OnInputFieldNumberCleared;
        }
    }
}
