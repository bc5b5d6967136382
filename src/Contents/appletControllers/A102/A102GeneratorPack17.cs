/*
 * Gives each mode a fixed order. A method's first call returns a statement from
 * A102GeneratorPack11, and once that method's inherited flag is set, calls return an exact
 * division from A102GeneratorPack13. Each call builds new helper generators with no randomized
 * options, no tutorial and OperationType.None.
 */
using UnityEngine;


using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack17 : A102BaseStatementGenerator
    {
        public A102GeneratorPack17(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            // Pack11 always runs; when CalculatorUsed is already true, its result is dropped in
            // favour of Pack13's.
            avt = new A102GeneratorPack11(false, false, OperationType.None).GenerateCalculatorOperation();

            if (CalculatorUsed)
            {
                avt = new A102GeneratorPack13(false, false, OperationType.None).GenerateCalculatorOperation();
            }


            // The flag is set after the choice, so the first call still returns the Pack11
            // statement.
            CalculatorUsed = true;

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            avt = new A102GeneratorPack11(false, false, OperationType.None).GenerateWriteOperation();

            if (WriteUsed)
            {
                avt = new A102GeneratorPack13(false, false, OperationType.None).GenerateWriteOperation();
            }

            WriteUsed = true;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            avt = new A102GeneratorPack11(false, false, OperationType.None).GenerateMentalOperation();

            if (MentalUsed)
            {
                avt = new A102GeneratorPack13(false, false, OperationType.None).GenerateMentalOperation();
            }

            MentalUsed = true;

            return avt;
        }
    }
}
