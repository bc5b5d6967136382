namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando todos los robots que han sido enviados a realizar una posición deseada, han llegado o intentado llegar.
    public class OnAllRobotsFinishedLerping : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Raised once per batch of robots, after each one has arrived or failed to arrive.
        /// </summary>
        public OnAllRobotsFinishedLerping() { }
    }
}
