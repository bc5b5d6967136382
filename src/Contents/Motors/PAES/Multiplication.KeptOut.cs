/*
 * Multiplication problem: after the operands are drawn, C is the product of A and B, each
 * truncated to int first, so 2.7 and 4 give 8; help shows the sticky note on step one.
 */
namespace Contents.Motors.PAES
{
    public class Multiplication : Operation
    {
        public override Types.OperationType OperationType => Types.OperationType.Multiplication;
        protected override void GenerateOperation(int numDecimals = 0)
        {
            base.GenerateOperation(numDecimals);
            Values.Add(Types.Answer.C, (int)Values[Types.Answer.A] * (int)Values[Types.Answer.B]);
        }

        public override void HelpAction()
        {
            int actualStep = StatementBuilder.CurrentStep;
            if (actualStep == 1)
                StatementBuilder.EnablesAndUseSticker();
        }
    }
}
