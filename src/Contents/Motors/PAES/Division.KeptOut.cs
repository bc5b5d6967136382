/*
 * Division problem: after the operands are drawn, C becomes the quotient of A by B, each truncated
 * to int first, so 17 / 5 gives 3; help only shows the sticky note on step one.
 */
using UnityEngine;

namespace Contents.Motors.PAES
{
    public class Division : Operation
    {
        public override Types.OperationType OperationType => Types.OperationType.Division;

        protected override void GenerateOperation(int numDecimals = 0)
        {
            base.GenerateOperation(numDecimals);
            
            //A (dividend) = B (divisor) * C (result)
            Values.Add(Types.Answer.C, (int)Values[Types.Answer.A] / (int)Values[Types.Answer.B]);
        }

        public override void HelpAction()
        {
            int actualStep = StatementBuilder.CurrentStep;

            if (actualStep == 1)
                StatementBuilder.EnablesAndUseSticker();
        }
    }
}
