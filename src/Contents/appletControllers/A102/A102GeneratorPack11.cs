namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack11 : A102BaseStatementGenerator
    {
        /// <summary>
        /// Two-digit 82..148 times a three-digit 182..298, neither ending in 0.
        /// </summary>
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            // Casos simples de multiplicacion de 3 x 2 dígitos
            // El 3º dígito del multiplicador no será menor ni igual e inferior a 1
            var operandB = UnityEngine.Random.Range ( 8, 15 );
            var operandA = UnityEngine.Random.Range ( 2, 9 );
            var operand2 = operandB * 10 + operandA;
            operandB = UnityEngine.Random.Range ( 8, 20 );
            operandA = UnityEngine.Random.Range ( 2, 9 );
            // operandB 8..19 makes operand1 range 182..298, always three digits.
            var operand1 = 100 * 1 + operandB * 10 + operandA;
            avt.operandA = operand2;
            avt.operandB = operand1;
            avt.result = operand2 * operand1;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operand2 + " x " + operand1;
            return avt;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            // Casos simples de multiplicacion de 3 x 2 dígitos
            // Los números no pueden terminar en 0 en el multiplicando;
            var operandA = UnityEngine.Random.Range ( 2, 8 );
            var operandB = UnityEngine.Random.Range ( 2, 9 );
            // Range(0, 1) always returns 0, so operand1 is two digits, 22..97.
            var operand1 = 100 * UnityEngine.Random.Range ( 0, 1 ) + operandB* 10 + operandA;
            operandB = UnityEngine.Random.Range ( 2, 9 );
            // Second factor always 12..18.
            var operandC = 10 + operandB;
            avt.operandA = operand1;
            avt.operandB = operandC;
            avt.result = operand1 * operandC;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operand1 + " x " + operandC;
            return avt;
        }
		
        /// <summary>
        /// About a third each: round ten x digit, round ten x round ten, or 2..11 x 2..9.
        /// </summary>
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            // Para simplificar operaciones
            // Podemos tener 3 posibilidades
            // 1. Dos numeros de 1 digito x 1 digito y será de la misma manera
            // 2. Un numero de 2 digitos acabados en 0 x 1 digito y será de la misma manera
            // 3. Un numero de 2 digitos acabados en 0 x otro número de 2 digitos acabado en 0
            // Realmente los dos números y multiplicador pueden ser cambiados
            var operandA = UnityEngine.Random.Range ( 2, 12 );
            var operandB = UnityEngine.Random.Range ( 2, 10 );
            
            var rand = UnityEngine.Random.value;
            
            // If neither branch runs, the first draws stand.
            if(rand > 0.666f)
            {
                operandA = 10 * UnityEngine.Random.Range ( 2, 10 );
                operandB = UnityEngine.Random.Range ( 2, 10 );
            }
            else if (rand > 0.333f)
            {
                operandA = 10 * UnityEngine.Random.Range ( 2, 10 );
                operandB = 10 * UnityEngine.Random.Range ( 2, 10 );
            }
            
            avt.operandA = operandA;
            avt.operandB = operandB;
            avt.result = operandA * operandB;
            avt.operationSign = A102StatementGenerator.OperationSign.Mult;
            avt.text = operandA + " x " + operandB;
            return avt;
        }
        
        public A102GeneratorPack11(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
