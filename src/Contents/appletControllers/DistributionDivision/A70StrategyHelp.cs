/*
 * Runs a scripted demonstration that walks the pupil through the division after a multiplication
 * or coefficient step fails. StrategyHelp resets the written operation and the grid, computes two
 * selection sizes from the target coefficient, locks the UI and keyboard, and shows a hint text
 * whose end starts the sequence. The steps are then chained through event-manager listeners and
 * coroutines: a forced selection and submit, a wait for painting, an automatic answer, a wait for
 * the robots, two more automatic answers, dismissal of the distribution panel, and a final forced
 * selection and submit. The last painting event unlocks everything.
 */
using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using UnityEngine;
using Utils;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70StrategyHelp
    {
        /// <summary>
        /// Values serve as keys into the text id table, which has no entry for None, so passing
        /// None throws there.
        /// </summary>
        public enum StrategyHelpType
        {
            None,
            ExceedsMultiplicationValues,
            ExceedsPartialCoefficients
        }
        
        /// <summary>
        /// The target coefficient is split into whole tens and the rest.
        /// </summary>
        private const int MAX_GROUP_SIZE = 10;

        /// <summary>
        /// Keys match the StrategyHelpType values 1 and 2.
        /// </summary>
        private readonly Dictionary<int, string> _strategyHelpTextIds = new Dictionary<int, string>()
        {
            {1, "S4845"},
            {2, "S4846"}
            // Add new texts at each index based on the StrategyHelpType!
        };

        private readonly WaitForSeconds _afterActionWaitTime = new WaitForSeconds(2f);
        private readonly WaitForSeconds _afterActionWaitTimeExtended = new WaitForSeconds(5f);
        
        private readonly A70Controller _activityController;
        private readonly A70HelpController _helpController;

        /// <summary>
        /// Set by CalculateSelectionGroups on each run and read later by the two forced selections.
        /// </summary>
        private int _firstGroupSize;
        private int _secondGroupSize;

        public A70StrategyHelp(A70Controller activityController, A70HelpController helpController)
        {
            _activityController = activityController;
            _helpController = helpController;
        }

        #region Desperate strategy help

        //Strategy help is for the special scenario in APP09.A70 where the interface forecloses if the kid can't solve the first operation
        //When such situation happens, go throughout the help funnel until final steps are triggered if necessary.
        
        private void StartStrategyHelp()
        {
            _activityController.LockUI();
            _activityController.Keyboard.Enabled = false;
        }

        private void FinishStrategyHelp() 
        {
            _activityController.UnLockUI();
            _activityController.Keyboard.Enabled = true;
            // Gives keyboard focus back to the current operand's input field.
            _activityController.Keyboard.ActiveQuavezoInputField(_activityController.Operation.LastInteractiveOperand.InputField);
        }

        public void StrategyHelp(StrategyHelpType helpType)
        { 
            //Resetting and health check.
            ResetOperation();
            // The grid is reset before the error feedback, so the shake acts on the reset
            // elements.
            _activityController.Grid.SetGridInitialState(true);
            TriggerErrorFeedback();
            
            //Calculate selection groups
            CalculateSelectionGroups();
            
            //Start help
            StartStrategyHelp();
            HandleMetricsNotification(helpType);
            TriggerHelpAndStart(helpType);
        }

        private void HandleMetricsNotification(StrategyHelpType helpType)
        {
            // Every type other than ExceedsMultiplicationValues, including None, is reported as
            // exceeded coefficients.
            _activityController.MetricsHandler.TriggerAction(helpType == StrategyHelpType.ExceedsMultiplicationValues
                ? A70Metric.MetricAction.StrategyHelpByError
                : A70Metric.MetricAction.StrategyHelpExceededCoefficients);
        }
        
        private void ResetOperation()
        {
            _activityController.Operation.ResetOperation(true);
            _activityController.Operation.Dividend.Text = _activityController.Division.Dividend.NumberToString();
            _activityController.Operation.Divisor.Text = _activityController.Division.Divisor.NumberToString();
        }

        private void CalculateSelectionGroups() {
            // Integer division drops the units: coefficient 14 gives groups of 10 and 4, and 7
            // gives 0 and 7.
            _firstGroupSize = (_activityController.Division.Coefficient / MAX_GROUP_SIZE) * MAX_GROUP_SIZE;
            _secondGroupSize = _activityController.Division.Coefficient - _firstGroupSize;
        }
        
        private void TriggerHelpAndStart(StrategyHelpType helpType) 
        {
            _activityController.ChangeOperationState(A70Controller.SolvingOperationStates.SelectingGrid);
            // The sequence continues only when this hint text ends.
            _activityController.TriggerHelpText(_strategyHelpTextIds[(int)helpType], onHelpEndCallback: ForceElementSelectionAndPaint);
        }

        private void TriggerErrorFeedback()
        {
            _activityController.Grid.ShakeAllActiveElements();
            _activityController.TriggerLightAnimation();
        }

        private void ForceElementSelectionAndPaint()
        {
            _activityController.Grid.ForceElementSelection(0, _firstGroupSize);
            // The listener is added before submitting, so the painting event from this submit is
            // caught.
            EventManager.AddListener<PainterCompletedAnimation>(OnPainterAnimationCompleted);
            _activityController.OnSubmitButtonClick();
        }
       
        
        #region Strategy Help: GED
        private void OnPainterAnimationCompleted(PainterCompletedAnimation eventData)
        {
            // Removed first so this handler runs once; the final painting event goes to a
            // different handler.
            EventManager.RemoveListener<PainterCompletedAnimation>(OnPainterAnimationCompleted);
            _activityController.StartCoroutine(RecollectPaintedElements());
        }

        private IEnumerator RecollectPaintedElements() 
        {
            yield return _afterActionWaitTime;
            // Passes the current state handler's submit as the callback, so the flow advances as
            // if the pupil had submitted the answer.
            _helpController.Solve(_activityController.CurrentStateHandler.OnSubmitButton);
            EventManager.AddListener<OnAllRobotsFinishedLerping>(OnAllRobotsFinishedLerping);
        }
        #endregion
        
        #region Strategy Help: Operations

        private void OnAllRobotsFinishedLerping(OnAllRobotsFinishedLerping eventData)
        {
            EventManager.RemoveListener<OnAllRobotsFinishedLerping>(OnAllRobotsFinishedLerping);
            _activityController.StartCoroutine(GhostElementsOpenDistributionPanel());
        }

        private IEnumerator GhostElementsOpenDistributionPanel()
        {
            _helpController.Solve(_activityController.CurrentStateHandler.OnSubmitButton);
            
            yield return _afterActionWaitTimeExtended;
            
            // A second answer and submit follow five seconds after the first.
            _helpController.Solve(_activityController.CurrentStateHandler.OnSubmitButton);

            yield return new WaitForSeconds(3f);
            
            // The panel is locked while its No button animation plays, then closed and unlocked.
            _activityController.DistributionFinishedPanel.Locked = true;
            _activityController.DistributionFinishedPanel.TriggerButtonAnimation(A70DistributionPanel.ButtonType.No);
            yield return _afterActionWaitTime;

            _activityController.DistributionFinishedPanel.Close();
            _activityController.DistributionFinishedPanel.Locked = false;
         
            yield return new WaitForSeconds(3f);
            FinalForceElementSelectionAndPaint();
        }
        
     
        
        private void FinalForceElementSelectionAndPaint()
        {
            // Returns to the operation step with grid selection before the final forced selection.
            _activityController.ChangeState(A70Controller.ActivityStates.SolvingOperation);
            _activityController.ChangeOperationState(A70Controller.SolvingOperationStates.SelectingGrid);
            // Example: coefficient 14 and divisor 3 give a first group of 10 and so 30, and the
            // selection runs from 30 to 34.
            var firstGroupQuantity = _firstGroupSize * _activityController.Division.Divisor;
            var secondGroupQuantity = firstGroupQuantity + _secondGroupSize;
            
            _activityController.Grid.ForceElementSelection(firstGroupQuantity, secondGroupQuantity);

            EventManager.AddListener<PainterCompletedAnimation>(OnPainterAnimationHasBeenCompleted);
            _activityController.OnSubmitButtonClick();
        }
        
        private void OnPainterAnimationHasBeenCompleted(PainterCompletedAnimation e)
        {
            // Restores the UI, the keyboard and the input focus, ending the demonstration.
            FinishStrategyHelp();
            EventManager.RemoveListener<PainterCompletedAnimation>(OnPainterAnimationHasBeenCompleted);
        }
        #endregion

        #endregion

    }
}
