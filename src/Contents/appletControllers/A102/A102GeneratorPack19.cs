/*
 * Chooses the helper generator for each call from one Random.value draw rather than from call
 * order. Every method first builds a default statement and replaces it when the draw lands in a
 * higher band. The inherited Used flags are set here but play no part in these choices.
 */
using UnityEngine;


using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack19 : A102BaseStatementGenerator
    {
        public A102GeneratorPack19(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            var sort = Random.value;
            avt = new A102GeneratorPack7(false, false, OperationType.None).GenerateCalculatorOperation();

            // Above 0.666 gives Pack11, above 0.333 gives the Pack13 division, and 0.333 or less
            // keeps Pack7; e.g. a draw of 0.2 returns the Pack7 statement.
            if (sort > 0.666f)
            {
                avt = new A102GeneratorPack11(false, false, OperationType.None).GenerateCalculatorOperation();
            }
            else if (sort > 0.333f)
            {
                avt = new A102GeneratorPack13(false, false, OperationType.None).GenerateCalculatorOperation();
            }


            CalculatorUsed = true;

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            var sort = Random.value;
            avt = new A102GeneratorPack6(false, false, OperationType.None).GenerateWriteOperation();
            // Uses quarter bands: above 0.75 gives Pack1, above 0.5 gives Pack13, above 0.25 gives
            // Pack7, and otherwise the Pack6 statement built first is kept.
            if (sort > (1f / 4f) * 3f)
            {
                avt = new A102GeneratorPack1(false, false, OperationType.None).GenerateWriteOperation();
            }
            else if (sort > (1f / 4f) * 2f)
            {
                avt = new A102GeneratorPack13(false, false, OperationType.None).GenerateWriteOperation();
            }
            else if (sort > (1f / 4f))
            {
                avt = new A102GeneratorPack7(false, false, OperationType.None).GenerateWriteOperation();
            }

            WriteUsed = true;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var sort = Random.value;
            avt = new A102GeneratorPack7(false, false, OperationType.None).GenerateMentalOperation();
            // Above 0.666 gives Pack6, above 0.333 gives Pack11, and otherwise the Pack7 default
            // is kept.
            if (sort > 0.666f)
            {
                avt = new A102GeneratorPack6(false, false, OperationType.None).GenerateMentalOperation();
            }
            else if (sort > 0.333f)
            {
                avt = new A102GeneratorPack11(false, false, OperationType.None).GenerateMentalOperation();
            }

            MentalUsed = true;

            return avt;
        }
    }
}
