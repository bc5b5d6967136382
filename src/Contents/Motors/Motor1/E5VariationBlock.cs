/*
 * Builds the E5 roulette statements for variations "232" to "235". "232" and "234" use a
 * two-colour roulette with two answer buttons, while "233" and "235" split it into blue, yellow
 * and green with three buttons. "232" and "233" ask for the most likely colour, and "234" and
 * "235" ask for the least likely one, which also switches the statement text. The chosen shares
 * are sent to the roulette, and one of three translated options is marked correct.
 */
using System;
using Core;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;
using Utils;
namespace Contents.Motors.Motor1
{
    public class E5VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            if (variationId == "232" || variationId == "233" || variationId == "234" || variationId == "235")
            {
                float blueRouletteValue = 0f;
                float yellowRouletteValue = 0f;
                int indexCorrect = 0;
                // Set to 1 for the least-likely variations, and it selects statement text "S923"
                // instead of "S922".
                int falseDistractor = 0;
                // The text size is set the same way for every E5 variation.
                Dependencies.MotorController.SetTextSize(40, 100);
                switch (variationId)
                {
                    case "232":
                    case "234":
                        Dependencies.MotorController.RecenterButtons2();
                        // Blue is rounded to one decimal and redrawn while it lies in 0.4..0.6 or
                        // outside 0.1..0.9, so it ends up as 0.1, 0.2, 0.3, 0.7, 0.8 or 0.9 and
                        // never gives an even split. Yellow stays 0 for these variations.
                        do
                        {
                            blueRouletteValue = (UtilFunctions.RoundToDecimalPoints(UnityEngine.Random.Range(0.1f, 1f), 1));
                        } while (blueRouletteValue >= 0.4f && blueRouletteValue <= 0.6f || (blueRouletteValue < 0.1f || blueRouletteValue > 0.9f));
                        // For "232", blue at 0.7 makes option 1 correct and blue at 0.3 makes
                        // option 2 correct. "234" swaps these.
                        if (variationId == "232") indexCorrect = blueRouletteValue > 0.5f ? 1 : 2;
                        else
                        {
                            indexCorrect = blueRouletteValue > 0.5f ? 2 : 1;
                            falseDistractor = 1;
                        }

                        break;
                    case "233":
                    case "235":
                        // Yellow is drawn once, and only blue is redrawn until all three rounded
                        // shares differ. Green takes whatever remains of 1.
                        yellowRouletteValue = UtilFunctions.RoundToDecimalPoints(UnityEngine.Random.Range(0.1f, 0.5f), 1);
                        Dependencies.MotorController.RecenterButtons3();
                        float greenRouletteValue;
                        do
                        {
                            blueRouletteValue = UtilFunctions.RoundToDecimalPoints(UnityEngine.Random.Range(0.1f, 0.5f), 1);
                            greenRouletteValue = UtilFunctions.RoundToDecimalPoints(1f - blueRouletteValue - yellowRouletteValue, 1);
                        } while (blueRouletteValue == yellowRouletteValue || blueRouletteValue == greenRouletteValue || yellowRouletteValue == greenRouletteValue);
                        // Because all three shares differ, exactly one of the three checks
                        // matches. With yellow 0.2, blue 0.3 and green 0.5, "233" picks option 2
                        // (green) and "235" picks option 3 (yellow).
                        if (variationId == "233")
                        {
                            if (blueRouletteValue > yellowRouletteValue && blueRouletteValue > greenRouletteValue) indexCorrect = 1;
                            if (greenRouletteValue > yellowRouletteValue && greenRouletteValue > blueRouletteValue) indexCorrect = 2;
                            if (yellowRouletteValue > blueRouletteValue && yellowRouletteValue > greenRouletteValue) indexCorrect = 3;
                        }
                        else
                        {
                            if (blueRouletteValue < yellowRouletteValue && blueRouletteValue < greenRouletteValue) indexCorrect = 1;
                            if (greenRouletteValue < yellowRouletteValue && greenRouletteValue < blueRouletteValue) indexCorrect = 2;
                            if (yellowRouletteValue < blueRouletteValue && yellowRouletteValue < greenRouletteValue) indexCorrect = 3;
                            falseDistractor = 1;
                        }

                        break;
                }
                // A coin flip and its negation are passed with the blue and yellow shares, and
                // green is not passed.
                bool isBlueLeft = UnityEngine.Random.Range(0f, 1f) > 0.5f;
                Dependencies.ProbabilityMeasurerRoulette.SetColorRoulette(blueRouletteValue, yellowRouletteValue, isBlueLeft, !isBlueLeft);
                Dependencies.MotorController.SetStatementText(falseDistractor == 0 ? "S922" : "S923");
                bool translationExists;
                statement._OP1Text = TextTranslator.GetCurrentLanguageValue("S1681", 0, out translationExists);
                statement._OP2Text = TextTranslator.GetCurrentLanguageValue("S1682", 0, out translationExists);
                statement._OP3Text = TextTranslator.GetCurrentLanguageValue("S1683", 0, out translationExists);
                // Besides the correct option, two other options are flagged as discarded.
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
            // The roulette is cleared along with re-enabling all buttons before the base reset.
            Dependencies.ProbabilityMeasurerRoulette.ClearProbabilityMeasurer();
            base.ResetStatement();
        }
    }
}
