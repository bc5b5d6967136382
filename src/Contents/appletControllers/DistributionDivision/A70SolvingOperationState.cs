/*
 * Runs the four-step solving stage of a distribution division, with the current step kept in
 * Controller.OperationState: SelectingGrid, ResolvingCoefficient, MultiplyingCoefficient, then
 * ResolvingSubtraction. Each submit in SelectingGrid or ResolvingCoefficient locks the UI and
 * starts an animation (the painter or the robots). That animation's callback adds the next
 * operand, moves to the next step and unlocks the UI. The last two steps change operands directly,
 * and the final submit hands over to the IsDistributionFinished activity state.
 * IsSubmitButtonActive, IsValidInput and SubmitNextState all branch on the same step, and
 * ShouldHelpBeCalled compares the typed answer with counts taken from the grid and the division.
 */
using Contents.AppletControllers.DistributionDivision;
using Core.EventManager;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70SolvingOperationState : A70StateHandler
    {
        /// <summary>
        /// Added to a robot's world position when its grid group is lerped into it, so the group
        /// aims two units to the right of the point the robot reported.
        /// </summary>
        private readonly Vector3 _robotMiddlePositionOffset = new Vector3(2.0f, 0.0f, 0.0f);

        /// <summary>
        /// One event instance is reused for every trigger, since it carries no data set here.
        /// </summary>
        private OnOperationExceededPartialCoefficients _operationExceededPartialCoefficients = new();

        public A70SolvingOperationState(A70Controller controller) : base(controller)
        {
        }

        public override void OnEnter()
        {
            // The base call resets HelpCalls, so help escalation starts over each time this state
            // is entered.
            base.OnEnter();
            Controller.ChangeOperationState(A70Controller.SolvingOperationStates.SelectingGrid);
            Controller.Grid.EnabledGrid = true;
            // Marks every remaining selectable element as Selectable, then zeroes the selection
            // count, so the submit button stays inactive until a new drag is made.
            Controller.Grid.SetAvailableElementsToSelected();
            Controller.Grid.ClearSelectedElements();
        }

        public override void OnExit()
        {
        }

        public override void OnSubmitButton()
        {
            switch (Controller.OperationState)
            {
                case A70Controller.SolvingOperationStates.SelectingGrid:
                    // Once the operation holds the maximum number of partial coefficients, submit
                    // only raises the event and stays in SelectingGrid, without locking the UI.
                    if (Controller.Operation.Coefficients.Count >= A70Controller.MAX_PARTIAL_COEFFICIENTS_ON_OPERATION)
                    {
                        EventManager.TriggerEvent(_operationExceededPartialCoefficients);
                        return;
                    }

                    // The UI stays locked and the grid disabled until OnPainterCycleCompletedEvent
                    // unlocks them.
                    Controller.LockUI();
                    Controller.Grid.EnabledGrid = false;
                    Controller.Painter.MovePainterToGrid();
                    // This listener is added on every grid submit and removed again when the
                    // painter cycle completes.
                    EventManager.AddListener<PainterCycleCompleted>(OnPainterCycleCompletedEvent);
                    break;
                case A70Controller.SolvingOperationStates.ResolvingCoefficient:
                    Controller.Operation.LastInteractiveOperand.IsActiveInputField = false;
                    Controller.LockUI();
                    Controller.Keyboard.CloseAnimatedNumericKeyboard();
                    // The robots get both callbacks here, and OnAllRobotsFinished later removes
                    // OnRobotOnMiddleLerpEvent as a RobotOnMiddleLerpEvent listener. The group
                    // size stored next is the number of selected elements, so robot n takes the
                    // nth block of that many elements.
                    Controller.InitializeRobots(OnRobotOnMiddleLerpEvent, OnAllRobotsFinished);
                    Controller.Grid.StoreValuesForLerpingIntoRobots(Controller.Grid.SelectedElements);
                    break;
                case A70Controller.SolvingOperationStates.MultiplyingCoefficient:
                    // The product operand is turned into a subtraction operator, and a new
                    // Remainder operand is added as the field for the subtraction result.
                    Controller.Operation.LastInteractiveOperand.ChangeState(
                        DDInteractiveOperand.OperandStateType.Operator, false,
                        DDInteractiveOperand.OperatorType.Subtraction);
                    Controller.Operation.AddOperand(DDOperationController.OperandType.Remainder, true);
                    Controller.Operation.LastInteractiveOperand.ChangeState(
                        DDInteractiveOperand.OperandStateType.Result, true, DDInteractiveOperand.OperatorType.None);
                    Controller.ChangeOperationState(A70Controller.SolvingOperationStates.ResolvingSubtraction);
                    Controller.SetStatementText("S4642", null);
                    // The elements the robots collected (Ghost) become Removed, which is what
                    // RemovedElements counts for the subtraction check.
                    Controller.Grid.RemoveAllGhostedElements();
                    break;
                case A70Controller.SolvingOperationStates.ResolvingSubtraction:
                    Controller.Operation.LastInteractiveOperand.IsActiveInputField = false;
                    Controller.ChangeState(A70Controller.ActivityStates.IsDistributionFinished);
                    break;
            }
        }

        public override bool IsSubmitButtonActive()
        {
            switch (Controller.OperationState)
            {
                case A70Controller.SolvingOperationStates.SelectingGrid:
                    // Grid selection needs at least one element selected.
                    return Controller.Grid.SelectedElements > 0;
                case A70Controller.SolvingOperationStates.ResolvingCoefficient:
                case A70Controller.SolvingOperationStates.MultiplyingCoefficient:
                case A70Controller.SolvingOperationStates.ResolvingSubtraction:
                    return !Controller.Operation.LastInteractiveOperand.InputField.IsNullOrEmpty;
            }

            return false;
        }

        public override bool IsValidInput()
        {
            switch (Controller.OperationState)
            {
                case A70Controller.SolvingOperationStates.SelectingGrid:
                    return true;
                case A70Controller.SolvingOperationStates.ResolvingCoefficient:
                case A70Controller.SolvingOperationStates.ResolvingSubtraction:
                    return !string.IsNullOrEmpty(Controller.Operation.LastInteractiveOperand.InputField.Text);
                case A70Controller.SolvingOperationStates.MultiplyingCoefficient:
                    // Multiplying needs both the coefficient field and the product field to be
                    // filled.
                    if (string.IsNullOrEmpty(Controller.Operation.LastCoefficient.InputField.Text))
                    {
                        return false;
                    }

                    return !string.IsNullOrEmpty(Controller.Operation.LastInteractiveOperand.InputField.Text);
            }

            return false;
        }

        /// <summary>
        /// A correct answer always continues. A wrong grid selection always gets Help. For the
        /// other steps, the first wrong answer gets Help and later ones get Solve, as long as the
        /// caller reports help through OnHelpCalled, which raises HelpCalls.
        /// </summary>
        public override SubmitNextStateType SubmitNextState()
        {
            if (!ShouldHelpBeCalled)
            {
                return SubmitNextStateType.Continue;
            }

            if (Controller.OperationState == A70Controller.SolvingOperationStates.SelectingGrid)
            {
                return SubmitNextStateType.Help;
            }

            return HelpCalls == 0 ? SubmitNextStateType.Help : SubmitNextStateType.Solve;
        }

        private bool ShouldHelpBeCalled
        {
            get
            {
                switch (Controller.OperationState)
                {
                    case A70Controller.SolvingOperationStates.SelectingGrid:
                        // Example: divisor 4 with 3 selected gives 12. If only 10 elements are
                        // selectable, 12 > 10 and help is needed. Zero selected also needs help.
                        var assembledGrid = Controller.Division.Divisor * Controller.Grid.SelectedElements;
                        return assembledGrid > Controller.Grid.TotalSelectableElements || assembledGrid == 0;
                    case A70Controller.SolvingOperationStates.ResolvingCoefficient:
                        // The coefficient answer must equal the number of selected elements.
                        return int.Parse(Controller.Operation.LastInteractiveOperand.InputField.Text) !=
                               Controller.Grid.SelectedElements;
                    case A70Controller.SolvingOperationStates.MultiplyingCoefficient:
                        // The product must equal the coefficient times the divisor, e.g. a
                        // coefficient of 3 and a divisor of 4 expect 12.
                        return int.Parse(Controller.Operation.LastInteractiveOperand.InputField.Text) !=
                               int.Parse(Controller.Operation.LastCoefficient.InputField.Text) *
                               Controller.Division.Divisor;
                    case A70Controller.SolvingOperationStates.ResolvingSubtraction:
                        // The remainder must equal the dividend minus the elements already
                        // removed, e.g. dividend 14 with 12 removed expects 2.
                        return int.Parse(Controller.Operation.LastInteractiveOperand.InputField.Text) !=
                               Controller.Division.Dividend - Controller.Grid.RemovedElements;
                }

                return false;
            }
        }

        /// <summary>
        /// Unsubscribes first, so each grid submit handles exactly one painter cycle. It then
        /// paints Divisor × SelectedElements elements in blocks of SelectedElements, adds the
        /// coefficient answer field and returns the painter.
        /// </summary>
        private void OnPainterCycleCompletedEvent(PainterCycleCompleted eventData)
        {
            EventManager.RemoveListener<PainterCycleCompleted>(OnPainterCycleCompletedEvent);
            var assembledGrid = Controller.Division.Divisor * Controller.Grid.SelectedElements;
            Controller.Grid.PaintElements(Controller.Grid.SelectedElements, assembledGrid,
                Controller.RobotColors);
            Controller.Operation.AddOperand(DDOperationController.OperandType.Coefficient, true);
            Controller.Operation.LastInteractiveOperand.ChangeState(DDInteractiveOperand.OperandStateType.Result, true,
                DDInteractiveOperand.OperatorType.None);
            Controller.SetStatementText("S4645", null);
            Controller.ChangeOperationState(A70Controller.SolvingOperationStates.ResolvingCoefficient);
            Controller.Painter.PainterToOrigin();
            Controller.UnLockUI();
        }

        /// <summary>
        /// Each robot reaching the middle pulls its own group of grid elements into it, turning
        /// them into ghosts, and plays that robot's collect animation.
        /// </summary>
        private void OnRobotOnMiddleLerpEvent(RobotOnMiddleLerpEvent eventData)
        {
            Controller.Grid.LerpGroupIntoRobotActivateGhost(eventData.RobotId,
                eventData.RobotPosition + _robotMiddlePositionOffset,
                A70Controller.ROBOT_LERP_TIME_SECONDS);
            Controller.Robots.TriggerRecollectionAnimationOnRobot(eventData.RobotId);
        }

        /// <summary>
        /// Runs once every robot has finished. It closes the coefficient field and opens the
        /// product field for the MultiplyingCoefficient step.
        /// </summary>
        private void OnAllRobotsFinished()
        {
            EventManager.RemoveListener<RobotOnMiddleLerpEvent>(OnRobotOnMiddleLerpEvent);
            Controller.Operation.LastInteractiveOperand.IsActiveInputField = false;
            Controller.Operation.AddOperand(DDOperationController.OperandType.Remainder, true);
            Controller.Operation.LastInteractiveOperand.ChangeState(DDInteractiveOperand.OperandStateType.Result, true,
                DDInteractiveOperand.OperatorType.None);
            Controller.ChangeOperationState(A70Controller.SolvingOperationStates.MultiplyingCoefficient);
            Controller.SetStatementText("S4641", null);
            Controller.UnLockUI();
        }
    }
}
