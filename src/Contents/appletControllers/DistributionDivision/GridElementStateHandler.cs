namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Structure that aggregates the controls required for an element's pointer events.
    /// </summary>
    public abstract class GridElementStateHandler
    {
        /// <summary>
        /// Every handler is bound to one element for its whole lifetime.
        /// </summary>
        protected GridElementStateHandler(DDGridElement gridElement) => GridElement = gridElement;

        /// <summary>
        /// Pipeline that determines the startup actions that must take place when an element must start its on state.
        /// </summary>
        public abstract void OnEnter();

        /// <summary>
        /// Pipeline that determines the set of actions that must take place when an element must switch from its current state to another state.
        /// </summary>
        public abstract void OnExit();

        /// <summary>
        /// A pointer has entered the bounds of this element.
        /// </summary>
        public abstract void OnPointerEnter();

        /// <summary>
        /// A pointer event has finished.
        /// </summary>
        public abstract void OnPointerUp();

        /// <summary>
        /// A pointer event has initiated.
        /// </summary>
        public abstract void OnPointerDown();

        /// <summary>
        /// The grid element that is managed.
        /// </summary>
        protected DDGridElement GridElement { get; }
    }
}
