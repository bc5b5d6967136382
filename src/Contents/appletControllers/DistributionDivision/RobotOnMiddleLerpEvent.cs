using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un robot está realizando su camino a una posición deseada.
    public class RobotOnMiddleLerpEvent : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Raised partway through a robot's path, carrying the id and the position at that moment.
        /// </summary>
        public RobotOnMiddleLerpEvent(int robotId, Vector3 robotPosition)
        {
            RobotId = robotId;
            RobotPosition = robotPosition;
        }

        public int RobotId { get; }
        public Vector3 RobotPosition { get; }
    }
}
