/*
 * Addition problem: C is stored as the float sum A + B once the base class has drawn the operands,
 * so decimal operands keep their decimals.
 */
using Utils;

namespace Contents.Motors.PAES 
{
    public class Addition : Operation
    {
        public override Types.OperationType OperationType => Types.OperationType.Addition;


        protected override void GenerateOperation(int numDecimals = 0)
        {
            base.GenerateOperation(numDecimals);
            Values.Add(Types.Answer.C, Values[Types.Answer.A] + Values[Types.Answer.B]);
        }

        public override void HelpAction()
        {
            int actualStep = StatementBuilder.CurrentStep;

            // Step one shows the sticky note; on later steps the addition widget opens only for
            // odd statement numbers.
            if (actualStep == 1)
                StatementBuilder.EnablesAndUseSticker();
            else if (StatementBuilder.CurrentStatement % 2 == 1)
                StatementBuilder.Dependencies.OpenElementeryAdditionWidget(Values[Types.Answer.A], Values[Types.Answer.B]);
        }
    }
}
