/*
 * Generates two-number subtraction exercises and stores the minuend, subtrahend, difference, the
 * Rest sign and an "a - b" text in the inherited avt. The digit ranges decide borrowing. The
 * calculator mode subtracts a two-digit number from one between 111 and 188, the written mode
 * always borrows in the units, and the mental mode never borrows.
 */
using UnityEngine;

using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack3 : A102BaseStatementGenerator
    {
        public A102GeneratorPack3(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        public override Operation GenerateCalculatorOperation()
        {
            var minuend1 = Random.Range(1, 9);
            var minuend2 = Random.Range(1, 9);
            var minuend = 100 + (minuend2 * 10) + minuend1;

            // Each subtrahend digit is at least the matching minuend digit, so the result lies
            // between 23 (111 - 88) and 100 (equal digits); e.g. 143 - 76 = 67.
            var subtrahend1 = Random.Range(minuend1, 9);
            var subtrahend2 = Random.Range(minuend2, 9);
            var subtrahend = (subtrahend2 * 10) + subtrahend1;


            avt.operandA = minuend;
            avt.operandB = subtrahend;
            avt.result = minuend - subtrahend;
            avt.text = minuend.ToString() + " - " + subtrahend.ToString();
            avt.operationSign = OperationSign.Rest;
            return avt;

        }

        public override Operation GenerateWriteOperation()
        {
            var minuend1 = Random.Range(4, 9);
            var minuend2 = Random.Range(0, 8);
            var minuend = (minuend1 * 10) + minuend2;

            // The subtrahend's tens stop at minuend1 - 3 and its units exceed minuend2, so the
            // units always borrow, yet the result stays at least 22; e.g. 53 - 17 = 36.
            var subtrahend1 = Random.Range(1, minuend1 - 2);
            var subtrahend2 = Random.Range(minuend2 + 1, 9);
            var subtrahend = (subtrahend1 * 10) + subtrahend2;


            avt.operandA = minuend;
            avt.operandB = subtrahend;
            avt.result = minuend - subtrahend;
            avt.text = minuend.ToString() + " - " + subtrahend.ToString();
            avt.operationSign = OperationSign.Rest;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var minuend1 = Random.Range(2, 9);
            var minuend2 = Random.Range(1, 9);
            // Subtrahend digits never exceed the minuend's, so no borrow occurs, e.g. 74 - 31 =
            // 43; equal digits give 0.
            var subtrahend1 = Random.Range(1, minuend1 + 1);
            var subtrahend2 = Random.Range(0, minuend2 + 1);

            var minuend = (minuend1 * 10) + minuend2;
            var subtrahend = (subtrahend1 * 10) + subtrahend2;

            avt.operandA = minuend;
            avt.operandB = subtrahend;
            avt.result = minuend - subtrahend;
            avt.text = minuend.ToString() + " - " + subtrahend.ToString();
            avt.operationSign = OperationSign.Rest;
            return avt;
        }
    }
}
