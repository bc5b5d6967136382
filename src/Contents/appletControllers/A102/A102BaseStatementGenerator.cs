/*
 * Abstract base for the per-pack generators that the statement generator asks for calculator,
 * written and mental operations. Each pack fills the shared avt struct and returns it. The Used
 * flags let a pack answer a second call for the same category differently until ResetGenerator
 * clears them, and GenerateStatement clears them before each statement.
 */
namespace Contents.AppletControllers.A102
{
    public abstract class A102BaseStatementGenerator
    {

        public bool RandomizeOptions;
        protected A102StatementGenerator.Operation avt;
        /// <summary>
        /// Returns a reference to avt, so writes through it change the stored struct rather than a
        /// copy.
        /// </summary>
        protected ref A102StatementGenerator.Operation operation => ref avt;
        public A102StatementGenerator.OperationType MissingOperation;
        public int[] OperationOrder;
        public bool HasTutorial;
        protected bool CalculatorUsed;
        protected bool MentalUsed;
        protected bool WriteUsed;

        public abstract A102StatementGenerator.Operation GenerateCalculatorOperation();

        public abstract A102StatementGenerator.Operation GenerateWriteOperation();

        public abstract A102StatementGenerator.Operation GenerateMentalOperation();

        protected A102BaseStatementGenerator(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType operationType = A102StatementGenerator.OperationType.None)
        {
            RandomizeOptions = randomizeOptions;
            MissingOperation = operationType;
            avt = new A102StatementGenerator.Operation();
            CalculatorUsed = false;
            MentalUsed = false;
            WriteUsed = false;
            HasTutorial = hasTutorial;
        }

        public void ResetGenerator()
        {
            CalculatorUsed = false;
            MentalUsed = false;
            WriteUsed = false;
        }
    }
}
