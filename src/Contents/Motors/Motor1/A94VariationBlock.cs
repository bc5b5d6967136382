/*
 * Builds a multiplication-table question for variations 350 to 357: one multiplication from the
 * chosen table is shown, and four result options are offered, one of them its product. The first
 * helper entry is the question, and the second entry's result is lowered by one. The remaining
 * entries are random multiples, redrawn while ContainsMultiplicationResult reports true. The
 * results are then shuffled, and the correct slot is found by value. The table and the question's
 * multiplier are kept in fields so that Help can later ask the help controller for a matching
 * hint; ResetStatement resets that controller.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A94VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "350":
                case "351":
                case "352":
                case "353":
                case "354":
                case "355":
                case "356":
                case "357":
                    Dependencies.MotorController.SetStatementText("S1684");
                    Dependencies.MotorController.SetTextSize(100, 100);

                     // This assigns the field, not a local, so Help sees the same table. Variation
                     // 350 keeps 2.
                     multiplicationTable = 2;
                    int maxNumber = 9;

                    switch (variationId)
                    {
                        case "351":
                            multiplicationTable = 5;
                            break;

                        case "352":

                            multiplicationTable = 4;
                            break;

                        case "353":
                            multiplicationTable = 8;
                            break;

                        case "354":
                            multiplicationTable = 3;
                            break;

                        case "355":
                            multiplicationTable = 6;
                            break;


                        case "356":

                            multiplicationTable = 9;
                            break;

                        case "357":
                            multiplicationTable = 7;
                            break;
                    }
                    


                    int correctResult = -1;
                    // The array length follows the number of button components, and the first four
                    // entries become the four options.
                    MultiplicationVariationGenerator.Multiplication[] res = MultiplicationVariationGenerator.GetRandomMultiplications(multiplicationTable, Dependencies.Resources.ButtonComponents.Length, 2, maxNumber +1, false);
                    int rcrtOption = 1;

                    bool extra = false;
                    Dependencies.Resources.AdditionalStatementText.text = TextTranslator.GetCurrentLanguageValue("S1684", 0, out extra) + "\n" + res[0]._operation;
                    correctResult = res[0]._result;
                    // Stored for Help, which builds its hint from this multiplier and the table.
                    multiplierNumber = res[0]._x;

                    // The second entry's result is lowered by one, giving an option close to a
                    // real product.
                    res[1]._result--;



                    // Even tables draw the remaining entries from multiples of 2, with maxNumber
                    // scaled by half the table. For example, table 8 raises maxNumber to 36 and
                    // passes 37 as the bound.
                    if (multiplicationTable % 2 == 0)
                    {
                        maxNumber *= multiplicationTable/2;

                        for (int i = 2; i < res.Length; i++)
                        {
                            res[i] = MultiplicationVariationGenerator.GetRandomMultiple(2, 2, maxNumber +1);
                            while (MultiplicationVariationGenerator.ContainsMultiplicationResult(res))
                            {
                                res[i] = MultiplicationVariationGenerator.GetRandomMultiple(2, 2, maxNumber + 1);
                            }
                        }
                    }
                    else
                    {
                       var mltpl = multiplicationTable;

                        // Table 9 passes 3 and a bound of 31. Tables 3, 5 and 7 pass their own
                        // table and maxNumber + 1, which is 10.
                        if (multiplicationTable == 9)
                        {
                            mltpl = 3;
                            maxNumber = 30;
                        }
                        
                        for (int i = 2; i < res.Length; i++)
                        {
                            res[i] = MultiplicationVariationGenerator.GetRandomMultiple(mltpl, 2, maxNumber + 1);
                            while (MultiplicationVariationGenerator.ContainsMultiplicationResult(res))
                            {
                                res[i] = MultiplicationVariationGenerator.GetRandomMultiple(mltpl, 2, maxNumber +1);
                            }
                        }
                    }


                    // Only the _result values move; each is swapped with a random position, so the
                    // correct product ends up in an unpredictable slot.
                    for (int i = 0; i < res.Length; i++)
                    {
                        int r = res[i]._result;
                        int r2 = UnityEngine.Random.Range(0, res.Length);
                        res[i]._result = res[r2]._result;
                        res[r2]._result = r;
                    }

                    // Finds the slot now holding the correct product, e.g. results 17, 14, 20, 16
                    // with product 14 give option 2. If several slots hold it, the last one wins.
                    for (int i = 0; i < res.Length; i++)
                    {
                        if (res[i]._result == correctResult)
                        {
                            rcrtOption = i + 1;
                        }
                    }


                    statement._OP1Text =  res[0]._result.ToString();
                    statement._OP2Text =  res[1]._result.ToString();
                    statement._OP3Text =  res[2]._result.ToString();
                    statement._OP4Text =  res[3]._result.ToString();

                    // The found slot is marked correct; two of the three wrong options are flagged
                    // as discarded.
                    switch (rcrtOption)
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

        private int multiplierNumber;
        private int multiplicationTable;


        

        /// <summary>
        /// Each block holds one help controller, which ResetStatement resets and Help queries.
        /// </summary>
        MultiplicationTablesHelpController multiplicationTablesHelpController = new MultiplicationTablesHelpController();

        /// <summary>
        /// Reactivates the buttons, calls Reset on the help controller, then runs the base reset.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            multiplicationTablesHelpController.Reset();
            base.ResetStatement();
        }

        /// <summary>
        /// Shows a vertical help text only when the controller returns a text id for the current
        /// multiplier and table; the base Help runs in either case.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            if (multiplicationTablesHelpController.GetHelpTextIdComposition(multiplierNumber, multiplicationTable, out var result, MultiplicationTablesHelpController.ActivityType.Motor1A))
            {
                Dependencies.MotorController.SetHelpText(result.TextId, result.Parameters, UIBaffle.BaffleType.vertical, true);
            }

            base.Help(variation, calledByHelper);
        }
    }
}
