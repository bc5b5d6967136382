/*
 * State that deselects the element and shows its ghost image in the ghost color.
 */
namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler for having played a ghost image.
    /// </summary>
    public class GridElementGhostState : GridElementStateHandler
    {
        public GridElementGhostState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter()
        {
            GridElement.IsElementSelected = false;
            GridElement.IsGhostImageEnabled = true;
        }

        /// <summary>
        /// Leaving reselects the element, but the ghost image stays enabled unless the next state's
        /// OnEnter turns it off.
        /// </summary>
        public override void OnExit() => GridElement.IsElementSelected = true;

        public override void OnPointerEnter() { }

        public override void OnPointerUp()
        {
        }

        public override void OnPointerDown() { }
    }
}
