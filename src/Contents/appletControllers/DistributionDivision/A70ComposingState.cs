/*
 * Runs the opening animation of a division activity and hands control to the solving state when it
 * ends. OnEnter locks the UI, disables the grid and starts composing. The composed event swaps the
 * composition listeners for robot callbacks, and robots update the divisor display as they arrive.
 * Once all robots finish, a statement is shown, and its end unlocks the UI and changes state.
 * Meanwhile each shuttle cycle sets the dividend display to the grid's element count.
 */
using Core.EventManager;
using Utils;
using static Core.TranslationModule.Components.TextTranslator;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70ComposingState : A70StateHandler
    {
        public A70ComposingState(A70Controller controller) : base(controller) { }

       public override void OnEnter()
        {
            base.OnEnter();
            Controller.LockUI();
            Controller.SetOperationControllerValues();
            // Listeners are added before Compose runs, so the composed and shuttle events that
            // composition leads to reach this state.
            AddActivityCompositionListeners();
            Controller.Composer.Compose(Controller.Operation.Division);
            Controller.Grid.EnabledGrid = false;
        }

        public override void OnExit()
        {
            Controller.Grid.EnabledGrid = true;
        }

        public override void OnSubmitButton()
        { }
        
        public override bool IsSubmitButtonActive()
        {
            return false;
        }

        public override bool IsValidInput()
        {
            return false;
        }

        public override SubmitNextStateType SubmitNextState()
        {
            return SubmitNextStateType.Continue;
        }

        private void OnRobotOnMiddleLerpEvent(RobotOnMiddleLerpEvent eventData)
        {
            // Robot ids start at zero, so robot 0 shows 1 and robot 4 shows 5: the divisor display
            // counts robots as they arrive.
            Controller.Operation.Divisor.Text = (eventData.RobotId + 1).NumberToString();
            Controller.Operation.Divisor.TriggerFeedback();
        }

        private void OnAllRobotsFinished()
        {
            // Only the robot listener is removed here, because the composition listeners were
            // already removed in OnActivityComposedEvent.
            EventManager.RemoveListener<RobotOnMiddleLerpEvent>(OnRobotOnMiddleLerpEvent);
            
            Controller.Grid.SetGridInitialState(true);

            Controller.StatementTextWithCallback.SetStatementText(
                "C315",
                new[] { ValueToId(Controller.Division.Dividend), ValueToId(Controller.Division.Divisor) },
                OnStatementTextHasFinished);
        }

        private void OnStatementTextHasFinished()
        {
            Controller.SetStatementText(textId: "S4639");
            Controller.HandController.StartSelectionTutorial();
            Controller.UnLockUI();
            // UnLockUI runs just before the state change, so the UI stays locked through the whole
            // composition and statement sequence.
            Controller.ChangeState(A70Controller.ActivityStates.SolvingOperation);
        }
        
        private void OnShuttleCycleCompleted(ShuttleCycleCompletedEvent shuttleCycleCompletedEvent)
        {
            Controller.Operation.Dividend.Text = Controller.Grid.TotalElementsOnGrid.NumberToString();
            Controller.Operation.Dividend.TriggerFeedback();
        }
        
        private void AddActivityCompositionListeners()
        {
            EventManager.AddListener<OnActivityComposed>(OnActivityComposedEvent);
            EventManager.AddListener<ShuttleCycleCompletedEvent>(OnShuttleCycleCompleted);
        }
        
        private void RemoveActivityCompositionListeners()
        {
            EventManager.RemoveListener<OnActivityComposed>(OnActivityComposedEvent);
            EventManager.RemoveListener<ShuttleCycleCompletedEvent>(OnShuttleCycleCompleted);
        }

        private void OnActivityComposedEvent(OnActivityComposed eventData)
        {
            // Composition listeners are removed before the robots start, so later shuttle cycles
            // no longer rewrite the dividend.
            RemoveActivityCompositionListeners();
            Controller.InitializeRobots(OnRobotOnMiddleLerpEvent, OnAllRobotsFinished);
        }
    }
}
