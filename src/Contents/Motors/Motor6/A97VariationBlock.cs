/*
 * Builds a six-button multiplication round. The variation id picks a table, and each button is
 * randomly marked correct or wrong. Correct buttons get distinct results drawn from that table.
 * Wrong ones get distinct results that the table does not divide. The texts go to the motor
 * controller, and each created button's correct flag is then copied from the same mask by index.
 * The stored table is read later by Help, which adds a table hint at step 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyBox;
using TMPro;
using Core.UI.Others;
using Core.TranslationModule.Components;

namespace Contents.Motors.Motor6
{
    // MOTOR 6 - Variação 97

    public class A97VariationBlock : M6VariationBlock
    {
        /// <summary>
        /// Set by GenerateVariation and read by Help, so Help always refers to the most recently
        /// generated round.
        /// </summary>
        private int _multiplicationTable;

        protected override Motor6Controller.Motor6Variation GenerateVariation(int variationId)
        {
            // Variação 97 iniciando em 382
            switch (variationId)
            {
                // Ids 382 to 389 each map to a fixed table, e.g. id 385 gives table 8.
                case 382: _multiplicationTable = 2; break;
                case 383: _multiplicationTable = 5; break;
                case 384: _multiplicationTable = 4; break;
                case 385: _multiplicationTable = 8; break;
                case 386: _multiplicationTable = 3; break;
                case 387: _multiplicationTable = 6; break;
                case 388: _multiplicationTable = 9; break;
                case 389: _multiplicationTable = 7; break;
                // Unity's integer Random.Range excludes the upper bound, so this picks a table
                // from 2 to 9; unknown ids fall back to 2.
                case 390: _multiplicationTable = Random.Range(2, 10); break;
                default: _multiplicationTable = 2; break;
            }

            var numButtons = 6;

            var motor6Variation = new Motor6Controller.Motor6Variation();
            var isRandomOperation = new bool[numButtons];
            var expectedResult = 0;

            // Determine which buttons hold correct results
            for (int i = 0; i < isRandomOperation.Length; i++)
            {
                // Each button is independently correct with roughly even odds, and expectedResult
                // counts how many were marked.
                isRandomOperation[i] = Random.value > 0.5f;

                if (isRandomOperation[i])
                {
                    expectedResult++;
                }
            }

            // If all six came out wrong (about 1 in 64), one random index is forced correct so the
            // round always has at least one right answer.
            if (expectedResult <= 0)
            {
                isRandomOperation[Random.Range(0, isRandomOperation.Length)] = true;
            }

            // Generate buttons
            var resultsStrings = new List<string>();
            MultiplicationVariationGenerator.Multiplication m;

            for (int i = 0; i < isRandomOperation.Length; i++)
            {
                // Correct results
                if (isRandomOperation[i])
                {
                    m = MultiplicationVariationGenerator.GetRandomMultiple(_multiplicationTable, 2, 9);

                    // Redraw until the text is new, so no two buttons show the same number.
                    while (resultsStrings.Contains(m._result.ToString()))
                    {
                        m = MultiplicationVariationGenerator.GetRandomMultiple(_multiplicationTable, 2, 9);
                    }

                    resultsStrings.Add(m._result.ToString());
                }

                // Wrong results
                else
                {
                    m = MultiplicationVariationGenerator.GetRandomMultiple(Random.Range(2, 10), 2, 9);

                    // A wrong result must not be divisible by the table: with table 4, 12 from 6×2
                    // is rejected, while 15 from 3×5 is kept.
                    while (m._result % _multiplicationTable == 0 || resultsStrings.Contains(m._result.ToString()))
                    {
                        m = MultiplicationVariationGenerator.GetRandomMultiple(Random.Range(2, 10), 2, 9);
                    }

                    resultsStrings.Add(m._result.ToString());
                }
            }

            // The resultsStrings order matches the mask order, so text i belongs to button i.
            Dependencies.MotorController.CreateVariation(motor6Variation, numButtons, "C141", new string[] { TextTranslator.ValueToId(_multiplicationTable) });
            Dependencies.MotorController.SetButtonTexts(resultsStrings.ToArray(), 80);

            for (int i = 0; i < motor6Variation._buttons.Length; i++)
            {
                // Correctness is applied by index after creation, pairing each button with the
                // text built at the same loop position.
                motor6Variation._buttons[i]._correct = isRandomOperation[i];
            }

            return motor6Variation;
        }
        private MultiplicationTablesHelpController _multiplicationTablesHelpController = new MultiplicationTablesHelpController();

        public override void Help(int variationId, bool calledByHelper)
        {
            // The table hint shows only on step 1 and only when the helper yields a composition;
            // the base help runs in every case.
            if (Dependencies.MotorController.CurrentStep == 1 &&
                _multiplicationTablesHelpController.GetHelpTextIdComposition(0, _multiplicationTable, out MultiplicationTablesHelpController.HelpTextComposition helpTextComposition,
                MultiplicationTablesHelpController.ActivityType.Motor6))
            {
                    Dependencies.MotorController.GetHelpComponent.ShowHelpText(helpTextComposition.TextId, helpTextComposition.Parameters, UIBaffle.BaffleType.vertical);
            }

            base.Help(variationId, calledByHelper);
        }

        public override void ResetVariation()
        {
            base.ResetVariation();
            // Clears the helper's own state alongside the base reset.
            _multiplicationTablesHelpController.Reset();
        }
    }
}
