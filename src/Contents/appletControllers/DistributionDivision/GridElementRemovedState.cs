namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler for having removed an element from the grid.
    /// </summary>
    public class GridElementRemovedState : GridElementStateHandler
    {
        public GridElementRemovedState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter()
        {
            GridElement.IsElementSelected = false;
            // Shows the ghost image in its clear colour; OnExit hides it again.
            GridElement.RemoveGhostImageAnimation();
        }

        public override void OnExit() => GridElement.IsGhostImageEnabled = false;

        public override void OnPointerEnter() { }

        public override void OnPointerUp()
        {
        }

        public override void OnPointerDown() { }
    }
}
