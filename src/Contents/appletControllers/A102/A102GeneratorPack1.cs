/*
 * Builds subtraction problems for the three categories. The calculator kind borrows in both the
 * units and the tens, the written kind borrows in the units only, and the mental kind never
 * borrows. Each method writes the base avt struct and returns it.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack1 : A102BaseStatementGenerator
    {
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            var operandA = UnityEngine.Random.Range ( 1, 9 );
            var operandB = UnityEngine.Random.Range ( 1, 9 );
            // op1 is 1 followed by digits operandB and operandA, and the next two ranges make
            // op2's units and tens strictly larger than op1's; e.g. 143 - 67 = 76.
            var op1 = 100 + 10 * operandB + operandA;
            var operandD = UnityEngine.Random.Range ( operandA + 1, 10 );
            var operandC = UnityEngine.Random.Range ( operandB + 1, 10 );        
            var op2 = 10 * operandC + operandD;
            avt.operandA = op1;
            avt.operandB = op2;
            avt.result = op1 - op2;
            avt.text = op1 + " - " + op2;
            avt.operationSign = A102StatementGenerator.OperationSign.Rest;
            return avt;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            var operandA = UnityEngine.Random.Range ( 4, 9 );
            var operandB = UnityEngine.Random.Range ( 0, 8 );
            var op1 = 10 * operandA + operandB;
            // operandC runs 1 to operandA - 3 and operandD runs from operandB + 1 to 8, so the
            // units always borrow while the tens difference stays at least 2; e.g. 63 - 25 = 38.
            var operandC = UnityEngine.Random.Range ( 1, operandA - 2 );
            var operandD = UnityEngine.Random.Range ( operandB + 1, 9 );
            var op2 = 10 * operandC + operandD;
            avt.operandA = op1;
            avt.operandB = op2;
            avt.result = op1 - op2;
            avt.text = op1 + " - " + op2;
            avt.operationSign = A102StatementGenerator.OperationSign.Rest;
            return avt;
        }
		
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            var operandA = UnityEngine.Random.Range ( 2, 9 );
            var operandB = UnityEngine.Random.Range ( 0, 5 );
            // Each digit of op2 is at most the matching digit of op1, so nothing borrows and the
            // result can be 0; e.g. 74 - 32 = 42.
            var operandC = UnityEngine.Random.Range ( 1, operandA + 1 );
            var operandD = UnityEngine.Random.Range ( 0, operandB + 1 );
            var op1 = 10 * operandA + operandB;
            var op2 = 10 * operandC + operandD;
            avt.operandA = op1;
            avt.operandB = op2;
            avt.result = op1 - op2;
            avt.text = op1 + " - " + op2;
            avt.operationSign = A102StatementGenerator.OperationSign.Rest;
            return avt;
        }

        public A102GeneratorPack1(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
