/*
 * Builds a four-option statement for variations "40" to "46" from addition operations made by the
 * shared operation generator. Each option's target sum is drawn from a range set by the variation,
 * and no two options share a target. For "44" to "46" an operation is kept only when its isPortant
 * flag is true; for "40" to "43" only when it is false. One option is then picked at random as
 * correct, and the sum of its operands is shown in the statement text. The generator's
 * _parameterType and _parameters fields must be set before each Generate call, because Generate
 * reads them.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Utils;

namespace Contents.Motors.Motor1
{
    public class A59VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Only the listed ids fill the statement. Any other id returns a new Statement with no
        /// option text and no correct option.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                //primera linea
                case "40":
                case "41":
                case "42":
                case "43":
                    //segunda linea
                case "44":
                case "45":
                case "46":
                {
                    // Puts the generator in addition-by-result mode. The parameter string written
                    // inside the loop below is read in this mode.
                    Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatSuma;
                    Dependencies.MotorController.SetTextSize(55, 100);

                    // Holds the four operations. A slot is overwritten on each pass until an
                    // operation with the wanted isPortant value is accepted into it.
                    OperationGenerator.OperationsValors[] operationsValueses =
                        new OperationGenerator.OperationsValors[4];

                    int attempts = 0;

                    // list counts accepted operations and usedTargets records their targets. Both
                    // grow in the same step, so list.Count always equals usedTargets.Count and
                    // either can index the next free slot.
                    List<int> list = new ();
                    List<int> usedTargets = new ();

                    int lowerValue = 0;

                    int minFor;
                    int maxFor;
                    bool needItIsImportant = false;

                    // Maps the variation to a half-open target range [minFor, maxFor) and to the
                    // isPortant value that accepted operations must have. For example, "42" draws
                    // targets from 20 to 49.
                    switch (variationId)
                    {
                        // primera linea de la imatge
                        case "40":
                            minFor = 1;
                            maxFor = 10;
                            break;
                        case "41":
                            minFor = 10;
                            maxFor = 20;
                            break;
                        case "42":
                            minFor = 20;
                            maxFor = 50;
                            break;
                        case "43":
                            minFor = 50;
                            maxFor = 100;
                            break;
                        // segona linea de la imatge
                        case "44":
                            minFor = 10;
                            maxFor = 20;
                            needItIsImportant = true;
                            break;
                        case "45":
                            minFor = 20;
                            maxFor = 50;
                            needItIsImportant = true;
                            break;
                        case "46":
                            minFor = 50;
                            maxFor = 100;
                            needItIsImportant = true;
                            break;
                        default:
                            minFor = 1;
                            maxFor = 10;
                            break;
                    }

                    // Repeats until four operations pass the isPortant filter. A rejected
                    // operation does not advance the slot, so the next pass overwrites it. Nothing
                    // caps the number of passes, so the loop ends only once the generator has
                    // produced enough matching operations in the range.
                    while (list.Count < 4)
                    {
                        int draws = 0;
                        // Draws a target sum that has not been used yet. The integer Random.Range
                        // excludes its upper bound, so variation "41" draws from 10 to 19. Because
                        // usedTargets holds the accepted targets, the four options have distinct sums.
                        while (usedTargets.Count < 20)
                        {
                            lowerValue = UnityEngine.Random.Range(minFor, maxFor);
                            if (!usedTargets.Contains(lowerValue))
                            {
                                break;
                            }

                            draws++;
                        }

                        // The generator parameter has the form "<target>-2". For example, a target
                        // of 13 gives "13-2".
                        Dependencies.OperationGenerator._parameters = $"{lowerValue}-2";
                        // Writes into slot usedTargets.Count, the next unfilled slot. The check
                        // below reads the same slot through list.Count.
                        operationsValueses[usedTargets.Count] =
                            (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();

                        if (operationsValueses[list.Count].isPortant == needItIsImportant)
                        {
                            list.Add(1);
                            usedTargets.Add(lowerValue);
                        }

                        attempts++;
                    }

                    // Each option shows operands[0], the operation and operands[1], separated by
                    // spaces.
                    statement._OP1Text =
                        $"{operationsValueses[0].operands[0]} {operationsValueses[0].operation} {operationsValueses[0].operands[1]}";
                    statement._OP2Text =
                        $"{operationsValueses[1].operands[0]} {operationsValueses[1].operation} {operationsValueses[1].operands[1]}";
                    statement._OP3Text =
                        $"{operationsValueses[2].operands[0]} {operationsValueses[2].operation} {operationsValueses[2].operands[1]}";
                    statement._OP4Text =
                        $"{operationsValueses[3].operands[0]} {operationsValueses[3].operation} {operationsValueses[3].operands[1]}";
                    // The integer Random.Range excludes its upper bound, so correctOption is 1 to
                    // 4. That option is marked correct and the other three as discards.
                    int correctOption = UnityEngine.Random.Range(1, 5);
                    int resultado = 0;
                    switch (correctOption)
                    {
                        case 1:
                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            // resultado is the sum of the chosen operation's two operands. For
                            // example, operands 7 and 6 give 13.
                            resultado = operationsValueses[0].operands[0] + operationsValueses[0].operands[1];
                            break;
                        case 2:
                            statement._OP2Correcta = true;
                            statement._OP1EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            resultado = operationsValueses[1].operands[0] + operationsValueses[1].operands[1];
                            break;
                        case 3:
                            statement._OP3Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            statement._OP1EsDescarta = true;
                            resultado = operationsValueses[2].operands[0] + operationsValueses[2].operands[1];
                            break;

                        case 4:
                            statement._OP4Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            statement._OP1EsDescarta = true;
                            resultado = operationsValueses[3].operands[0] + operationsValueses[3].operands[1];
                            break;
                    }

                    lowerValue = usedTargets[correctOption - 1];

                    // Statement "C170" receives the correct sum as its argument. The additional
                    // text line repeats that sum between the translated strings "S822" and "S823".
                    Dependencies.MotorController.SetStatementText("C170", new[] { resultado.ToString() });
                    Dependencies.Resources.AdditionalStatementText.enabled = true;
                    bool isTranslationError = false;
                    Dependencies.Resources.AdditionalStatementText.text =
                        $"{TextTranslator.GetCurrentLanguageValue("S822", 0, out isTranslationError)} {resultado} {TextTranslator.GetCurrentLanguageValue("S823", 0, out isTranslationError)}";

                    break;
                }
            }

            return statement;
        }

        /// <summary>
        /// Re-enables every answer button before the next statement.
        /// </summary>
        public override void ResetStatement() => Dependencies.MotorController.AllButtonsActivated();
    }
}
