namespace Contents.AppletControllers.DistributionDivision
{
    // Se lanza cuando se han terminado de avanzar los objetos del paso actual dentro de la lanzadera-> se mueva. Ninguno de los spawns a nivel grupo-hijo que tiene que conocer el estado de la lanzadera deberá jugar sus animaciones hasta recibirlo.
    public class ShuttleCycleCompletedEvent : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data; listeners at group or child level should hold their animations until
        /// this event arrives.
        /// </summary>
        public ShuttleCycleCompletedEvent() { }
    }
}
