namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un InputField (Operando) ha sido seleccionado.
    public class OnInputFieldSelected : Core.EventManager.GameEvent
    {
        /// <summary>
        /// The selected operand is passed so listeners can act on that field directly.
        /// </summary>
        public OnInputFieldSelected(DDOperand operand)
        {
            Operand = operand;
        }

        public DDOperand Operand { get; }
    }
}
