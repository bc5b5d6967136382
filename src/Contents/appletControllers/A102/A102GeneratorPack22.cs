/*
 * Produces power problems in which operandA holds the exponent and operandB holds the base, with
 * the result built by repeated multiplication. The write category is unused. The generator list
 * gives this pack MissingOperation Write, so GenerateStatement skips that category.
 */
using UnityEngine;
using static Contents.AppletControllers.A102.A102StatementGenerator;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack22 : A102BaseStatementGenerator
    {
        public A102GeneratorPack22(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        public override Operation GenerateCalculatorOperation()
        {
            var baseNumber = Random.Range(3, 9);
            var exponent = Random.Range(4, 6);

            // The second calculator call in a statement uses a base of 15 to 24, skipping 20, with
            // exponent 2 or 3. The first call uses a base of 3 to 8 with exponent 4 or 5.
            if (CalculatorUsed)
            {
                do
                {
                    baseNumber = Random.Range(15, 25);
                    exponent = Random.Range(2, 4);
                } while (baseNumber%10 == 0);
            }


            avt.operandA = exponent;
            avt.operandB = baseNumber;

            int result = baseNumber;


            // Multiplies exponent - 1 more times; e.g. base 4 with exponent 5 gives 1024, and the
            // largest first-call case, 8 to the 5th, is 32768.
            for (int i = 1; i < exponent; i++)
            {

                result *= baseNumber;
                
            }
            avt.result = result;

            avt.operationSign = OperationSign.Pow;

            avt.text =  baseNumber.ToString() +"<sup>" +exponent.ToString() + "</sup>";
            CalculatorUsed = true;

            return avt;
        }

        //Este programa no se utiliza en este paquete
        public override Operation GenerateWriteOperation()
        {
            return new Operation();
        }

        public override Operation GenerateMentalOperation()
        {
            var baseNumber = Random.Range(2, 11);
            var exponent = 2;

            var challenge = Random.value;

            // The quarters of Random.value pick one of four shapes: tens from 20 to 90 squared, 2
            // or 3 cubed, 10 to the 3rd through 6th, or the default base of 2 to 10 squared.
            if(challenge > (1f/4f)*3f)
            {
                baseNumber = 10 * Random.Range(2, 10);
                exponent = 2;

            }else if(challenge > (1f / 4f) * 2f)
            {
                baseNumber = Random.Range(2, 4);
                exponent = 3;

            }
            else if (challenge > (1f / 4f))
            {
                baseNumber = 10;
                exponent = Random.Range(3, 7);
            }

            avt.operandA = exponent;
            avt.operandB = baseNumber;

            int result = baseNumber;


            for (int i = 1; i < exponent; i++)
            {
                result *= baseNumber;
            }

            avt.result = result;

            avt.operationSign = OperationSign.Pow;

            avt.text = baseNumber.ToString() + "<sup>" + exponent.ToString() + "</sup>";
            // Sets the flag that GenerateCalculatorOperation reads, so a calculator call that
            // follows a mental one in the same statement takes the 15 to 24 branch.
            CalculatorUsed = true;

            return avt;
        }

       
    }
}
