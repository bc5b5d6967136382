namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando ya se han procesado todos los cálculos en DistributionDivision y se está a la espera de que los robots lleguen a la posición marcada en cubeCalculation.
    public class OnActivityComposed : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Raised after the calculations are done but before the robots reach their cubeCalculation
        /// positions.
        /// </summary>
        public OnActivityComposed() { }
    }
}
