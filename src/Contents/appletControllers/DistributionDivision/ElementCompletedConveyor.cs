/*
 * Event carrying a grid element's Id, raised by DDGridElement.OnConveyorBeltCompleted via
 * EventManager.
 */
using Core.EventManager;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class ElementCompletedConveyor : GameEvent
    {
        public int ElementId { get; }

        public ElementCompletedConveyor(int id) => ElementId = id;
    }
}
