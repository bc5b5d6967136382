/*
 * Generates two-number addition exercises and stores both summands, their sum, the Sum sign and an
 * "a + b" text in the inherited avt. The digit ranges set the difficulty. The calculator and
 * written modes force a carry out of the units, while the mental mode keeps every column sum at
 * most 8, so no carry occurs.
 */
using UnityEngine;


using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack2 : A102BaseStatementGenerator
    {
        public A102GeneratorPack2(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        public override Operation GenerateCalculatorOperation()
        {
            var ux = Random.Range(11, 20);
            var tx = Random.Range(5, 9);
            // summand1 is 115..198 and summand2 is 75..198, both ending in 5..8, so the units
            // always carry; e.g. 137 + 96 = 233.
            var summand1 = (ux * 10) + tx;

            var ux1 = Random.Range(7, 20);
            var tx1 = Random.Range(5, 9);
            var summand2 = (ux1 * 10) + tx1;

            avt.operandA = summand1;
            avt.operandB = summand2;
            avt.result = summand1 + summand2;
            avt.text = summand1.ToString() + " + " + summand2.ToString();
            avt.operationSign = OperationSign.Sum;


            return avt;

        }

        public override Operation GenerateWriteOperation()
        {
            var ux = Random.Range(1, 8);
            // The upper bound 9 - ux keeps the tens digits summing to at most 8, so even with the
            // units carry the result stays below 100; e.g. 36 + 47 = 83, and the largest case is
            // 18 + 78 = 96.
            var ux1 = Random.Range(1, 9 - ux);
            var tx = Random.Range(5, 9);
            var tx1 = Random.Range(5, 9);
            ux = 10 * ux + tx;
            ux1 = 10 * ux1 + tx1;

            avt.operandA = ux;
            avt.operandB = ux1;
            avt.result = ux + ux1;
            avt.text = ux.ToString() + " + " + ux1.ToString();
            avt.operationSign = OperationSign.Sum;

            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var ux = Random.Range(1, 8);
            var tx = Random.Range(0, 9);
            var summand1 = (ux * 10) + tx;

            var ux1 = Random.Range(1, 9 - ux);
            // The units digits also sum to at most 8, e.g. 34 + 52 = 86; when tx is 8 the range is
            // (0, 1), so tx1 is 0.
            var tx1 = Random.Range(0, 9 - tx);
            var summand2 = (ux1 * 10) + tx1;
            avt.operandA = summand1;
            avt.operandB = summand2;
            avt.result = summand1 + summand2;
            avt.text = summand1.ToString() + " + " + summand2.ToString();
            avt.operationSign = OperationSign.Sum;
            return avt;

        }
    }
}
