/*
 * Builds one multiple-choice question on multiplication tables for variation ids 358 to 372, and
 * gives table-based help for it. GenerateVariation picks a table, takes the first generated
 * product as the answer, and puts its result in the statement text. It then swaps one other option
 * for a product from a related table, shuffles the option strings over four buttons and marks the
 * correct one. The chosen table and multiplier are kept in fields so that Help, called after
 * generation, can build its hint from them. ResetStatement re-enables the buttons and clears the
 * help controller before the base reset.
 */
#pragma warning disable 0114
#pragma warning disable 0108

using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    
    public class A95VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Holds help state between Help calls. It is cleared only in ResetStatement.
        /// </summary>
        MultiplicationTablesHelpController multiplicationTablesHelpController = new MultiplicationTablesHelpController();
        /// <summary>
        /// Set by GenerateVariation and read by Help. Until a variation is generated, both keep
        /// their default of 0.
        /// </summary>
        private int multiplierNumber;
        private int multiplicationTable;
        /// <summary>
        /// Any id outside 358 to 372 falls through and returns an empty Statement with nothing
        /// marked.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            
            switch (variationId)
            {
                case "358":
                case "359":
                case "360":
                case "361":
                case "362":
                case "363":
                case "364":
                case "365":
                case "366":
                case "367":
                case "368":
                case "369":
                case "370":
                case "371":
                case "372":
                    // The same text id S1685 is used again below as the prefix for the additional
                    // statement text.
                    Dependencies.MotorController.SetStatementText("S1685", null);
                    Dependencies.MotorController.ButtonsTextLowerCase();
                    Dependencies.MotorController.SetTextSize(80, 90);
                    
                    // -1 means no fixed table was set. The later check uses it to fall back to a
                    // random pick from tablesAux.
                    this.multiplicationTable = -1;
                    // Passed as maxResult + 1, so 10, which works as an exclusive upper limit for
                    // the generator.
                    int maxResult = 9;
                    int[] tables = null;
                    int[] tablesAux = null;

                    // Ids 358 to 365 fix a single table. Ids 366 to 372 only list the tables to
                    // pick from.
                    switch (variationId)
                    {
                        case "358":
                            this.multiplicationTable = 2;
                            break;
                        case "359":
                            this.multiplicationTable = 5;
                            break;
                        case "360":
                            this.multiplicationTable = 4;
                            break;
                        case "361":
                            this.multiplicationTable = 8;
                            break;
                        case "362":
                            this.multiplicationTable = 3;
                            break;
                        case "363":
                            this.multiplicationTable = 6;
                            break;
                        case "364":
                            this.multiplicationTable = 9;
                            break;
                        case "365":
                            this.multiplicationTable = 7;
                            break;
                            
                        case "366":
                            tablesAux = new int[] { 2, 4, 5, 8 }; break;
                            
                        case "367":
                            tablesAux = new int[] { 2, 3, 5 }; break;
                        case "368":
                            tablesAux = new int[] { 3, 6 }; break;
                        case "369":
                            tablesAux = new int[] { 2, 3, 4, 5, 6, 8 }; break;
                        case "370":
                            tablesAux = new int[] { 3, 6, 9 }; break;
                        case "371":
                            tablesAux = new int[] { 2, 3, 4, 5, 6, 8, 9 }; break;
                        case "372":
                            tablesAux = new int[] { 2, 3, 4, 5, 6, 7, 8, 9 }; break;
                    }
                    
                    // Example for "368": tablesAux is {3, 6}, and Random.Range(0, 2) gives index 0
                    // or 1, so the table is 3 or 6.
                    if (this.multiplicationTable == -1)
                        this.multiplicationTable = tablesAux[Random.Range(0, tablesAux.Length)];

                    string operation;
                    MultiplicationVariationGenerator.Multiplication[] multiplications;
                    int correctOp;
                    
                    int multiplicationTable = this.multiplicationTable;
                    // Maps the chosen table to the tables used for the one replaced distractor.
                    // For example, table 6 gives {2, 3, 6}, so that option becomes a multiple of
                    // 2, 3 or 6.
                    switch (multiplicationTable)
                    {
                        case 2:
                            tables = new int[] { 2 };
                            break;
                        case 5:
                            tables = new int[] { 2, 5 };
                            break;
                        case 4:
                            tables = new int[] { 2, 4 };
                            break;
                        case 8:
                            tables = new int[] { 4, 2, 8 };
                            break;
                        case 3:
                            tables = new int[] { 3 };
                            break;
                        case 6:
                            tables = new int[] { 2, 3, 6 };
                            break;
                        case 9:
                            tables = new int[] { 4, 2, 8 };
                            break;
                        case 7:
                            tables = new int[] { 7 };
                            break;
                        default:
                            tables = new int[] { 7 };
                            break;
                    }
                    operation = string.Empty;
                    // The number of products equals the number of button components. Entry 0 is
                    // treated as the correct answer from here on.
                    multiplications = MultiplicationVariationGenerator.GetRandomMultiplications(this.multiplicationTable, Dependencies.Resources.ButtonComponents.Length, 2, maxResult + 1, false);

                    correctOp = 1;
                    bool a;
                    // Read before the shuffle. The shuffle below moves only _operation strings, so
                    // _result and _x of entry 0 stay paired with the answer text saved here.
                    Dependencies.Resources.AdditionalStatementText.text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S1685", 0, out a, false) + "\n" + multiplications[0]._result;

                    operation = multiplications[0]._operation;
                    // Kept for Help, which composes its hint from this multiplier and the table.
                    this.multiplierNumber = multiplications[0]._x;

                    // The lower bound of 1 keeps index 0, the correct answer, from being replaced.
                    // At least two products are needed for a valid index.
                    int multipleToChange = UnityEngine.Random.Range(1, multiplications.Length);
                    int tableToChange = UnityEngine.Random.Range(0, tables.Length);
                    multiplications[multipleToChange] = MultiplicationVariationGenerator.GetRandomMultiple(tables[tableToChange], 2, 10);
                    // Draws again for as long as ContainsMultiplicationResult reports true for the
                    // whole array. Only the replaced entry changes between tries.
                    while (MultiplicationVariationGenerator.ContainsMultiplicationResult(multiplications))
                        multiplications[multipleToChange] = MultiplicationVariationGenerator.GetRandomMultiple(tables[tableToChange], 2, 10);
                        

                    // Swaps each entry's operation string with one at a random index. Only the
                    // strings move, and the structs stay in place.
                    for (int i = 0; i < multiplications.Length; i++)
                    {
                        string tempOp = multiplications[i]._operation;
                        int rand = Random.Range(0, multiplications.Length);
                        multiplications[i]._operation = multiplications[rand]._operation;
                        multiplications[rand]._operation = tempOp;
                    }

                    // Finds the button that now holds the correct string by comparing text. If two
                    // entries share that string, the last index wins. correctOp keeps its default
                    // of 1 only if nothing matches.
                    for (int i = 0; i < multiplications.Length; i++)
                    {
                        if (multiplications[i]._operation == operation)
                            correctOp = i + 1;
                    }

                    // Indexes 0 to 3 directly, so at least four products, and so four button
                    // components, are needed.
                    statement._OP1Text = multiplications[0]._operation;
                    statement._OP2Text = multiplications[1]._operation;
                    statement._OP3Text = multiplications[2]._operation;
                    statement._OP4Text = multiplications[3]._operation;

                    // Marks the correct button and flags two other buttons as discardable, while
                    // the fourth stays unflagged. For example, correctOp 3 marks option 3 correct
                    // and flags options 2 and 4.
                    switch (correctOp)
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
                    break;
            }

            return statement;
        }

        /// <summary>
        /// Re-enables every button before the base reset runs.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            // Clears the help controller so the next question's help starts fresh.
            this.multiplicationTablesHelpController.Reset();
            base.ResetStatement();
        }

        /// <summary>
        /// Depends on GenerateVariation having set multiplierNumber and multiplicationTable for the
        /// current question.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            // Shows a vertical help baffle only when the controller returns a text composition for
            // this multiplier and table.
            if (this.multiplicationTablesHelpController.GetHelpTextIdComposition(this.multiplierNumber, this.multiplicationTable, out var composition, MultiplicationTablesHelpController.ActivityType.Motor1B))
            {
                Dependencies.MotorController.SetHelpText(composition.TextId, composition.Parameters, Core.UI.Others.UIBaffle.BaffleType.vertical, true, null, 0f, 0f);
            }
            
            // Runs whether or not table help was shown.
            base.Help(variation, calledByHelper);
        }
    }
}
