/*
 * Builds two-operand addition problems whose difficulty depends on the category. The calculator
 * kind always carries from the units, the written kind carries from the units with a small tens
 * sum, and the mental kind never carries. Results go into this class's own _operation field, not
 * the base avt, and each method returns it as a struct copy.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack0 : A102BaseStatementGenerator
    {
        private A102StatementGenerator.Operation _operation;
        
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            // op1 is 105 to 198 and op2 is 75 to 198, each with units 5 to 8, so the units sum is
            // 10 to 16 and always carries; e.g. 126 + 97 = 223.
            var operandA = UnityEngine.Random.Range(10, 20);
            var operandB = UnityEngine.Random.Range(5, 9);
            var op1 = 10 * operandA + operandB;
            var operandC = UnityEngine.Random.Range(7, 20);
            var operandD = UnityEngine.Random.Range(5, 9);
            var op2 = 10 * operandC + operandD;
            _operation.operandA = op1;
            _operation.operandB = op2;
            _operation.result = op1 + op2;
            _operation.text = op1 + " + " + op2;
            _operation.operationSign = A102StatementGenerator.OperationSign.Sum;
            return _operation;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            var operandA = UnityEngine.Random.Range(1, 8);
            // Range's upper bound is exclusive, so operandB runs 1 to 9 - operandA and the two
            // tens digits sum to at most 9; e.g. operandA 3 allows 1 to 6, and 36 + 47 = 83.
            var operandB = UnityEngine.Random.Range(1, 9 - operandA + 1);
            var operandC = UnityEngine.Random.Range(5, 9);
            var operandD = UnityEngine.Random.Range(5, 9); // 5 a 8 porque sino puede salir un 9 y llevar a confusión
            operandA = 10 * operandA + operandC;
            operandB = 10 * operandB + operandD;
            _operation.operandA = operandA;
            _operation.operandB = operandB;
            _operation.result = operandA + operandB;
            _operation.text = operandA + " + " + operandB;
            _operation.operationSign = A102StatementGenerator.OperationSign.Sum;
            return _operation;
        }
		
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            var operandA = UnityEngine.Random.Range ( 1, 8 );
            // Range(0, 1) has an exclusive maximum and always returns 0, so op1 is a whole
            // multiple of ten.
            var operandB = UnityEngine.Random.Range ( 0, 1 ); // Aquí me aseguro de que no lleve
            var op1 = 10 * operandA + operandB;           // que sumar de unidades en el resultado
            // operandC runs 1 to 8 - operandA, so the tens sum to at most 8, and units 0 plus 0 to
            // 3 never carry; e.g. 50 + 23 = 73.
            var operandC = UnityEngine.Random.Range ( 1, 9 - operandA );
            var operandD = UnityEngine.Random.Range ( 0, 4 );
            var op2 = 10 * operandC + operandD;
            _operation.operandA = op1;
            _operation.operandB = op2;
            _operation.result = op1 + op2;
            _operation.text = op1 + " + " + op2;
            _operation.operationSign = A102StatementGenerator.OperationSign.Sum;
            return _operation;
        }

        public A102GeneratorPack0(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
