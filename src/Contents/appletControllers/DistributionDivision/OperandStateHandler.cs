/*
 * Base for an operand's state objects: each wraps the DDInteractiveOperand it drives, and the
 * default OnEnter sets its Operator (None unless given) and its input-field activity (off unless
 * given).
 */
namespace Contents.AppletControllers.DistributionDivision
{
	public abstract class OperandStateHandler
	{
		protected DDInteractiveOperand Operand { get; }

		protected OperandStateHandler( DDInteractiveOperand operand )
		{
			Operand = operand;
		}

		public abstract void OnExit();

		protected internal virtual void OnEnter( bool activeInputField = false,
			DDInteractiveOperand.OperatorType operatorType = DDInteractiveOperand.OperatorType.None )
		{
			Operand.Operator = operatorType;
			Operand.IsActiveInputField = activeInputField;
		}
	}
}
