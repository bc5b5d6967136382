/*
 * Chooses the helper generator on every call from one Random.value draw rather than from call
 * order. Each method first builds a default statement and replaces it when the draw falls in a
 * higher band. The inherited Used flags are set here, but these choices depend only on the draw.
 */
using UnityEngine;


using static Contents.AppletControllers.A102.A102StatementGenerator;
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack18 : A102BaseStatementGenerator
    {
        public A102GeneratorPack18(bool randomizeOptions, bool hasTutorial, OperationType missingOperation) : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }
        public override Operation GenerateCalculatorOperation()
        {
            var sort = Random.value;
            // The draw is split into bands of about a third each. Above 0.666 picks Pack5, above
            // 0.333 picks Pack10, and otherwise the Pack12 division is kept; e.g. a draw of 0.5
            // selects Pack10.
            avt = new A102GeneratorPack12(false, false, OperationType.None).GenerateCalculatorOperation();

            if (sort > 0.666f)
            {
                avt = new A102GeneratorPack5(false, false, OperationType.None).GenerateCalculatorOperation();
            }
            else if (sort > 0.333f)
            {
                avt = new A102GeneratorPack10(false, false, OperationType.None).GenerateCalculatorOperation();
            }


            CalculatorUsed = true;

            return avt;
        }

        public override Operation GenerateWriteOperation()
        {
            var sort = Random.value;
            avt = new A102GeneratorPack12(false, false, OperationType.None).GenerateWriteOperation();
            // Uses four quarter bands: above 0.75 gives Pack5, above 0.5 gives Pack10, above 0.25
            // gives Pack6, and 0.25 or less keeps the Pack12 statement.
            if (sort > (1f / 4f) * 3f)
            {
                avt = new A102GeneratorPack5(false, false, OperationType.None).GenerateWriteOperation();
            }
            else if ( sort > (1f / 4f) * 2f){
                avt = new A102GeneratorPack10(false, false, OperationType.None).GenerateWriteOperation();
            }
            else if (sort > (1f / 4f))
            {
                avt = new A102GeneratorPack6(false, false, OperationType.None).GenerateWriteOperation();
            }

            WriteUsed = true;
            return avt;
        }

        public override Operation GenerateMentalOperation()
        {
            var sort = Random.value;
            avt = new A102GeneratorPack6(false, false, OperationType.None).GenerateMentalOperation();
            // Above 0.666 gives Pack5, above 0.333 gives Pack10, and otherwise the Pack6 statement
            // made first is kept.
            if (sort > 0.666f)
            {
                avt = new A102GeneratorPack5(false, false, OperationType.None).GenerateMentalOperation();
            }
            else if (sort > 0.333f)
            {
                avt = new A102GeneratorPack10(false, false, OperationType.None).GenerateMentalOperation();
            }

            MentalUsed = true;

            return avt;
        }
    }
}
