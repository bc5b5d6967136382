/*
 * Produces square-root problems with the square in operandA and 0 in operandB. The root is
 * recovered with Mathf.Sqrt, which is exact for these small perfect squares.
 */
using UnityEngine;
using static Contents.AppletControllers.A102.A102StatementGenerator;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack23 : A102BaseStatementGenerator
    {
        public A102GeneratorPack23(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

      
        public override Operation GenerateCalculatorOperation()
        {
            int number;


            // Draws roots 15 to 34 until the square does not end in 0, which rejects only 20 and
            // 30; e.g. 23 gives 529 and result 23.
            do
            {
                number = Random.Range(15, 35);
                number = number * number;
            } while (number%10==0);
            avt.operandA = number;
            avt.operandB = 0;
            avt.result = (int)Mathf.Sqrt(number);
            avt.text = " ¹ " +number.ToString();

            avt.operationSign = OperationSign.Sqrt;
            avt.operationMath = OperationMath.Sqrt;

            CalculatorUsed = true;

            return avt;
        }

        // este paquete no se utiliza en el la etapa de escritura
        public override Operation GenerateWriteOperation()
        {
            // Returns avt as it was last filled. The generator list gives this pack
            // MissingOperation Write, so GenerateStatement never calls this method.
            return avt;
        }


        public override Operation GenerateMentalOperation()
        {
            int number = Random.Range(2, 11);
            number = number * number;
            
            avt.operandA = number;
            avt.operandB = 0;
            avt.result = (int)Mathf.Sqrt(number);
            avt.text = " ¹ " + number.ToString();

            avt.operationSign = OperationSign.Sqrt;
            avt.operationMath = OperationMath.Sqrt;

            MentalUsed = true;

            return avt;
        }

    }
}
