/*
 * Builds a round that sorts distinct random numbers by whether they fall below a threshold set by
 * the variation id. Both box titles get a translated label followed by that threshold. Each ball's
 * number comes from the shared number generator in evaluation-range mode, with a parameter string
 * that depends on the id and on a random choice made per draw. A number below the threshold goes
 * to box 0, any other to box 1.
 */
using Contents.Motors.Motor3;
using System;

using TMPro;

using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class Var27 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variationId)
        {
            Motor3_controller.Statement stt = new();

            int total = Dependencies.Motor3.NumberBalls.Length;

            int[] random = new int[total];

            string rang = string.Empty;

            System.Collections.Generic.List<int> result = new();

            Dependencies.Motor3.SetStatementText("S820");

            int number = 0;

            // The threshold chosen here appears in the box titles and also decides each ball's
            // box, so titles and results stay in step.
            if (variationId == "27")
                number = 10;
            else if (variationId == "28")
                number = 20;
            else if (variationId == "29")
                number = 30;
            else if (variationId == "30")
                number = 50;
            else if (variationId == "31")
                number = 70;
            else if (variationId == "32")
                number = 90;

            Dependencies.NumberGenerator.TypeParameter = NumberGenerator.ParameterType.EvaluationRange;

            // Auto update is turned off before the title texts are written directly with the
            // threshold appended.
            foreach (var boxTitle in Dependencies.Motor3.BoxTitles)
                boxTitle._text.AutoUpdate = false;

            var text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3637", 0, out var check, false);

            // Each title is only written when its translation lookup reports success.
            if (check) Dependencies.Motor3.BoxTitles[0]._text.AttachedText.text = text + " " + number;

            var text2 = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3638", 0, out var check2, false);

            if (check2) Dependencies.Motor3.BoxTitles[1]._text.AttachedText.text = text2 + " " + number;

            stt._boxesResult = new int[total];
            stt._balls = new System.Collections.Generic.List<Motor3_controller.BallAttributes>();

            result.Clear();

            while (result.Count < total)
            {
                // Integer Random.Range excludes the upper bound, so values 0 to 5 out of 0 to 9
                // take the first set of strings, six draws in ten.
                if (UnityEngine.Random.Range(0, 10) <= 5)
                {
                    if (variationId == "27")
                        rang = "6-<-10-0-20";
                    else if (variationId == "28")
                        rang = "6-<-20-10-30";
                    else if (variationId == "29")
                        rang = "6-<-30-20-40";
                    else if (variationId == "30")
                        rang = "6-<-50-40-60";
                    else if (variationId == "31")
                        rang = "6-<-70-60-80";
                    else if (variationId == "32")
                        rang = "6-<-90-80-99";
                }
                else
                {
                    if (variationId == "27")
                        rang = "6->-10-0-20";
                    else if (variationId == "28")
                        rang = "6->-20-10-30";
                    else if (variationId == "29")
                        rang = "6->-30-20-40";
                    else if (variationId == "30")
                        rang = "6->-50-40-60";
                    else if (variationId == "31")
                        rang = "6->-70-60-80";
                    else if (variationId == "32")
                        rang = "6->-90-80-99";
                }

                Dependencies.NumberGenerator.Parameter = rang;

                // Generate returns an array here, and only the element at the index of the next
                // ball is used.
                random = (int[])Dependencies.NumberGenerator.Generate();

                if (!result.Contains(random[result.Count]))
                {
                    Motor3_controller.BallAttributes slider = new()
                    {
                        _sprites = null,
                        _text = random[result.Count].ToString()
                    };

                    stt._balls.Add(slider);

                    // With threshold 20, a draw of 19 goes to box 0, while 20 or 25 goes to box 1.
                    stt._boxesResult[result.Count] = random[result.Count] < number ? 0 : 1;

                    // Repeated numbers are skipped, so the loop keeps drawing until every ball has
                    // a distinct value.
                    result.Add(random[result.Count]);
                }
            }

            return stt;
        }
    }
}
