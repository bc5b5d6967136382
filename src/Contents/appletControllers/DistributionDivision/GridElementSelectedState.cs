namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler where the element is painted white and can be interacted with the user.
    /// </summary>
    public class GridElementSelectedState : GridElementStateHandler
    {
        public GridElementSelectedState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter() {
            GridElement.IsBodyImageEnabled = true;
            GridElement.IsElementSelected = true;
        }

        /// <summary>
        /// Leaving this state always clears the highlight, whatever the next state is.
        /// </summary>
        public override void OnExit() => GridElement.IsElementSelected = false;

        public override void OnPointerEnter() => GridElement.GridController.OnElementPointerEnter(GridElement.Id);

        public override void OnPointerUp() => GridElement.GridController.OnElementPointerUp();
        /// <summary>
        /// Behaves the same as the selectable state, so a selected element can still be dragged
        /// across.
        /// </summary>
        public override void OnPointerDown() => GridElement.GridController.OnElementPointerDown(GridElement.Id);
    }
}
