/*
 * Builds the E4 statement for variations "230" and "231". It generates four balls, of which a
 * random 1 to 4 are of the counted kind, and shows an event text that differs per variation. It
 * then picks which of three translated options is correct from the ball count. Other variation ids
 * return an empty statement.
 */
using Core;
using Core.TranslationModule.Components;
using UnityEngine;
using Utils;
namespace Contents.Motors.Motor1
{
    public class E4VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            if (variationId == "230" || variationId == "231")
            {
                Dependencies.MotorController.SetStatementText("S921");
                int totalBallsAmount = 4;
                // Random.Range with ints excludes its upper bound, so numberBalls is 1 to 4.
                int numberBalls = Random.Range(1, totalBallsAmount + 1);
                Dependencies.MotorController.RecenterButtons3();
                bool translationExists;
                Dependencies.BallQuantityMeasurer.GenerateBalls(totalBallsAmount, numberBalls, "");
                Dependencies.BallQuantityMeasurer.SetEventText(TextTranslator.GetCurrentLanguageValue(variationId != "231" ? "S1679" : "S1680", 0, out translationExists));
                // The checks run in order and later ones win, with option 2 as the default. For
                // "230", 4 balls give 1 and 2 balls give 2. For "231", 1 ball gives 3 and 4 balls
                // give 1.
                int indexCorrect = 2;
                if (variationId == "231" && numberBalls == 1) indexCorrect = 3;
                if (numberBalls == totalBallsAmount) indexCorrect = 1;
                if (numberBalls == 0) indexCorrect = 3;
                // These labels come straight from the translator, with no fallback to the id,
                // unlike other blocks.
                statement._OP1Text = TextTranslator.GetCurrentLanguageValue("S1676", 0, out translationExists);
                statement._OP2Text = TextTranslator.GetCurrentLanguageValue("S1677", 0, out translationExists);
                statement._OP3Text = TextTranslator.GetCurrentLanguageValue("S1678", 0, out translationExists);
                switch (indexCorrect)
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
                }
            }
            return statement;
        }
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            // The generated balls are cleared together with re-enabling the buttons, so the next
            // statement starts on an empty measurer.
            Dependencies.BallQuantityMeasurer.ClearProbabilityMeasurer();
            base.ResetStatement();
        }
    }
}
