/*
 * Builds a three-button comparison question for variations 114 to 116. Two numbers are drawn from
 * a range set by the variation and shown as "a ? b". The option among "<", ">" and "=" that
 * matches their relation is marked correct, and the other two are flagged as discarded.
 */
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A87VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "114":
                case "115":
                case "116":

                    int initialNumber = 0;
                    int maxNumner = 10;

                    // Only three buttons are used, so the layout is recentered for three before
                    // the options are filled.
                    Dependencies.MotorController.RecenterButtons3();
                    Dependencies.MotorController.SetTextSize(150, 100);

                    // Each variation starts at 1 and only raises the top of the range: 20, 50 or
                    // 100.
                    if (variationId == "114")
                    {
                        initialNumber = 1;
                        maxNumner = 20;
                    }

                    if (variationId == "115")
                    {
                        initialNumber = 1;
                        maxNumner = 50;
                    }

                    if (variationId == "116")
                    {
                        initialNumber = 1;
                        maxNumner = 100;
                    }

                    Dependencies.MotorController.SetStatementText("S835");

                    statement._OP1Text = "<";
                    statement._OP2Text = ">";
                    statement._OP3Text = "=";
                    
                    Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;
                    // For example, variation 115 gives "1-50". Both numbers come from the same
                    // range and may be equal.
                    Dependencies.NumberGenerator._parameters = string.Format("{0}-{1}", initialNumber, maxNumner);

                    int number1 = (int)Dependencies.NumberGenerator.Generate();
                    int number2 = (int)Dependencies.NumberGenerator.Generate();

                    Dependencies.Resources.AdditionalStatementText.text = string.Format("{0} ? {1}", number1, number2);

                    // Exactly one of the three comparisons holds, so exactly one option is
                    // correct. For example, 12 and 30 mark "<" correct and flag ">" and "=" as
                    // discarded.
                    if (number1 < number2)
                    {
                        statement._OP1Correcta = true;
                        statement._OP3EsDescarta = true;
                        statement._OP2EsDescarta = true;
                    }

                    if (number1 > number2)
                    {
                        statement._OP2Correcta = true;
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                    }

                    if (number1 == number2)
                    {
                        statement._OP3Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP1EsDescarta = true;
                    }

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
