/*
 * Builds a four-option subtraction question for variations 74 to 80. It asks the shared operation
 * generator for four operations with different seed numbers whose isPortant flag matches the
 * variation. Each option shows one operation's difference, and one of those operations is printed
 * as "a op b = ?" in the additional statement text. The generator is configured through its
 * _parameterType and _parameters fields, so both must be set before each Generate call.
 * ResetStatement reactivates all answer buttons.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A80VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "74":
                case "75":
                case "76":
                case "77":
                case "78":
                case "79":
                case "80":
                    // The parameter type is set once and serves all four Generate calls in the
                    // loop below; only _parameters changes from call to call.
                    Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatResta;
                    OperationGenerator.OperationsValors[] operationsVals = new OperationGenerator.OperationsValors[4];

                    Dependencies.MotorController.SetTextSize(100, 100);

                    int number = 0;
                    List<int> responses = new List<int>();
                    List<int> numbers = new List<int>();
                    int intial;
                    int end;
                    bool isUpTen = false;
                    // Only the upper bound and isUpTen vary. Random.Range with ints excludes its
                    // maximum, so variation 74 draws seeds from 1 to 9 and variation 80 from 1 to
                    // 99.
                    switch (variationId)
                    {
                        case "74":
                        default:
                            intial = 1;
                            end = 10;
                            break;
                        case "75":
                            intial = 1;
                            end = 20;
                            break;
                        case "76":
                            intial = 1;
                            end = 50;
                            break;
                        case "77":
                            intial = 1;
                            end = 100;
                            break;
                        case "78":
                            intial = 1;
                            end = 20;
                            isUpTen = true;
                            break;
                        case "79":
                            intial = 1;
                            end = 50;
                            isUpTen = true;
                            break;
                        case "80":
                            intial = 1;
                            end = 100;
                            isUpTen = true;
                            break;
                    }

                    int ops = 0;
                    // An operation is kept only when its isPortant flag equals isUpTen, so the
                    // loop runs until four matching operations with different seeds are found. A
                    // rejected result stays in its array slot until the next try overwrites it.
                    while (responses.Count < 4)
                    {
                        int tries = 0;
                        // responses never holds more than four entries, so this condition always
                        // holds. The loop ends only on the break, once a seed not already in
                        // numbers is drawn.
                        while (responses.Count < 20)
                        {
                            number = UnityEngine.Random.Range(intial, end);
                            if (!numbers.Contains(number))
                            {
                                break;
                            }
                            tries++;
                        }

                        // The seed and the variation's end form the parameter string, e.g. seed 7
                        // in variation 75 gives "7-2-1-20".
                        Dependencies.OperationGenerator._parameters = string.Format("{0}-2-1-" + end, number);

                        // numbers and responses grow together, so numbers.Count here and
                        // responses.Count in the check below point at the same slot.
                        operationsVals[numbers.Count] = Dependencies.OperationGenerator.Generate() as OperationGenerator.OperationsValors;

                        if (operationsVals[responses.Count].isPortant == isUpTen)
                        {
                            responses.Add(1);
                            numbers.Add(number);
                        }

                        ops++;
                    }
                    

                    // Each option shows operands[0] minus operands[1] of its operation, e.g.
                    // operands 15 and 8 give "7".
                    statement._OP1Text = (operationsVals[0].operands[0] - operationsVals[0].operands[1]).ToString();
                    statement._OP2Text = (operationsVals[1].operands[0] - operationsVals[1].operands[1]).ToString();
                    statement._OP3Text = (operationsVals[2].operands[0] - operationsVals[2].operands[1]).ToString();
                    statement._OP4Text = (operationsVals[3].operands[0] - operationsVals[3].operands[1]).ToString();

                    Dependencies.MotorController.SetStatementText("S324");
                    // Random.Range(1, 5) yields 1 to 4 and picks the correct option. Two of the
                    // other three options are flagged as discarded, leaving one wrong option
                    // unflagged: for 3, options 2 and 4 are flagged and option 1 is not.
                    int rnd = UnityEngine.Random.Range(1, 5);
                    
                    switch (rnd)
                    {
                        case 1:
                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 2:
                            statement._OP2Correcta = true;
                            statement._OP1EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 3:

                            statement._OP3Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            break;
                        case 4:
                            statement._OP4Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                    }

                    number = numbers[rnd - 1];
                    // The prompt shows the operands and operator of the operation behind the
                    // correct option, so its answer is exactly that option's text.
                    Dependencies.Resources.AdditionalStatementText.text = string.Format("{0} {1} {2} = ?", operationsVals[rnd - 1].operands[0], operationsVals[rnd - 1].operation, operationsVals[rnd - 1].operands[1]);
                    break;
            }
            return statement;
        }

        /// <summary>
        /// Reactivates every answer button before the next statement is shown.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
        }
    }
}
