namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler where the element can be interacted by the user and not painted.
    /// </summary>
    public class GridElementSelectableState : GridElementStateHandler
    {
        public GridElementSelectableState(DDGridElement gridElement) : base(gridElement) { }

        /// <summary>
        /// Pointer events here are forwarded to the grid controller with this element's Id.
        /// </summary>
        public override void OnEnter() {
            GridElement.IsBodyImageEnabled = true;
            GridElement.IsElementSelected = false;
        }

        public override void OnExit()
        {
        }

        /// <summary>
        /// Enter, up and down are forwarded, so dragging across elements can extend a selection.
        /// </summary>
        public override void OnPointerEnter() => GridElement.GridController.OnElementPointerEnter(GridElement.Id);

        public override void OnPointerUp() => GridElement.GridController.OnElementPointerUp();

        public override void OnPointerDown() => GridElement.GridController.OnElementPointerDown(GridElement.Id);
    }
}
