/*
 * Generates exact division exercises for the calculator, written and mental modes. Each method
 * draws a quotient and a divisor and multiplies them into the dividend, so no exercise leaves a
 * remainder. It then fills the inherited avt with the dividend, divisor, quotient, the Div sign
 * and a "dividend : divisor" text and returns it. PickRandomFromArray supplies digits from small
 * fixed sets.
 */
using UnityEngine;

using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack12 : A102BaseStatementGenerator
    {
        public A102GeneratorPack12(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

     
        public override Operation GenerateCalculatorOperation()
        {
            // Unity's integer Random.Range excludes its upper bound, so the quotient is 21..39 and
            // the divisor 11..18; e.g. 25 and 12 give "300 : 12" with result 25.
            var secondSum = Random.Range(21, 40);
            var operand = Random.Range(11, 19);
            var sum = secondSum * operand;

            avt.operandA = sum;
            avt.operandB = operand;

            avt.result = sum / operand;
            avt.operationSign = OperationSign.Div;
            avt.text = sum.ToString() + " : " + operand.ToString();
            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            var firstAddend = PickRandomFromArray(new int[] { 3, 6, 7, 8, 9 });
            // A tens digit of 2..4 plus a units digit from the set gives a quotient of 23..49,
            // e.g. 37; with a divisor of 6 the text is "222 : 6".
            var secondAddend = Random.Range(2, 5) * 10 + firstAddend;

            var thirdAddend = PickRandomFromArray(new int[] { 3, 6, 7, 8, 9 });
            var fourthAddend = secondAddend * thirdAddend;

            avt.operandA = fourthAddend;
            avt.operandB = thirdAddend;

            avt.result = fourthAddend / thirdAddend;
            avt.operationSign = OperationSign.Div;
            avt.text = fourthAddend.ToString() + " : " + thirdAddend.ToString();
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var secondSum = Random.Range(2, 10);
            var operand = Random.Range(2, 10);
            var sum = secondSum * operand;


            var challange = Random.value;

            // Draws of 0.333 or below keep the times-table pair above; this branch swaps in a
            // multiple of ten, e.g. 40 * 7 gives "280 : 7".
            if (challange > 0.666f)
            {
                var firstSum = 10 * Random.Range(2, 10);
                operand = Random.Range(2, 10);
                sum = firstSum * operand;
            }
            else if (challange > 0.333f)
            {
                operand = 2;
                var secondAddend = PickRandomFromArray(new int[] { 2, 4, 6, 8, 0 });
                var firstaddend = PickRandomFromArray(new int[] { 2, 4, 6, 8, 0 });
                var fourthAddend = PickRandomFromArray(new int[] { 2, 4, 6, 8 });
                // Halves an even three-digit number: digits 4, 6, 0 give 460 and the text "920 :
                // 2".
                sum = (fourthAddend * 100 + firstaddend * 10 + secondAddend) * operand;
            }

            avt.operandA = sum;
            avt.operandB = operand;

            avt.result = sum / operand;
            avt.operationSign = OperationSign.Div;
            avt.text = sum.ToString() + " : " + operand.ToString();
            return avt;
        }

        private int PickRandomFromArray(int [] array)
        {
            return array[Random.Range(0, array.Length)];
        }
    }
}
