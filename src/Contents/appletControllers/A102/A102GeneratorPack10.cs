namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack10 : A102BaseStatementGenerator
    {
        /// <summary>
        /// Two-digit by two-digit product with no operand ending in 0: 82..148 times 32..88.
        /// </summary>
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            // Casos simples de multiplicacion con 2 dígitos (excepto 1ª np).
            // Los números no pueden terminar en 0 en el multiplicando y multiplicador.
            var operandB = UnityEngine.Random.Range ( 8, 15 );
            // Units 2..8; Range's upper bound is exclusive.
            var operandA = UnityEngine.Random.Range ( 2, 9 );
            var operand2 = 10 * operandB + operandA;
            var operandC = UnityEngine.Random.Range ( 3, 9 );
            // operandA is drawn again so each factor gets its own units digit.
            operandA = UnityEngine.Random.Range ( 2, 9 );
            var operand1 = 10 * operandC + operandA;
            avt.operandA = operand2;
            avt.operandB = operand1;
            avt.result = operand2 * operand1;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operand2 + " x " + operand1;
            return avt;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            // Casos simples de multiplicacion con 2 dígitos (excepto 1ª np).
            // Los números no pueden terminar en 0 en el multiplicando;
            var operandA = UnityEngine.Random.Range ( 2, 9 );
            // Two-digit factor 22..98 ending in 2..8, times a single digit 3..8, e.g. 47 x 6 =
            // 282.
            var operand1 = UnityEngine.Random.Range ( 2, 10 ) * 10 + operandA; // Multiplicador
            var operandB = UnityEngine.Random.Range ( 3, 9 );       //                                  Multiplicando
            avt.operandA = operand1;
            avt.operandB = operandB;
            avt.result = operand1 * operandB;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operand1 + " x " + operandB;
            return avt;
        }
		
        /// <summary>
        /// Half the time two single digits 2..9, otherwise a round ten 20..90 times a digit.
        /// </summary>
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            // Para simplificar operaciones
            // Podemos tener 2 posibilidades
            // 1. Dos numeros de 1 digito x 1 digito y será de la misma manera
            // 2. Un numero de 2 digitos acabados en 0 x 1 digito y será de la misma manera
            // Realmente los dos números y multiplicador pueden ser cambiados
            var operandA = UnityEngine.Random.Range ( 2, 10 );
            var operandB = UnityEngine.Random.Range ( 2, 10 );
            
            if(UnityEngine.Random.value > 0.5f)
            {
                operandA = 10 * UnityEngine.Random.Range ( 2, 10 );
                operandB = UnityEngine.Random.Range ( 2, 10 );
            }
            
            avt.operandA = operandA;
            avt.operandB = operandB;
            avt.result = operandA * operandB;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operandA + " x " + operandB;
            return avt;
        }
        
        public A102GeneratorPack10(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
