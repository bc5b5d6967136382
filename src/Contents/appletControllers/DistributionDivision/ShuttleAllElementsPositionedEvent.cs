namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando todos los hijos de DistributionDivision se han posicionado en la lanzadera
    public class ShuttleAllElementsPositionedEvent : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data; listeners only need to know that every child is in place on the
        /// shuttle.
        /// </summary>
        public ShuttleAllElementsPositionedEvent() { }
    }
}
