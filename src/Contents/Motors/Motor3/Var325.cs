/*
 * Builds a two-box round whose balls carry translated statements, some belonging in box 1 and the
 * rest in box 0. Variation 325 uses one pair of key lists and any other id uses a second pair.
 * Keys are drawn without repeats and their text is looked up in the current language. A help text
 * is also added for the first step, and the base help runs after it.
 */
using System.Collections.Generic;
using Core.UI.Others;
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class Var325 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            int totalObjects = Dependencies.Motor3.NumberBalls.Length;
            
            Motor3_controller.Statement stt = new()
            {
                _balls = new List<Motor3_controller.BallAttributes>(),
                _boxesResult = new int[totalObjects]
            };

            Dependencies.Motor3.ChangeStepComposition(2);
            Dependencies.Motor3.ChangeHelpsComposition(2);
            Dependencies.Motor3.SetStatementText("S3676");
            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S3741");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S3742");

            string[] keysIncorrect = new string[]
            {
                "S3190", "S3191", "S3192", "S3193", "S3194", "S3195", "S3196", "S3197", "S3198", "S3199", "S3200"
            };

            string[] keysCorrect = new string[]
            {
                "S3201", "S3202", "S3203", "S3204", "S3205", "S3206", "S3207", "S3208", "S3209"
            };

            string[] keysIncorrect2 = new string[]
            {
                "S3210","S3193","S3190","S3196","S3194","S3211","S3212","S3197","S3213"
            };

            string[] keysCorrect2 = new string[]
            {
                "S3214","S3201","S3204","S3215","S3216","S3217","S3218","S3219"
            };

            Dependencies.Motor3.ChangeBallsTextSize(21);

            List<string> usedKeys = new();

            Motor3_controller.BallAttributes ball;

            var k = variation == "325" ? keysCorrect : keysCorrect2;
            var l = variation == "325" ? keysIncorrect : keysIncorrect2;

            // Integer Random.Range excludes the upper bound, so with six balls this gives 1 to 4
            // box-1 balls, leaving at least two for box 0.
            int correct = UnityEngine.Random.Range(1, totalObjects - 1);

            for (int i = 0; i < totalObjects; i++)
            {
                ball = new Motor3_controller.BallAttributes();

                string key;

                // The first balls, up to the count chosen above, take keys from the box-1 list and
                // the rest from the box-0 list, so box-1 balls always come first in the list.
                if (i < correct)
                {
                    key = k[UnityEngine.Random.Range(0, k.Length)];

                    // Redraws until the key is new, which needs the list to hold at least as many
                    // keys as balls drawn from it.
                    while (usedKeys.Contains(key))
                        key = k[UnityEngine.Random.Range(0, k.Length)];

                    stt._boxesResult[i] = 1;
                }
                else
                {
                    key = l[UnityEngine.Random.Range(0, l.Length)];

                    while (usedKeys.Contains(key))
                        key = l[UnityEngine.Random.Range(0, l.Length)];

                    stt._boxesResult[i] = 0;
                }

                ball._text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(key, 0, out _);
                stt._balls.Add(ball);
                usedKeys.Add(key);
            }

            return stt;
        }

        public override void Help(string variation, bool calledByHelper)
        {
            // Step 1 gets its own help text, shown with a vertical baffle, and the shared help
            // still runs afterwards.
            if (Dependencies.Motor3.CurrentStep == 1)
            {
                Dependencies.Motor3.SetHelpText("S3401", null, UIBaffle.BaffleType.vertical);
            }

            base.Help(variation, calledByHelper);
        }
    }
}
