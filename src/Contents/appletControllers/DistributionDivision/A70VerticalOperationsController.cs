/*
 * Opens the manipulative zone's vertical-operations widget and places a new addition or
 * subtraction in it. InstantiateVerticalOperation may clear earlier operations, clicks the widgets
 * button, fetches the widget's global controller and caches it on first use, then creates the
 * operation from the operands and type. The new operation is moved below a fixed anchor. Clearing
 * only acts once the controller has been cached, so the first call clears nothing.
 */
using Core.ManipulativeZone;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70VerticalOperationsController
    {
        /// <summary>
        /// Each operand moves the operation down by this many units.
        /// </summary>
        private const int OPERAND_SCENE_WIDTH_OFFSET = 25;
        private readonly Vector3 CENTER_SCENE_ANCHOR_OPERATION = new Vector3(0, -500, 0);

        private readonly Button _widgetsButton;
        private readonly ManipulativeZoneController _manipulativeZoneController;
        private OperacionsVerticals.OperacionsVeticalsGlobal_Controller _verticalOperationsGlobalController;

        public A70VerticalOperationsController(ManipulativeZoneController manipulativeZoneController, Button widgetsButton)
        {
            _widgetsButton = widgetsButton;
            _manipulativeZoneController = manipulativeZoneController;
        }

        public void InstantiateVerticalOperation(int[] operands, VerticalOpsManager.OperationType operationType, bool clearOperations = true)
        {
            if (clearOperations) {
                ClearVerticalOperations();
            }
            
            // Simulates a click on the widgets button before the controller is looked up.
            _widgetsButton.onClick.Invoke();
            HandleVerticalOperationReferences();
            

            var verticalOperation = _verticalOperationsGlobalController.NewOperation(_verticalOperationsGlobalController.transform, new VerticalOpsManager.InitializeParameters()
            {
                _operands = operands,
                _opType = operationType
            });
            // Example: two operands give a local position of (0, -550, 0), and three give (0,
            // -575, 0).
            verticalOperation.transform.localPosition = GetVerticalOperationsWidgetPosition(operands.Length);
        }
        
        private void ClearVerticalOperations()
        {
            // Does nothing until the controller has been cached.
            if (_verticalOperationsGlobalController != null)
                _verticalOperationsGlobalController.DeleteAllOperations();
        }
        
        private Vector3 GetVerticalOperationsWidgetPosition(int totalOperands) {
            return CENTER_SCENE_ANCHOR_OPERATION - new Vector3(0, (OPERAND_SCENE_WIDTH_OFFSET * totalOperands), 0);
        }
        
        private void HandleVerticalOperationReferences() 
        {
            // Cached after the first lookup; a null result is looked up again on the next call.
            if (_verticalOperationsGlobalController != null) return;

            _verticalOperationsGlobalController = _manipulativeZoneController.GetWidget<OperacionsVerticals.OperacionsVeticalsGlobal_Controller>(ManipulativeZoneController.WidgetTypes.VerticalOperations);
        }
    }
}
