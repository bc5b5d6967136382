/*
 * Builds a text-only statement: a 4x2 matrix by default, or 3x2 for variation "330". Each burrow
 * gets a translated string, taken in order from STATEMENT_TEXTS and placed at the matching
 * BurrowPositions slot.
 */
using Core.TranslationModule.Components;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class E9VariationBlock : M4VariationBlock
    {
        private readonly string[] STATEMENT_TEXTS = new[] { "S3625", "S3685", "S3682", "S3686", "S3683", "S3687", "S3684", "S3688" };

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            var statement = new Motor4Controller.Statement();
            
            statement._textSize = 30;
            Dependencies.MotorController.SetStatementText("S3670");
            statement._matrixSize = new Vector2Int(4,2);
            statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4);

            if (variation == "330")
            {
                statement._matrixSize = new Vector2Int(3, 2);
                statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x3);
            }

            var burrowCount = statement._matrixSize.x * statement._matrixSize.y;

            // Placeholders make the list long enough that the next loop can assign by position
            // index.
            for (var i = 0; i < burrowCount; i++)
                statement._burrows.Add(new Motor4Controller.BurrowAttributes(""));

            // A 4x2 matrix uses all eight text keys and a 3x2 matrix uses the first six.
            for (var i = 0; i < burrowCount; i++)
                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(TextTranslator.GetCurrentLanguageValue(STATEMENT_TEXTS[i], 0, out _, false));

            return statement;
        }
    }
}
