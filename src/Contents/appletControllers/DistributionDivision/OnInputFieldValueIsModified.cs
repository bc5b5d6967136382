namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un InputField (Operando) ha modificado su valor.
    public class OnInputFieldValueIsModified : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data, so listeners must read the new value from the operand itself.
        /// </summary>
        public OnInputFieldValueIsModified() { }
    }
}
