namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando el pintor ha recibido los objetos para pintarlos. 
    public class PainterCycleCompleted : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data; it marks the hand-over of objects to the painter.
        /// </summary>
        public PainterCycleCompleted() { }
    }
}
