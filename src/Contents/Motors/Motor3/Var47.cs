/*
 * Builds a round of addition expressions sorted by their sum. The box titles show two target sums,
 * and each ball shows an addition made by the shared operation generator for one of them. The
 * variation id sets the range of the smaller target and the gap to the larger one. Balls for the
 * smaller sum go to box 0 and balls for the larger sum to box 1, with at most three draws aimed at
 * the smaller one.
 */
using Contents.Motors.Motor3;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class Var47 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variationId)
        {
            Motor3_controller.Statement stt = new();

            int total = Dependencies.Motor3.NumberBalls.Length;

            Dependencies.Motor3.SetStatementText("S820");

            int rand;
            List<string> result = new();
            int left;
            int right;
            OperationGenerator.OperationsValors[] oper;
            int countAdd;
            foreach (var boxTitle in Dependencies.Motor3.BoxTitles)
                boxTitle._text.AttachedText.fontSize = 50;
            left = 0;
            right = 0;
            if (variationId == "47")
            {
                left = UnityEngine.Random.Range(2, 10);
                right = left + 10;
            }
            else if (variationId == "48")
            {
                left = UnityEngine.Random.Range(22, 40);
                // Range(1, 3) gives 1 or 2: 2 means a gap of 10 and 1 a gap of 20.
                rand = UnityEngine.Random.Range(1, 3);

                if (rand > 1)
                    rand = 10;
                else
                    rand = 20;

                // Above 29 the gap is forced to 10, so the larger sum stays below 50; for example
                // 35 gives 45.
                if (left > 29)
                    rand = 10;

                right = left + rand;
            }
            else if (variationId == "49")
            {
                left = UnityEngine.Random.Range(52, 90);
                rand = UnityEngine.Random.Range(1, 3);

                if (rand > 1)
                    rand = 10;
                else
                    rand = 20;

                // Likewise, above 79 the gap is 10, keeping the larger sum at most 99; for example
                // 85 gives 95.
                if (left > 79)
                    rand = 10;

                right = left + rand;
            }
            Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatSuma;
            // Keeps the two targets different when no id branch ran and both are still 0.
            if (right == left)
                left--;

            foreach (var boxTitle in Dependencies.Motor3.BoxTitles)
                boxTitle._text.AutoUpdate = false;

            Dependencies.Motor3.BoxTitles[0]._text.AttachedText.text = "= " + left;
            Dependencies.Motor3.BoxTitles[1]._text.AttachedText.text = "= " + right;

            stt._boxesResult = new int[total];
            stt._balls = new System.Collections.Generic.List<Motor3_controller.BallAttributes>();
            oper = new OperationGenerator.OperationsValors[total];
            result.Clear();

            countAdd = 0;

            while (result.Count < total)
            {
                string rang;

                //forzar resultados
                if (UnityEngine.Random.Range(0, 2) != 0 && countAdd < 3)
                {
                    rang = $"{left}" + "-2";
                    // The box is written before the duplicate check, so a rejected draw leaves its
                    // slot to be overwritten on the next pass.
                    stt._boxesResult[result.Count] = 0;
                    countAdd++;
                }
                else
                {
                    rang = $"{right}" + "-2";
                    stt._boxesResult[result.Count] = 1;
                }

                Dependencies.OperationGenerator.Parameter = rang;

                oper[result.Count] = (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();

                // Expressions are compared as text, so 3+4 and 4+3 count as different balls.
                if (!result.Contains($"{oper[result.Count].operands[0]}+{oper[result.Count].operands[1]}"))
                {
                    Motor3_controller.BallAttributes slider = new()
                    {
                        _sprites = null,
                        _text = oper[result.Count].operands[0].ToString() + "+" + oper[result.Count].operands[1].ToString()
                    };

                    stt._balls.Add(slider);
                    result.Add($"{oper[result.Count].operands[0]}+{oper[result.Count].operands[1]}");
                }
            }

            return stt;
        }
    }
}
