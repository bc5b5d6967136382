namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un operando excede los coeficientes parciales.
    public class OnOperationExceededPartialCoefficients : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data about which operand went over the coefficients.
        /// </summary>
        public OnOperationExceededPartialCoefficients() { }
    }
}
