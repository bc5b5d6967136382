/*
 * Subtraction problem that keeps results non-negative: after the operands are drawn, A and B are
 * swapped when A is smaller. C is then A − B, as floats when decimals are set and as truncated
 * ints otherwise.
 */
using UnityEngine;
using Utils;

namespace Contents.Motors.PAES
{
    public class Subtraction : Operation
    {
        public override Types.OperationType OperationType => Types.OperationType.Subtraction;
        protected override void GenerateOperation(int numDecimals = 0)
        {
            base.GenerateOperation(numDecimals);

            //Result will be negative, so we change the order so the result is possitive
            if (Values[Types.Answer.A] < Values[Types.Answer.B])
            {
                // Example: A 3 and B 7 become A 7 and B 3, giving C 4.
                float aux = Values[Types.Answer.A];
                Values[Types.Answer.A] = Values[Types.Answer.B];
                Values[Types.Answer.B] = aux;
            } 

            // With decimals, 5.25 − 2.5 gives 2.75; without them each value is truncated before
            // subtracting.
            if (numDecimals > 0)
            {
                Values.Add(Types.Answer.C, Values[Types.Answer.A] - Values[Types.Answer.B]);
            }
            else
            {
                Values.Add(Types.Answer.C, (int)Values[Types.Answer.A] - (int)Values[Types.Answer.B]);
            }
        }
        public override void HelpAction()
        {           
            int actualStep = StatementBuilder.CurrentStep;            
            if(actualStep == 1)
                StatementBuilder.EnablesAndUseSticker();
        }

    }
}
