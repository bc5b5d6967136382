/*
 * State for an element playing its movement animation: entering it shows only the body and starts
 * the Move animator, and leaving it stops that animator.
 */
namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Simulates an state handler for an on going timer based animation.
    /// </summary>
    public class GridElementAnimationState : GridElementStateHandler
    {
        public GridElementAnimationState(DDGridElement gridElement) : base(gridElement) { }

        public override void OnEnter() {
            GridElement.IsGhostImageEnabled = false;
            GridElement.IsBodyImageEnabled = true;
            GridElement.IsMovementAnimatorEnabled = true;
            // Clearing selection drops the canvases back to LayerMinOrder, so the moving element
            // is not drawn highlighted.
            GridElement.IsElementSelected = false;
        }

        public override void OnExit() => GridElement.IsMovementAnimatorEnabled = false;

        public override void OnPointerEnter() { }

        public override void OnPointerUp()
        {
        }

        public override void OnPointerDown() { }
    }
}
