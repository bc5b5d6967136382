/*
 * Produces square-root problems for every category through GenerateSquares, with the operation
 * typed as written until GenerateStatement overwrites the type.
 */
namespace Contents.AppletControllers.A102
{
    public class A102GeneratorPack23 : A102BaseStatementGenerator
    {
        public override A102StatementGenerator.Operation GenerateCalculatorOperation()
        {
            avt = GenerateSquares();

            return avt;
        }

        private A102StatementGenerator.Operation GenerateSquares()
        {
            // Cada op en un pack primaveral es una raíz cuadrada
            // el operando es la raíz
            // el resultado también pero el texto no es necesario
            var operand = UnityEngine.Random.Range(2, 10);
            // The square goes into operandA, and the root goes into operandB and result; e.g. root
            // 5 gives operandA 25 and result 5. The empty text is not shown, because the panel
            // draws square roots with a widget.
            var operandSquare = operand * operand;
            var result = operandSquare;
            avt.operandA = result;
            avt.operandB = operand;
            avt.result = operand;
            avt.text = "";
            avt.operationSign = A102StatementGenerator.OperationSign.Sqrt;
            avt.operationMath = A102StatementGenerator.OperationMath.Sqrt;
            avt.type = A102StatementGenerator.OperationType.Write;

            return avt;
        }
        public override A102StatementGenerator.Operation GenerateWriteOperation()
        {
            avt = GenerateSquares();

            return avt;
        }
		
        public override A102StatementGenerator.Operation GenerateMentalOperation()
        {
            avt = GenerateSquares();

            return avt;
        }

        public A102GeneratorPack23(bool randomizeOptions, bool hasTutorial, A102StatementGenerator.OperationType missingOperation)
            : base(randomizeOptions, hasTutorial, missingOperation) { }
    }
}
