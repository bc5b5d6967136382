/*
 * Builds the statement of six operations, or four, for a pack. InitializePack selects the pack's
 * generator from _generators by index and sizes the Operations array. GenerateStatement then walks
 * the chain of operation categories, asks the generator for one operation per category and rejects
 * duplicates. Finally it either shuffles the slots or puts them in the pack's fixed order.
 * InitializePack must run first, since GenerateStatement uses the _generator and _statement it
 * sets. The nested Operation struct is the value passed between the generators, this class and the
 * question panels.
 */
namespace Contents.AppletControllers.A102
{
    public class A102StatementGenerator : UnityEngine.MonoBehaviour
    {
        private const string EQUAL_SIGN = " = ";

        /// <summary>
        /// A value type, so returning it or storing it in an array copies it, and changes to one
        /// copy do not reach the others.
        /// </summary>
        public struct Operation
        {
            public int operandA;
            public int operandB;
            /// <summary>
            /// The expected answer. For square roots it is the root, and for the remainder packs it
            /// is the remainder.
            /// </summary>
            public int result;
            public A102StatementGenerator.OperationType type;
            public A102StatementGenerator.OperationSign operationSign;
            public A102StatementGenerator.OperationMath operationMath;
            public string text;
            /// <summary>
            /// Set by the question panel once the answer is given, right or wrong.
            /// </summary>
            public bool solved;
        }

        public enum OperationSign
        {
            Sum,
            Rest,
            Mult,
            Div,
            Sqrt,
            Pow,
        }

        public enum OperationType
        {
            Calculator, // 0
            Write, // 1
            Mental, // 2
            None
        }

        public enum OperationMath
        {
            Sum, // 0
            Rest, // 1
            Mult, // 2
            Div, // 3
            Sqrt, // 4
            Exp, // 5
        }

        private A102Controller.Statement _statement;
        /// <summary>
        /// Indexed by pack number. The first constructor flag is RandomizeOptions and the second is
        /// HasTutorial. Only packs 22 and 23 drop a category, the write one.
        /// </summary>
        private A102BaseStatementGenerator[] _generators = new A102BaseStatementGenerator[] {
            new A102GeneratorPack0(true, true, OperationType.None),
            new A102GeneratorPack1(true, true, OperationType.None),
            new A102GeneratorPack2(true, true, OperationType.None),
            new A102GeneratorPack3(true, true, OperationType.None),
            new A102GeneratorPack4(true, true, OperationType.None),
            new A102GeneratorPack5(true, true, OperationType.None),
            new A102GeneratorPack6(true, false, OperationType.None),
            new A102GeneratorPack7(true, false, OperationType.None),
            new A102GeneratorPack8(true, false, OperationType.None),
            new A102GeneratorPack9(true, false, OperationType.None),
            new A102GeneratorPack10(true, false, OperationType.None),
            new A102GeneratorPack11(true, false, OperationType.None),
            new A102GeneratorPack12(true, false, OperationType.None),
            new A102GeneratorPack13(true, false, OperationType.None),
            new A102GeneratorPack14(true, true, OperationType.None),
            new A102GeneratorPack15(true, true, OperationType.None),
            new A102GeneratorPack16(true, false, OperationType.None),
            new A102GeneratorPack17(true, false, OperationType.None),
            new A102GeneratorPack18(true, false, OperationType.None),
            new A102GeneratorPack19(true, false, OperationType.None),
            new A102GeneratorPack20(true, false, OperationType.None),
            new A102GeneratorPack21(false, false, OperationType.None),
            new A102GeneratorPack22(true, false, OperationType.Write),
            new A102GeneratorPack23(true, false, OperationType.Write)
        };
        
        private A102BaseStatementGenerator _generator;
        
        public A102Controller.Statement InitializePack(int currentPack)
        {
            _statement = new A102Controller.Statement();
            _generator = _generators[currentPack];
            // Four slots when the pack skips a category, otherwise six.
            _statement.Operations = new Operation[_generator.MissingOperation != 
                OperationType.None ? 4 : 6];
            _statement.MissingOperations = _generator.MissingOperation;
            _statement.HasTutorial = _generator.HasTutorial;
            return _statement;
        }

