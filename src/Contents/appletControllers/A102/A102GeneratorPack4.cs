/*
 * Generates addition exercises with larger numbers and stores both summands, their sum, the Sum
 * sign and an "a + b" text in the inherited avt. The calculator mode pushes totals to 2000 or
 * more, and the written mode forces a units carry. The mental mode builds three-digit summands
 * whose columns never carry.
 */
using UnityEngine;

using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack4 : A102BaseStatementGenerator
    {
        public A102GeneratorPack4(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        public override Operation GenerateCalculatorOperation()
        {
            var ux1 = Random.Range(0, 9);
            var tx1 = Random.Range(0, 9);
            var hx1 = Random.Range(5, 20);

            var summand1 = (hx1 * 100) + (tx1 * 10) + ux1;

            // A lower bound of 9 minus the first digit makes each units and tens pair sum to at
            // least 9, and hx1 + hx2 is at least 20. When ux1 is 0 the call is Range(9, 9), which
            // Unity resolves to 9; e.g. 1264 + 1057 = 2321.
            var ux2 = Random.Range(9 - ux1, 9);
            var tx2 = Random.Range(9 - tx1, 9);
            var hx2 = Random.Range(20 - hx1, 30);

            var summand2 = (hx2 * 100) + (tx2 * 10) + ux2;

            avt.operandA = summand1;
            avt.operandB = summand2;
            avt.result = summand1 + summand2;
            avt.text = summand1.ToString() + " + " + summand2.ToString();
            avt.operationSign = OperationSign.Sum;
            return avt;

        }

        public override Operation GenerateWriteOperation()
        {
            var ux1 = Random.Range(1, 9);
            var tx1 = Random.Range(0, 9);
            var hx1 = Random.Range(5, 9);

            // Here ux1 is the hundreds digit and hx1 (5..8) is the units digit, so with hx2 also
            // 5..8 the units always carry. The hundreds digits sum to at most 9; e.g. 365 + 427 =
            // 792.
            var summand1 = (ux1 * 100) + (tx1 * 10) + hx1;

            var ux2 = Random.Range(1, 10 - ux1);
            var tx2 = Random.Range(0, 9);
            var hx2 = Random.Range(5, 9);

            var summand2 = (ux2 * 100) + (tx2 * 10) + hx2;

            avt.operandA = summand1;
            avt.operandB = summand2;
            avt.result = summand1 + summand2;
            avt.text = summand1.ToString() + " + " + summand2.ToString();
            avt.operationSign = OperationSign.Sum;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var ux1 = Random.Range(1, 8);
            var tx1 = Random.Range(0, 9);
            // Random.Range(0, 1) can only return 0, so summand1 ends in 0 and every column sums to
            // at most 8; e.g. 340 + 425 = 765.
            var hx1 = Random.Range(0, 1);
            var summand1 = (ux1 * 100) + (tx1 * 10) + hx1;

            var ux2 = Random.Range(1, 9 - ux1);
            var tx2 = Random.Range(0, 9 - tx1);
            var hx2 = Random.Range(0, 6);
            var summand2 = (ux2 * 100) + (tx2 * 10) + hx2;

            avt.operandA = summand1;
            avt.operandB = summand2;
            avt.result = summand1 + summand2;
            avt.text = summand1.ToString() + " + " + summand2.ToString();
            avt.operationSign = OperationSign.Sum;
            return avt;
        }
    }
}
