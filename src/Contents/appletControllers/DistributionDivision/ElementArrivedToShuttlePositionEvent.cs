namespace Contents.AppletControllers.DistributionDivision
{
    //Skript de evento que se lanza cuando se ha posicionado un objeto dentro de la lanzadera
    public class ElementArrivedToShuttlePositionEvent : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data and is raised once for each element that reaches its shuttle position.
        /// </summary>
        public ElementArrivedToShuttlePositionEvent() { }
    }
}
