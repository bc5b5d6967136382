/*
 * Returns the inherited operation untouched from the calculator, written and mental generators
 * alike. No operands, result, text or sign are written into it here.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack9 : A102BaseStatementGenerator
    {
        #region Public Methods

        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            return operation;
        }

        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            return operation;
        }

        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            return operation;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Hands the options directly to the base generator and stores nothing itself.
        /// </summary>
        public A102GeneratorPack9(
            bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation)
        {
        }

        #endregion
    }
}
