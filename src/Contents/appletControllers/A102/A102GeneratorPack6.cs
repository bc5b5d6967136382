/*
 * Produces the three addition statements of this pack from per-digit Random.Range draws, whose
 * upper bound is excluded. Each method writes the operands, the sum, the text and the Sum sign
 * into the inherited operation and returns it. The digit ranges decide the carries. The calculator
 * case carries out of the units and tens columns. The written case does the same while keeping the
 * sum of the leading digits at most 9. The mental case keeps every column at 8 or less, so nothing
 * carries.
 */
using UnityEngine;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack6 : A102BaseStatementGenerator
    {
        #region Public Methods

        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            int unity_A = Random.Range(1, 9);
            int dozen_A = Random.Range(1, 9);
            // hundred_A runs from 5 to 19, so A spans 511 to 1988 and can reach four digits.
            int hundred_A = Random.Range(5, 20);
            int number_A = 100 * hundred_A + 10 * dozen_A + unity_A;

            // The units pair sums to at least 10 and the tens pair to at least 9, so with the
            // carry both columns carry; the hundreds sum to at least 20. For example, 1247 + 965 =
            // 2212.
            int unity_B = Random.Range(9 - unity_A + 1, 9);
            int dozen_B = Random.Range(9 - dozen_A, 9);
            int hundred_B = Random.Range(20 - hundred_A, 30);
            int number_B = 100 * hundred_B + 10 * dozen_B + unity_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A + number_B;
            operation.text = number_A.ToString() + " + " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Sum;

            return operation;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            // The addends have 3 positives digits.
            // The sum values less than 3000.
            int unity_A = Random.Range(1, 9);
            int dozen_A = Random.Range(0, 9);
            int hundred_A = Random.Range(5, 9);
            // unity_A is the hundreds digit and hundred_A the units digit here.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // The leading digits sum to at most 9, the units to at least 10 and the tens to at
            // least 9, so two carries occur; for example, 346 + 578 = 924.
            int unity_B = Random.Range(1, 10 - unity_A);
            int dozen_B = Random.Range(9 - dozen_A, 9);
            int hundred_B = Random.Range(5, 9);
            int number_B = 100 * unity_B + 10 * dozen_B + hundred_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A + number_B;
            operation.text = number_A.ToString() + " + " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Sum;

            return operation;
        }

        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            // The addends have 3 positives digits.
            // The sum values less than 3000.
            // The sum of individual digits is less or equal than 10
            int unity_A = Random.Range(1, 8);
            int dozen_A = Random.Range(0, 9);
            int hundred_A = Random.Range(0, 9);
            // As above, unity_A sits in the hundreds place.
            int number_A = 100 * unity_A + 10 * dozen_A + hundred_A;

            // Each B digit is capped below 9 minus A's digit, so every column sums to at most 8
            // and nothing carries; for example, 235 + 412 = 647.
            int unity_B = Random.Range(1, 9 - unity_A);
            int dozen_B = Random.Range(0, 9 - dozen_A);
            int hundred_B = Random.Range(0, 9 - hundred_A);
            int number_B = 100 * unity_B + 10 * dozen_B + hundred_B;

            operation.operandA = number_A;
            operation.operandB = number_B;
            operation.result = number_A + number_B;
            operation.text = number_A.ToString() + " + " + number_B.ToString();
            operation.operationSign = A102StatementGenerator.OperationSign.Sum;

            return operation;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only forwards the options to the base generator.
        /// </summary>
        public A102GeneratorPack6(
            bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        #endregion
    }
}
