namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler for an ongoing lerp.
    /// </summary>
    public class GridElementLerpState : GridElementStateHandler {
        /// <summary>
        /// All handlers are empty, so pointer input is ignored during a lerp and the visuals stay
        /// as they were.
        /// </summary>
        public GridElementLerpState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter() { }

        public override void OnExit() { }

        public override void OnPointerEnter() { }

        public override void OnPointerUp() { }

        public override void OnPointerDown() { }
    }
}