        public A102Controller.Statement GenerateStatement(MillionaireOperationCategory millionaireOperationType)
        {
            // Clears the Used flags so packs that vary the second call per category start over.
            _generator.ResetGenerator();
            // A fresh array each time, so ContainsOperation sees only this statement's operations.
            // Unfilled slots are default structs with both operands 0, and they also take part in
            // the comparison.
            _statement.Operations = new Operation[_generator.MissingOperation != 
                OperationType.None ? 4 : 6];
            var operation = new Operation();
            var currentType = millionaireOperationType;
            int j = 0;
            // Walks six links of the category chain from the given start. j counts only filled
            // slots, so with a missing category at least two of the six links must be skipped to
            // stay inside the four-slot array.
            for (var i = 0; i < 6; i++)
            {
                // A skipped category has its tile hidden and takes no slot.
                if (_generator.MissingOperation == currentType.OperationType)
                {
                    currentType.gameObject.SetActive(false);
                    currentType = currentType.NextOperation;
                    continue;
                }

                switch (currentType.OperationType)
                {
                    case OperationType.Calculator:
                        // Regenerates until the operand pair differs from every slot. The
                        // category's type overwrites whatever the generator set, and the equal
                        // sign is appended here rather than by the packs.
                        do
                        {
                            operation = _generator.GenerateCalculatorOperation();
                            operation.text += EQUAL_SIGN;
                            operation.type = OperationType.Calculator;
                        } while (ContainsOperation(_statement, operation));
                        currentType.gameObject.SetActive(true);
                        break;
                    case OperationType.Write:
                        do
                        {
                            operation = _generator.GenerateWriteOperation();
                            operation.text += EQUAL_SIGN;
                            operation.type = OperationType.Write;
                        } while (ContainsOperation(_statement, operation));
                        currentType.gameObject.SetActive(true);
                        break;
                    case OperationType.Mental:
                        do
                        {
                            operation = _generator.GenerateMentalOperation();
                            operation.text += EQUAL_SIGN;
                            operation.type = OperationType.Mental;
                        } while (ContainsOperation(_statement, operation));
                        currentType.gameObject.SetActive(true);
                        break;
                    // A category typed None ends up here and stores the previous operation value
                    // again.
                    default:
                        break;
                }

                _statement.Operations[j] = operation;
                currentType = currentType.NextOperation;
                j++;
            }
            
            if (_generator.RandomizeOptions)
            {
                // Hay que mezclar todas las operaciones
                Operation temp = new Operation();

                // Swaps each slot with a random slot anywhere in the array, itself included.
                for (var i = 0; i < _statement.Operations.Length; i++)
                {
                    temp = _statement.Operations[i];
                    var r = UnityEngine.Random.Range(0, _statement.Operations.Length);
                    _statement.Operations[i] = _statement.Operations[r];
                    _statement.Operations[r] = temp;
                }
            }
            else
            {
                // Hay que ordenar las operaciones
                Operation[] tempArray = new Operation[_statement.Operations.Length];
                for (int i = 0; i < _statement.Operations.Length; i++)
                {
                    // Slot i moves to position OperationOrder[i]. Packs built with
                    // RandomizeOptions false must set OperationOrder to hold each index of the
                    // array once, or positions stay default or fall out of range.
                    tempArray[_generator.OperationOrder[i]] = _statement.Operations[i];
                }
                _statement.Operations = tempArray;
            }

            return _statement;
        }

        private bool ContainsOperation(A102Controller.Statement statement, Operation operation)
        {
            var ret = false;
            for (var i = 0; i < statement.Operations.Length; i++)
            {
                var op = statement.Operations[i];
                // Two operations count as equal when both operands match, whatever their sign or
                // result.
                if (operation.operandA == op.operandA && operation.operandB == op.operandB)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }
    }
}
