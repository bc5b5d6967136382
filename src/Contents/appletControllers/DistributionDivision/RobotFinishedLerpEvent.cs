namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un robot no puede llegar a una posición deseada
    public class RobotFinishedLerpEvent : Core.EventManager.GameEvent
    {
        /// <summary>
        /// The id tells listeners which robot stopped, whether or not it reached its target.
        /// </summary>
        public RobotFinishedLerpEvent(int robotId)
        {
            RobotId = robotId;
        }

        public int RobotId { get; }
    }
}
