/*
 * Serves a fixed set of six addition and subtraction problems, two per category. The first call
 * for a category returns its sum, and every later call returns its difference until ResetGenerator
 * clears the Used flags. The generator list builds this pack with RandomizeOptions false, so
 * GenerateStatement places the results by OperationOrder instead of shuffling them.
 */
using UnityEngine;
using static Contents.AppletControllers.A102.A102StatementGenerator;

namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack21 : A102BaseStatementGenerator
    {
        public A102GeneratorPack21(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
            // GenerateStatement copies slot i to position OperationOrder[i]. The operation made
            // first therefore ends up second, and the sixth one ends up first.
            OperationOrder = new int[] { 1, 3, 5, 2, 4, 0 };
        }
        public override Operation GenerateCalculatorOperation()
        {
            avt.operandA = 435;
            avt.operandB = 177;
            avt.result = 612;
            avt.text = 435.ToString() + " + " + 177.ToString();
            avt.operationSign = OperationSign.Sum;

            // The flag switches the second call to the subtraction, so the two calculator
            // operations have different operands and pass the duplicate check.
            if (CalculatorUsed)
            {

                avt.operandA = 805;
                avt.operandB = 467;
                avt.result = 338;
                avt.text = 805.ToString() + " - " + 467.ToString();
                avt.operationSign = OperationSign.Rest;
            }

            CalculatorUsed = true;

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            avt.operandA = 471;
            avt.operandB = 365;
            avt.result = 836;
            avt.text = 471.ToString() + " + " + 365.ToString();
            avt.operationSign = OperationSign.Sum;

            if (WriteUsed)
            {
                avt.operandA = 962;
                avt.operandB = 145;
                avt.result = 817;
                avt.text = 962.ToString()+ " - "+ 145.ToString();
                avt.operationSign = OperationSign.Rest;
            }

            WriteUsed = true;

            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            avt.operandA = 458;
            avt.operandB = 199;
            avt.result = 657;
            avt.text = 458.ToString() + " + " + 199.ToString();
            avt.operationSign = OperationSign.Sum;

            if (MentalUsed)
            {
                avt.operandA = 876;
                avt.operandB = 874;
                avt.result = 2;
                avt.text = 876.ToString() + " - " + 874.ToString();
                avt.operationSign = OperationSign.Rest;
            }

            MentalUsed = true;

            return avt;
        }
    }
}
