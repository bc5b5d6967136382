/*
 * Gives each mode a fixed order. A method's first call returns an addition from
 * A102GeneratorPack2, and once that method's inherited CalculatorUsed, WriteUsed or MentalUsed
 * flag is set, calls return a subtraction from A102GeneratorPack3. The three flags are separate,
 * so each mode switches on its own.
 */
using UnityEngine;

using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack14 : A102BaseStatementGenerator
    {
        public A102GeneratorPack14(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            // A fresh Pack2 generator with no randomized options, no tutorial and
            // OperationType.None always runs first; when the flag is already set, its result is
            // replaced.
            avt = new A102GeneratorPack2(false, false, OperationType.None).GenerateCalculatorOperation();

            if (CalculatorUsed)
            {
                avt = new A102GeneratorPack3(false, false, OperationType.None).GenerateCalculatorOperation();
            }

            // The flag is set only after the choice, so the call that sets it still returns the
            // Pack2 addition.
            CalculatorUsed = true;

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            avt = new A102GeneratorPack2(false, false, OperationType.None).GenerateWriteOperation();

            if (WriteUsed)
            {
                avt = new A102GeneratorPack3(false, false, OperationType.None).GenerateWriteOperation();
            }

            WriteUsed = true;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            avt = new A102GeneratorPack2(false, false, OperationType.None).GenerateMentalOperation();

            if (MentalUsed)
            {
                avt = new A102GeneratorPack3(false, false, OperationType.None).GenerateMentalOperation();
            }

            MentalUsed = true;

            return avt;
        }
    }
}
