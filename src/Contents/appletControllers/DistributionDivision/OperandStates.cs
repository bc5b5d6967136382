/*
 * Three concrete states for an interactive operand. The operator state shows the operator's text
 * and the operation line, while the remainder and result states blank that text and hide the line.
 * No state does anything on exit, and each OnEnter first runs the base step that sets the operator
 * and input activity.
 */
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
	public class OperandOperatorState : OperandStateHandler
	{
		public OperandOperatorState( DDInteractiveOperand operand ) : base( operand ) { }

		public override void OnExit() { }

		protected internal override void OnEnter( bool activeInputField = false,
			DDInteractiveOperand.OperatorType operatorType = DDInteractiveOperand.OperatorType.None )
		{
			base.OnEnter( activeInputField, operatorType );
			// base.OnEnter must run first, because this lookup uses the Operator value it has just
			// assigned.
			Operand.OperatorText.text = Operand.StringByOperand[Operand.Operator];
			Operand.OperationLine.enabled = true;
		}
	}

	public class OperandRemainderState : OperandStateHandler
	{
		public OperandRemainderState( DDInteractiveOperand operand ) : base( operand ) { }

		public override void OnExit() { }

		protected internal override void OnEnter( bool activeInputField = false,
			DDInteractiveOperand.OperatorType operatorType = DDInteractiveOperand.OperatorType.None )
		{
			base.OnEnter( activeInputField, operatorType );
			Operand.OperatorText.text = string.Empty;
			Operand.OperationLine.enabled = false;
		}
	}

	public class OperandResultState : OperandStateHandler
	{
		public OperandResultState( DDInteractiveOperand operand ) : base( operand ) { }

		public override void OnExit() { }

		protected internal override void OnEnter( bool activeInputField = false,
			DDInteractiveOperand.OperatorType operatorType = DDInteractiveOperand.OperatorType.None )
		{
			base.OnEnter( activeInputField, operatorType );
			Operand.OperatorText.text = string.Empty;
			Operand.OperationLine.enabled = false;
		}
	}
}
