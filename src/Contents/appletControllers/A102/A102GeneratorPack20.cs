/*
 * Produces squaring problems whose text uses a TextMeshPro superscript tag. operandA holds the
 * base and operandB holds the exponent 2. The three categories differ only in the range of the
 * base.
 */
using UnityEngine;
using static Contents.AppletControllers.A102.A102StatementGenerator;


namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack20 : A102BaseStatementGenerator
    {
        public A102GeneratorPack20(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            var reason = 2;
            var operand2 = Random.Range(5, 10);
            var tops = Random.Range(6, 10);
            // The base has units 5 to 9, tens 6 to 9 and an optional hundred, so it runs 65 to
            // 199; e.g. 176 squared is 30976.
            var operand1 = Random.Range(0, 2) * 100 + tops * 10 + operand2;

            avt.operandA = operand1;
            avt.operandB = reason;

            avt.result = operand1 * operand1;
            avt.operationSign = OperationSign.Pow;
            avt.text = operand1.ToString() + "<sup>" + reason.ToString() + "</sup>";

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            var reason = 2;
            var operand2 = Random.Range(1, 6);
            var tops = Random.Range(2, 6);
            // The base runs 21 to 55 and never has zero units; e.g. 34 squared is 1156.
            var operand1 = tops * 10 + operand2;

            avt.operandA = operand1;
            avt.operandB = reason;

            avt.result = operand1 * operand1;
            avt.operationSign = OperationSign.Pow;
            avt.text = operand1.ToString() + "<sup>" + reason.ToString() + "</sup>";
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var reason = 2;



            var operand1 = Random.Range(2, 11);

            // About a third of the time the base becomes a multiple of ten from 20 to 90, e.g. 70
            // squared is 4900; otherwise it stays 2 to 10.
            if (Random.value > 0.666f)
            {
                operand1 = 10 * Random.Range(2, 10);
            }
            avt.operandA = operand1;
            avt.operandB = reason;

            avt.result = operand1 * operand1;
            avt.operationSign = OperationSign.Pow;
            avt.text = operand1.ToString() + "<sup>" + reason.ToString() + "</sup>";
            return avt;
        }
    }
}
