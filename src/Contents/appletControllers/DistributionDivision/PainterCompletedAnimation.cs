namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando el pintor ha finializado con su animación.
    public class PainterCompletedAnimation : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data; it marks the end of the painter's animation.
        /// </summary>
        public PainterCompletedAnimation() { }
    }
}
