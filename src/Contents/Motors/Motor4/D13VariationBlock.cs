/*
 * Builds a clock-time sequence statement in which each column is a run of times advancing by a
 * fixed step in minutes, one time per row. The variation chooses the grid, the step and the
 * statement text. A loop then draws a start time per column, writes the run into outputTexts, and
 * keeps the column only if its first time is new. Finally the texts are placed into burrows
 * through BurrowPositions.
 */
using Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    using static Motor4Controller;

    public class D13VariationBlock : M4VariationBlock
    {
        protected override Statement GenerateVariation(string variation)
        {
            // These defaults also serve variation 128, which sets only the step and the text.
            int x = 4;
            int y = 3;

            RelationsType relationType;

            int timeFracH;

            switch (variation)
            {
                case "126":
                    relationType = RelationsType.Matrix2x3;
                    x = 3;
                    y = 2;
                    timeFracH = 15;
                    // The C147 text receives the step value as a parameter.
                    Dependencies.MotorController.SetStatementText("C147", new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(timeFracH) });
                    break;
                case "127":
                    relationType = RelationsType.Matrix3x3;
                    x = 3;
                    y = 3;
                    timeFracH = 15;
                    Dependencies.MotorController.SetStatementText("S891");
                    break;
                case "128":
                    relationType = RelationsType.Matrix3x4;
                    timeFracH = 30;
                    Dependencies.MotorController.SetStatementText("S892");
                    break;
                default:
                    relationType = RelationsType.Matrix3x4;
                    x = 4;
                    y = 3;
                    timeFracH = 5;
                    Dependencies.MotorController.SetStatementText("C147", new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(timeFracH) });
                    break;
            }

            var statement = new Statement
            {
                _textSize = 70,
                _matrixSize = new Vector2Int(x, y),
                _relations = Dependencies.MotorController.GenerateRelations(relationType)
            };

            var burrows = statement._matrixSize.x * statement._matrixSize.y;
            var outputTexts = new string[burrows];
            var usedOutputTextList = new List<string>();
            var usedHours = new List<int>();
            var times = 0;
            // Each pass fills the y slots after those already kept; a rejected column is
            // overwritten on the next pass because the kept count does not grow.
            while (usedOutputTextList.Count < burrows)
            {
                var hour = Random.Range(0, 24);

                // The start hour is redrawn while the controller reports it as repeated against
                // the hours already used, which include the hours of rejected columns.
                while (Dependencies.MotorController.IsHourRepeatedMilitaryTime(hour, usedHours))
                {
                    hour = Random.Range(0, 24);
                }
                usedHours.Add(hour);

                int minutes;
                // Variation 127 starts on a quarter hour (0, 15, 30, 45); the others start on any
                // multiple of five from 0 to 55.
                if (variation == "127")
                {
                    minutes = 15 * Random.Range(0, 4);
                }
                else
                {
                    minutes = 5 * Random.Range(0, 12);
                }

                for (var j = 0; j < statement._matrixSize.y; j++)
                {
                    // One subtraction suffices because minutes is below 60 before each step and
                    // the step is at most 30. Example for 128: starting at 23:45, adding 30 gives
                    // 75, which becomes 00:15, then 00:45.
                    if (minutes >= 60)
                    {
                        minutes -= 60;
                        hour++;
                        if (hour >= 24)
                        {
                            hour = 0;
                        }
                    }

                    outputTexts[usedOutputTextList.Count + j] = Dependencies.MotorController.ParseToDigitalClock(hour) + ":" +
                                             Dependencies.MotorController.ParseToDigitalClock(minutes);
                    minutes += timeFracH;
                }

                // Only the column's first time is compared with the times already kept.
                if (!usedOutputTextList.Contains(outputTexts[usedOutputTextList.Count]))
                {
                    for (var j = 0; j < statement._matrixSize.y; j++)
                    {
                        // Count grows by one on each Add, so this appends the column's y entries
                        // in order.
                        usedOutputTextList.Add(outputTexts[usedOutputTextList.Count]);
                    }
                }

                times++;
            }

            for (var i = 0; i < burrows; i++)
            {
                statement._burrows.Add(new BurrowAttributes(""));
            }

            for (var i = 0; i < burrows; i++)
            {
                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(outputTexts[i]);
            }

            return statement;
        }
    }
}
