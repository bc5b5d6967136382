/*
 * Produces division-with-remainder problems by routing all three categories through GenerateRests.
 * That method tags each operation as a calculator one, and GenerateStatement overwrites the type
 * afterwards with the category it is filling.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack20 : A102BaseStatementGenerator
    {
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            avt = GenerateRests();

            return avt;
        }

        private A102StatementGenerator.Operation GenerateRests()
        {
            // Cada op en un pack primaveral es una división
            var result = UnityEngine.Random.Range ( 1, 9 );
            var operandB = UnityEngine.Random.Range ( 2, 15 );
            var remainder = UnityEngine.Random.Range ( 0, operandB );
            // The dividend is the random operandB times result plus a remainder below operandB.
            // The stored divisor is result and the answer is the remainder; e.g. 6, 4 and 3 give
            // 27 : 4 with answer 3.
            avt.operandA = operandB * result + remainder;
            avt.operandB = result;
            avt.result = remainder;
            // With remainder 0 the text is only the division. GenerateStatement later appends its
            // own equal sign.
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

        public A102GeneratorPack20(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
