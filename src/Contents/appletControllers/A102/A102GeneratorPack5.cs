/*
 * Produces the three subtraction statements of this pack, each built digit by digit with Unity's
 * integer Random.Range, whose upper bound is excluded, so Range(1, 9) yields 1 to 8. Every method
 * writes both operands, the difference, the display text and the Rest sign into the inherited
 * operation and returns it. In the calculator case each subtrahend digit is at least the
 * minuend's. The written case forces a borrow in the units column, and the mental case never
 * borrows.
 */
using UnityEngine;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack5 : A102BaseStatementGenerator
    {
        #region Public Methods

        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            // The minuend is 1000 plus 3 positive digits
            // The subtrahend has 3 positive digits, each not lower than the minuend's
            int unity_A = Random.Range(1, 9);
            int dozen_A = Random.Range(1, 9);
            int hundred_A = Random.Range(1, 9);
            int number_A = 1000 + 100 * hundred_A + 10 * dozen_A + unity_A;

            // Each digit of B is drawn from the matching digit of A up to 8, so columns borrow
            // unless the digits tie; for example, 1253 - 476 = 777.
            int unity_B = Random.Range(unity_A, 9);
            int dozen_B = Random.Range(dozen_A, 9);
            int hundred_B = Random.Range(hundred_A, 9);
            int number_B = 100 * hundred_B + 10 * dozen_B + unity_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            // The difference is positive in every case, since A is at least 1111 and B at most
            // 888.
            operation.result = number_A - number_B;
            operation.text = number_A.ToString() + " - " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Rest;

            return operation;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            int unity_A = Random.Range(2, 9);
            int dozen_A = Random.Range(2, 9);
            int hundred_A = Random.Range(1, 8);
            // Here unity_A fills the hundreds place and hundred_A the units place.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // B's leading digit is drawn below A's, keeping the result positive, and its units
            // digit above A's, forcing one borrow; for example, 653 - 227 = 426.
            int unity_B = Random.Range(1, unity_A - 1);
            int dozen_B = Random.Range(1, dozen_A - 1);
            int hundred_B = Random.Range(hundred_A + 1, 9);
            int number_B = 100 * unity_B + 10 * dozen_B + hundred_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A - number_B;
            operation.text = number_A.ToString() + " - " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Rest;

            return operation;
        }

        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            int unity_A = Random.Range(2, 6);
            int dozen_A = Random.Range(0, 5);
            int hundred_A = Random.Range(0, 5);
            // unity_A is again the hundreds digit, so A runs from 200 to 544.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // Each B digit is at most the matching A digit, so no column borrows. The difference
            // is 0 when all digits tie; otherwise it looks like 534 - 214 = 320.
            int unity_B = Random.Range(1, unity_A + 1);
            int dozen_B = Random.Range(0, dozen_A + 1);
            int hundred_B = Random.Range(0, hundred_A + 1);
            int number_B = 100 * unity_B + 10 * dozen_B + hundred_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A - number_B;
            operation.text = number_A.ToString() + " - " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Rest;

            return operation;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Passes the options straight to the base generator; this pack adds no state of its own.
        /// </summary>
        public A102GeneratorPack5(
            bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        #endregion
    }
}
