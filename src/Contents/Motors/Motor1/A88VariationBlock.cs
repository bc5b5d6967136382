/*
 * Builds the same three-way comparison as the symbol version for variations 117 to 119. Here the
 * three options are the translated texts S1667, S1668 and S1669, and the prompt shows the first
 * number, the translated S9 text, a blank and the second number. Two numbers drawn from 1 to 20,
 * 50 or 100 decide which option is correct, and the other two are flagged as discarded.
 */
using Core.TranslationModule.Components;
using UnityEngine;
 
namespace Contents.Motors.Motor1
{ 
    public class A88VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "117":
                case "118":
                case "119":

                    int initialNumber = 0;
                    int maxNumner = 10;
                     
                    Dependencies.MotorController.RecenterButtons3();

                    if (variationId == "117")
                    {
                        initialNumber = 1;
                        maxNumner = 20;
                    }

                    if (variationId == "118")
                    {
                        initialNumber = 1;
                        maxNumner = 50;
                    }

                    if (variationId == "119")
                    {
                        initialNumber = 1;
                        maxNumner = 100;
                    }

                    Dependencies.MotorController.SetStatementText("S836");

                    bool extra = false;

                    // The option order is tied to the checks below: option 1 is correct when the
                    // first number is smaller, option 2 when it is larger, and option 3 when both
                    // are equal. The texts behind these ids must follow that order.
                    statement._OP1Text = TextTranslator.GetCurrentLanguageValue("S1667", 0, out extra);
                    statement._OP2Text = TextTranslator.GetCurrentLanguageValue("S1668", 0, out extra);
                    statement._OP3Text = TextTranslator.GetCurrentLanguageValue("S1669", 0, out extra);

                    Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;
                    Dependencies.NumberGenerator._parameters = string.Format("{0}-{1}", initialNumber, maxNumner);


                    // Both numbers come from the same range, so equal values are possible and then
                    // select option 3.
                    int number1 = (int)Dependencies.NumberGenerator.Generate();
                    int number2 = (int)Dependencies.NumberGenerator.Generate();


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
                    

                    // The translated S9 text is joined into the format string between {0} and the
                    // blank. For example, 12 and 30 give "12 ", then that text, then "____ 30".
                    Dependencies.Resources.AdditionalStatementText.text = string.Format("{0} "+TextTranslator.GetCurrentLanguageValue("S9", 0, out extra)+"____ {1}", number1, number2);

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
