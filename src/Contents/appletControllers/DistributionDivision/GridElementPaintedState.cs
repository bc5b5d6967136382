namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler for the element maintaining the painted state skin.
    /// </summary>
    public class GridElementPaintedState : GridElementStateHandler
    {
        /// <summary>
        /// Leaves the painted colour untouched and ignores pointer input; Paint sets the colour
        /// elsewhere.
        /// </summary>
        public GridElementPaintedState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter() { }

        public override void OnExit() { }

        public override void OnPointerEnter() { }

        public override void OnPointerUp()
        {
        }

        public override void OnPointerDown() { }
    }
}
