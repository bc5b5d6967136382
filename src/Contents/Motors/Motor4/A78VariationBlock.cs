/*
 * Builds a 3x2 subtraction-matching statement: three distinct results are drawn, each is passed to
 * the shared OperationGenerator to get a subtraction, and every operation is placed above its
 * result. The variation key sets the result range, the generator's parameter template and whether
 * carrying is required. Generation sets the generator's parameter type and parameter string before
 * each Generate call, so it depends on that shared generator state.
 */
using UnityEngine;
using System.Collections.Generic;
using static Utils.UtilFunctions;

namespace Contents.Motors.Motor4
{
    public class A78VariationBlock : M4VariationBlock
    {
        private const int NUM_COLUMNS = 3;
        private const int NUM_ROWS = 2;
        /// <summary>
        /// Equals NUM_COLUMNS * NUM_ROWS: one operation and one result per column.
        /// </summary>
        private const int TOTAL_ELEMENTS = 6;
        private const string STATEMENT_ID = "S826";
        private const int MAX_ITERATIONS = 100;
        private const int TEXT_SIZE = 70;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            Motor4Controller.Statement statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(NUM_COLUMNS, NUM_ROWS),
                _relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x3),
                _textSize = TEXT_SIZE
            };

            List<Motor4Controller.OperandStruct> operations = new List<Motor4Controller.OperandStruct>();

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);
            Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatResta;

            List<int> results = new List<int>();

            Vector2Int resultRange;
            string operationGeneratorParameters;
            // Generated operations are accepted only when their isPortant flag equals this value,
            // so the variations from "69" to "71" keep only operations that need carrying.
            bool valueCarryover = false;

            switch (variation)
            {
                case "65":
                    {
                        resultRange = new Vector2Int(1, 7);
                        // {0} is later replaced with each drawn result through string.Format.
                        operationGeneratorParameters = "{0}-2-1-11";
                        break;
                    }
                case "66":
                    {
                        resultRange = new Vector2Int(1, 16);
                        operationGeneratorParameters = "{0}-2-3-22";
                        break;
                    }
                case "67":
                    {
                        resultRange = new Vector2Int(20, 48);
                        operationGeneratorParameters = "{0}-2-3-52";
                        break;
                    }
                case "68":
                    {
                        resultRange = new Vector2Int(50, 95);
                        operationGeneratorParameters = "{0}-2-3-100";
                        break;
                    }
                case "69":
                    {
                        resultRange = new Vector2Int(1, 16);
                        operationGeneratorParameters = "{0}-2-3-22";
                        valueCarryover = true;
                        break;
                    }
                case "70":
                    {
                        resultRange = new Vector2Int(1, 48);
                        operationGeneratorParameters = "{0}-2-3-52";
                        valueCarryover = true;
                        break;
                    }
                case "71":
                    {
                        resultRange = new Vector2Int(1, 95);
                        operationGeneratorParameters = "{0}-2-3-100";
                        valueCarryover = true;
                        break;
                    }
                // Any unlisted key falls back to the same settings as "65".
                default:
                    {
                        resultRange = new Vector2Int(1, 7);
                        operationGeneratorParameters = "{0}-2-1-11";
                        break;
                    }
            }

            int iterations;
            while (results.Count < NUM_COLUMNS)
            {
                // The +1 makes the upper bound reachable, because the integer Random.Range
                // excludes it; results are kept distinct, so each range must hold at least three
                // values.
                int uniqueResult = UnityEngine.Random.Range(resultRange.x, resultRange.y + 1);
                if (!results.Contains(uniqueResult))
                {
                    results.Add(uniqueResult);
                }
            }

            // The retry counter is shared by all results and is reset only after it passes
            // MAX_ITERATIONS.
            iterations = 0;

            for (int i = 0; i < results.Count; i++)
            {
                Dependencies.OperationGenerator._parameters = string.Format(operationGeneratorParameters, results[i]);

                for (int j = 0; j < 1; j++)
                {
                    OperationGenerator.OperationsValors op = (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();
                    Motor4Controller.OperandStruct opCompare = new Motor4Controller.OperandStruct(op.operands[0], op.operands[1]);
                    // Retries while the operand pair is already used or the carry flag does not
                    // match. Once the cap is passed, the loop logs and keeps the last operation,
                    // even if it still fails these checks.
                    while (operations.Contains(opCompare) || op.isPortant != valueCarryover)
                    {
                        op = (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();
                        opCompare = new Motor4Controller.OperandStruct(op.operands[0], op.operands[1]);
                        iterations++;
                        if (iterations > MAX_ITERATIONS)
                        {
                            iterations = 0;
                            Debug.Log(ColorText("Too many iterations. Generator needs to be redone", Color.red));
                            break;
                        }
                    }
                    // operations[i] is built from results[i], so the layout below can pair them by
                    // index.
                    operations.Add(opCompare);
                }
            }

            int opIndex = 0;
            int resultIndex = 0;
            // Results go to positions 1, 3 and 5, and operations go to 0, 2 and 4, so position 2k
            // holds operation k and 2k+1 holds its result.
            int resultPos = 1;

            for (int i = 0; i < TOTAL_ELEMENTS; i++)
            {
                statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            for (int i = 0; i < TOTAL_ELEMENTS; i++)
            {
                if (i == resultPos)
                {
                    statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(results[resultIndex].ToString(), null);
                    resultPos += 2;
                    resultIndex++;
                }
                else
                {
                    // Shown as "first-second"; each operand is converted with NumberToString.
                    statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(NumberToString(operations[opIndex].FirstOperand) + '-' + NumberToString(operations[opIndex].SecondOperand), null);
                    opIndex++;
                }
            }

            return statement;
        }
    }
}
