/*
 * Addition operation: after the base draws A and B, it stores their sum as C, and help step 1
 * enables the sticker through the statement builder.
 */
namespace Contents.Motors.PAES
{
	public class Addition : Operation
	{
		public override Types.OperationType OperationType => Types.OperationType.Addition;

		protected override void GenerateOperation(int numDecimals = 0)
		{
			base.GenerateOperation(numDecimals);

			if (numDecimals > 0)
			{
				Values.Add(Types.Answer.C, Values[Types.Answer.A] + Values[Types.Answer.B]);
			}
			else
			{
				// Each operand is truncated to int before adding, so A = 7.5 and B = 3 give C =
				// 10.
				Values.Add(Types.Answer.C, (int) Values[Types.Answer.A] + (int) Values[Types.Answer.B]);
			}
		}

		public override void HelpAction()
		{
			var step = StatementBuilder.CurrentStep;
			
			if (step == 1)
			{
				StatementBuilder.EnablesAndUseSticker();
			}
		}
	}
}
