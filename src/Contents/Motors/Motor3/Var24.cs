/*
 * Builds an even/odd sorting round from distinct random whole numbers shown as ball text. The
 * variation id picks the number range handed to the shared number generator, and each accepted
 * number sets its box: even numbers go to box 0 and odd ones to box 1.
 */
using Contents.Motors.Motor3;
using System;

namespace Contents.Motors.Motor3
{
    public class Var24 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variationId)
        {
            Motor3_controller.Statement stt = new();

            int total = Dependencies.Motor3.NumberBalls.Length;

            int[] random = new int[total];

            string rang = string.Empty;

            System.Collections.Generic.List<int> result = new();

            Dependencies.Motor3.SetStatementText("S820");

            if (variationId == "24")
                rang = "1-20";
            else if (variationId == "25")
                rang = "20-50";
            else if (variationId == "26")
                rang = "50-100";

            // The generator is set up before drawing, so every Generate call below uses this
            // range.
            Dependencies.NumberGenerator.TypeParameter = NumberGenerator.ParameterType.NumberRange;
            Dependencies.NumberGenerator.Parameter = rang;

            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1353");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1354");

            stt._boxesResult = new int[total];
            stt._balls = new System.Collections.Generic.List<Motor3_controller.BallAttributes>();

            result.Clear();

            while (result.Count < total)
            {
                // Each draw is stored at the next free slot; a duplicate is discarded and that
                // slot is overwritten on the next pass, so the balls stay unique.
                random[result.Count] = (int)Dependencies.NumberGenerator.Generate();

                if (!result.Contains(random[result.Count]))
                {
                    Motor3_controller.BallAttributes slider = new()
                    {
                        _sprites = null,
                        _text = random[result.Count].ToString()
                    };

                    stt._balls.Add(slider);

                    // For example 14 % 2 is 0, giving box 0, while 7 gives box 1.
                    stt._boxesResult[result.Count] = random[result.Count] % 2 == 0 ? 0 : 1;

                    result.Add(random[result.Count]);
                }
            }

            return stt;
        }
    }
}
