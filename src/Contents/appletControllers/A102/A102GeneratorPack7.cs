/*
 * Produces the three subtraction statements of this pack from per-digit Random.Range draws with an
 * excluded upper bound. Each method writes the operands, the difference, the text and the Rest
 * sign into the inherited operation and returns it. The calculator case pairs a four-digit minuend
 * with a subtrahend whose digits all exceed the minuend's, so every column borrows. The written
 * case forces a borrow in the units column. The mental case keeps each subtrahend digit at most
 * the minuend's, so no column borrows.
 */
using UnityEngine;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack7 : A102BaseStatementGenerator
    {
        #region Public Methods

        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            // The minuend has 4 positives digits
            // The subtrahend has 3 positives digits, each higher than the minuend's
            int unity_A = Random.Range(1, 8);
            int dozen_A = Random.Range(1, 8);
            int hundred_A = Random.Range(1, 8);
            int number_A = 1000 + 100 * hundred_A + 10 * dozen_A + unity_A;

            // Each B digit strictly exceeds A's, so every column borrows. A is at least 1111 and B
            // at most 888, keeping the result positive; for example, 1342 - 564 = 778.
            int unity_B = Random.Range(unity_A + 1, 9);
            int dozen_B = Random.Range(dozen_A + 1, 9);
            int hundred_B = Random.Range(hundred_A + 1, 9);
            int number_B = 100 * hundred_B + 10 * dozen_B + unity_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A - number_B;
            operation.text = number_A.ToString() + " - " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Rest;

            return operation;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            // The minuend has 3 digits
            // The subtrahend has 3 positives digits
            int unity_A = Random.Range(2, 9);
            int dozen_A = Random.Range(0, 8);
            int hundred_A = Random.Range(1, 8);
            // unity_A fills the hundreds place and hundred_A the units place.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // B's leading digit is below A's, keeping the result positive, and its units digit
            // exceeds A's to force a borrow. dozen_B is drawn independently of A, so the tens
            // column may borrow too; for example, 724 - 368 = 356.
            int unity_B = Random.Range(1, unity_A - 1);
            int dozen_B = Random.Range(1, 9);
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
            // The minuend has 3 digits
            // The subtrahend has 3 digits, each not higher than the minuend's
            int unity_A = Random.Range(2, 9);
            int dozen_A = Random.Range(0, 9);
            int hundred_A = Random.Range(0, 9);
            // unity_A is the hundreds digit, so A runs from 200 to 888.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // B's digits never exceed A's, so nothing borrows. B is at least 100, and equal digits
            // give 0; otherwise it looks like 805 - 302 = 503.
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
        /// Passes the options unchanged to the base generator.
        /// </summary>
        public A102GeneratorPack7(
            bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        #endregion
    }
}
