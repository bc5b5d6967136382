/*
 * Produces division problems whose dividend is a multiplier of 3 to 6 times a four-digit number
 * plus a remainder below the multiplier. All three categories go through GenerateRests, which tags
 * the operation as a calculator one until GenerateStatement overwrites the type.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack21 : A102BaseStatementGenerator
    {
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            avt = GenerateRests();

            return avt;
        }

        private A102StatementGenerator.Operation GenerateRests()
        {
            // Cada op en un pack primaveral es una división
            var result = UnityEngine.Random.Range ( 1001, 9999 );
            var operandB = UnityEngine.Random.Range ( 3, 7 );
            var remainder = UnityEngine.Random.Range ( 0, operandB );
            // The shown divisor is the four-digit number and the answer is the remainder; e.g.
            // multiplier 4, number 1200 and remainder 3 give 4803 : 1200 with answer 3.
            avt.operandA = operandB * result + remainder;
            avt.operandB = result;
            avt.result = remainder;
            avt.text = avt.operandA + " : " + avt.operandB + (avt.result > 0 ? " = " + avt.result : "");
            avt.operationSign = A102StatementGenerator.OperationSign.Div;
            avt.operationMath = A102StatementGenerator.OperationMath.Rest;
            avt.type = A102StatementGenerator.OperationType.Calculator;

            return avt;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            avt = GenerateRests();

            return avt;
        }
		
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            avt = GenerateRests();

            return avt;
        }

        public A102GeneratorPack21(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
