/*
 * Builds a missing-operand question of the form "a op ? = total" for variations 83 to 96. The
 * variation picks a first operand, an addition or subtraction parameter type, a parameter string
 * and an upper bound. The shared operation generator is then called until it returns an operation
 * whose isPortant flag matches the variation. That operation's second operand is the correct
 * answer, placed in a random slot from 1 to 4, and three other distinct values below the bound
 * fill the remaining options. The generator's _parameterType and _parameters are both set before
 * Generate is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A82VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "83":
                case "84":
                case "85":
                case "86":
                case "87":
                case "88":
                case "89":
                case "90":
                case "91":
                case "92":
                case "93":
                case "94":
                case "95":
                case "96":

                    // These defaults serve the addition variations 83 to 89. isUpTen stays false
                    // unless a case sets it, and variations 90 to 96 replace both the parameter
                    // type and the parameter string.
                    bool isUpTen = false;
                    string parameters = "{0}-2";
                    int operand = 0;
                    int end = 0;
                    OperationGenerator.ParameterType paramType = OperationGenerator.ParameterType.ResultatSuma;
                    Dependencies.MotorController.SetTextSize(100, 100);

                    
                    switch (variationId)
                    {
                        // Random.Range with ints excludes its maximum, so variation 83 picks the
                        // first operand from 7 to 10 and variation 84 from 13 to 19.
                        case "83":
                        default:
                            operand = UnityEngine.Random.Range(7, 11);
                            isUpTen = true;
                            end = 10;
                            break;
                        case "84":
                            operand = UnityEngine.Random.Range(13, 20);
                            end = 20;
                            break;
                        case "85":
                            operand = UnityEngine.Random.Range(23, 50);
                            end = 50;
                            break;
                        case "86":
                            operand = UnityEngine.Random.Range(53, 100);
                            end = 100;
                            break;
                        case "87":
                            operand = UnityEngine.Random.Range(10, 16);
                            isUpTen = true;
                            end = 16;
                            break;
                        case "88":
                            // i < i + 1 holds until i overflows, so in practice the loop runs
                            // until the break. Operands from 24 to 45 always have two digits, and
                            // one is kept only when its units digit is below 6: 37 is drawn again,
                            // while 34 is kept.
                            for (int i = 0; i < i + 1; i++)
                            {
                                operand = UnityEngine.Random.Range(24, 46);
                                if (int.Parse(operand.ToString()[1].ToString()) < 6)
                                {
                                    break;
                                }
                            }
                            isUpTen = true;
                            end = 50;
                            break;
                        case "89":
                            // Same rule over 54 to 95: the units digit must be 0 to 5.
                            for (int i = 0; i < i + 1; i++)
                            {
                                operand = UnityEngine.Random.Range(54, 96);
                                if (int.Parse(operand.ToString()[1].ToString()) < 6)
                                {
                                    break;
                                }
                            }
                            isUpTen = true;
                            end = 100;
                            break;
                        case "90":
                            // Subtraction variations use a longer parameter string whose fixed
                            // parts differ per bound; the operand fills the {0} slot.
                            operand = UnityEngine.Random.Range(1, 5);
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            parameters = "{0}-2-5-10";
                            end = 10;
                            break;
                        case "91":
                            operand = UnityEngine.Random.Range(1, 6);

                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            parameters = "{0}-2-10-20";
                            end = 20;
                            break;
                        case "92":
                            operand = UnityEngine.Random.Range(1, 25);
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            parameters = "{0}-2-10-50";
                            end = 50;
                            break;
                        case "93":
                            operand = UnityEngine.Random.Range(1, 45);
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            parameters = "{0}-2-10-100";
                            end = 100;
                            break;
                        case "94":
                            // The digit tested is the only digit for one-digit operands and the
                            // units digit otherwise. The operand is kept only when that digit is 5
                            // or more, so over 1 to 9 only 5 to 9 survive.
                            for (int i = 0; i < i + 1; i++)
                            {
                                operand = UnityEngine.Random.Range(1, 10);
                                if (int.Parse(operand.ToString()[operand.ToString().Length == 1 ? 0 : 1].ToString()) > 4)
                                {
                                    break;
                                }
                            }
                            
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            isUpTen = true;
                            parameters = "{0}-2-10-20";
                            end = 20;
                            break;
                        case "95":
                            // Same rule over 1 to 24: 23 is drawn again because its units digit is
                            // 3, while 18 is kept.
                            for (int i = 0; i < i + 1; i++)
                            {
                                operand = UnityEngine.Random.Range(1, 25);
                                if (int.Parse(operand.ToString()[operand.ToString().Length == 1 ? 0 : 1].ToString()) > 4)
                                {
                                    break;
                                }
                                
                            }
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            isUpTen = true;
                            parameters = "{0}-2-10-50";
                            end = 50;
                            break;
                        case "96":
                            // Same rule over 1 to 49.
                            for (int i = 0; i < i + 1; i++)
                            {
                                operand = UnityEngine.Random.Range(1, 50);
                                if (int.Parse(operand.ToString()[operand.ToString().Length == 1 ? 0 : 1].ToString()) > 4)
                                {
                                    break;
                                }
                                
                            }
                            paramType = OperationGenerator.ParameterType.ResultatResta;
                            isUpTen = true;
                            parameters = "{0}-2-10-100";
                            end = 100;
                            break;
                    }


                    // The parameter type is applied only after the variation switch, because the
                    // subtraction cases overwrite the addition default.
                    Dependencies.OperationGenerator._parameterType = paramType;
                    OperationGenerator.OperationsValors[] operationsVals = new OperationGenerator.OperationsValors[4];
                    List<int> numbers = new List<int>();

                    // Formatting fills {0} with the operand, e.g. operand 8 with "{0}-2" gives
                    // "8-2". The same string serves every Generate call in the loop below.
                    Dependencies.OperationGenerator._parameters = string.Format(parameters, operand);
                    int tries = 0;
                    // Only slot 0 is filled. numbers is empty at the first check, so the first
                    // operation whose isPortant flag matches isUpTen is accepted.
                    while (numbers.Count < 1)
                    {
                        operationsVals[numbers.Count] = Dependencies.OperationGenerator.Generate() as OperationGenerator.OperationsValors;
                        if (!numbers.Contains(operationsVals[numbers.Count].operands[1]) && operationsVals[numbers.Count].isPortant == isUpTen)
                        {
                            numbers.Add(operationsVals[numbers.Count].operands[1]);
                        }

                        // After 102 calls the loop stops even without a match, and slot 0 keeps
                        // the last generated operation.
                        if (tries > 100)
                        { break; }
                        
                        tries++;
                    }

                    Dependencies.MotorController.SetStatementText("S829");

                    // Three distractors are drawn from 0 to end - 1. Each is redrawn until it
                    // differs from the earlier distractors and from the correct second operand, so
                    // all four options are distinct.
                    List<int> responses = new List<int>();
                    int rstNumber = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        rstNumber = UnityEngine.Random.Range(0, end);
                        while (responses.Contains(rstNumber) || rstNumber == operationsVals[0].operands[1])
                        {
                            rstNumber = UnityEngine.Random.Range(0, end);
                        }
                        responses.Add(rstNumber);
                    }

                    // Random.Range(1, 5) yields 1 to 4, the option that shows the correct second
                    // operand. The distractors fill the other options in order, and two of the
                    // three wrong options are flagged as discarded.
                    int rnd = UnityEngine.Random.Range(1, 5);
                    switch (rnd)
                    {
                        case 1:
                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;

                            statement._OP1Text = operationsVals[0].operands[1].ToString();
                            statement._OP2Text = responses[0].ToString();
                            statement._OP3Text = responses[1].ToString();
                            statement._OP4Text = responses[2].ToString();

                            break;
                        case 2:
                            statement._OP2Correcta = true;
                            statement._OP1EsDescarta = true;
                            statement._OP3EsDescarta = true;

                            statement._OP1Text = responses[0].ToString();
                            statement._OP2Text = operationsVals[0].operands[1].ToString();
                            statement._OP3Text = responses[1].ToString();
                            statement._OP4Text = responses[2].ToString();
                            break;
                        case 3:
                            statement._OP3Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP4EsDescarta = true;

                            statement._OP1Text = responses[0].ToString();
                            statement._OP2Text = responses[1].ToString();
                            statement._OP3Text = operationsVals[0].operands[1].ToString();
                            statement._OP4Text = responses[2].ToString();
                            break;
                        case 4:
                            statement._OP4Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;

                            statement._OP1Text = responses[0].ToString();
                            statement._OP2Text = responses[1].ToString();
                            statement._OP3Text = responses[2].ToString();
                            statement._OP4Text = operationsVals[0].operands[1].ToString();
                            break;
                    }

                    // The total is computed from the operands rather than read from the generator:
                    // their sum for ResultatSuma, their difference otherwise. For example,
                    // operands 8 and 5 show a total of 13 for addition and 3 for subtraction.
                    Dependencies.Resources.AdditionalStatementText.text = string.Format("{0} {1} ? = {2}", operationsVals[0].operands[0], operationsVals[0].operation, paramType == OperationGenerator.ParameterType.ResultatSuma ? (operationsVals[0].operands[0] + operationsVals[0].operands[1]) : (operationsVals[0].operands[0] - operationsVals[0].operands[1]));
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
