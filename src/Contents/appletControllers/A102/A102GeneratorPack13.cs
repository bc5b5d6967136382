/*
 * Generates exact division exercises in three modes. Each method chooses the quotient and divisor
 * first and multiplies them into the dividend. It then stores the dividend, divisor, quotient, the
 * Div sign and a "dividend : divisor" text in the inherited avt. The calculator and written modes
 * use two-digit divisors, while the mental mode mixes four kinds of easier divisions.
 */
using UnityEngine;

using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack13 : A102BaseStatementGenerator
    {
        public A102GeneratorPack13(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            var ux = Random.Range(1, 10);
            var tx = Random.Range(2, 5);
            var summ1 = tx * 10 + ux;
            var ux1 = Random.Range(1, 10);
            var tx1 = Random.Range(2, 8);
            var summ2 = tx1 * 10 + ux1;
            // summ1 is 21..49 and summ2 is 21..79, and neither ends in 0; e.g. 34 and 56 give
            // "1904 : 56" with result 34.
            var sum = summ1 * summ2;

            avt.operandA = sum;
            avt.operandB = summ2;

            avt.result = sum / summ2;
            avt.operationSign = OperationSign.Div;
            avt.text = sum.ToString() + " : " + summ2.ToString();
            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            var firstAddend = PickRandomFromArray(new int[] { 3, 6, 7, 8, 9 });
            var secondAddend = Random.Range(2, 5) * 10 + firstAddend;

            var thirdAddend = PickRandomFromArray(new int[] { 3, 6, 7, 8, 9 });
            // The divisor is 13, 16, 17, 18 or 19 and the quotient 23..49; e.g. 37 and 16 give
            // "592 : 16" with result 37.
            var fourthAddend = 10 + thirdAddend;
            var fifthAddend = secondAddend * fourthAddend;

            avt.operandA = fifthAddend;
            avt.operandB = fourthAddend;

            avt.result = fifthAddend / fourthAddend;
            avt.operationSign = OperationSign.Div;
            avt.text = fifthAddend.ToString() + " : " + fourthAddend.ToString();

            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var firstSum = Random.Range(2, 11);
            var operand = Random.Range(2, 10);
            var sum = firstSum * operand;


            // Each quarter of Random.value picks one kind. Above 0.75 gives a tens-multiple
            // quotient (30 * 4 gives "120 : 4"). Above 0.5 gives a tens-multiple divisor (3 * 40
            // gives "120 : 40", result 3). Above 0.25 halves a four-digit number with digits 2, 4,
            // 6 or 8 (2468 gives "4936 : 2"). Otherwise the table pair above, with a quotient of
            // 2..10, is kept.
            var challange = Random.value;

            if (challange > (1f / 4f) * 3f)
            {
                var secondSum = 10 * Random.Range(2, 10);
                operand = Random.Range(2, 10);
                sum = secondSum * operand;
            }
            else if (challange > (1f / 4f) * 2f)
            {
                var secondSum = Random.Range(2, 10);
                operand = 10 * Random.Range(2, 10);
                sum = secondSum * operand;
            }
            else if (challange > (1f / 4f))
            {
                operand = 2;
                var thirdAddend = PickRandomFromArray(new int[] { 2, 4, 6, 8 });
                var secondAddend = PickRandomFromArray(new int[] { 2, 4, 6, 8 });
                var firstaddend = PickRandomFromArray(new int[] { 2, 4, 6, 8 });
                var fourthAddend = PickRandomFromArray(new int[] { 2, 4, 6, 8 });
                sum = (fourthAddend * 1000 + firstaddend * 100 + secondAddend * 10 + thirdAddend) * operand;
            }

            avt.operandA = sum;
            avt.operandB = operand;

            avt.result = sum / operand;
            avt.operationSign = OperationSign.Div;
            avt.text = sum.ToString() + " : " + operand.ToString();
            return avt;
        }

        private int PickRandomFromArray(int[] array)
        {
            return array[Random.Range(0, array.Length)];
        }
    }
}
