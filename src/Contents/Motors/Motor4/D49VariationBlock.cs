/*
 * Builds a 4×3 angle-matching statement. Four of five options (90°, 180°, 360°, a random 15–75°
 * angle and a random 105–165° angle) are drawn without repeats. Each fills a group of three cells
 * with its degrees, its translated name upper-cased, and its degrees again. GenerateVariation
 * subscribes SetBurrows to OnUpdateBurrow and ResetStatement removes it. As each burrow updates,
 * SetBurrows replaces degree text with an angle drawing outside indexes 4–7 for variation "453",
 * and only on indexes 0–3 for "454".
 */
using System.Collections.Generic;
using System.Linq;
using Contents.Motors.Commons;
using Contents.Motors.Motor4;
using Core.TranslationModule.Components;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class D49VariationBlock : M4VariationBlock
    {
        private readonly List<int> FIRST_ROW_INDEXES = new List<int> { 0, 1, 2, 3 };
        private readonly List<int> MIDDLE_ROW_INDEXES = new List<int> { 4, 5, 6, 7 };
        private readonly List<int> THIRD_ROW_INDEXES = new List<int> { 8, 9, 10, 11 };
        /// <summary>
        /// Color passed to every angle drawing.
        /// </summary>
        private readonly Color32 ANGLE_COLOR = Color.white;

        protected override Motor4Controller.Statement GenerateVariation(string variationId)
        {
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;
            Motor4Controller.Statement statement = new Motor4Controller.Statement();

            statement._matrixSize = new Vector2Int(4, 3);
            statement._burrows = new List<Motor4Controller.BurrowAttributes>();

            statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix3x4);

            statement._textSize = 45;

            Dependencies.MotorController.SetStatementText("S3415");

            int totalRows = statement._matrixSize.x * statement._matrixSize.y;

            for (int i = 0; i < totalRows; i++)
            {
                statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            // Integer Random.Range excludes the upper bound: 1–5 × 15 gives 15–75, and 7–11 × 15
            // gives 105–165.
            int randomLowAngle = Random.Range(1, 6) * 15;
            int randomHighAngle = Random.Range(7, 12) * 15;

            // Pairs a translation key with the degrees shown for it. There are five options for
            // four groups, so one is left out each time.
            var possibleOptions = new List<KeyValuePair<string, int>>()
            {
                new KeyValuePair<string, int>("S3308", 90),
                new KeyValuePair<string, int>("S3312", 180),
                new KeyValuePair<string, int>("S3311", 360),
                new KeyValuePair<string, int>("S3309", randomLowAngle),
                new KeyValuePair<string, int>("S3310", randomHighAngle)
            };

            int randomIndex;
            string pickedText;

            // i takes 0, 3, 6, 9 because each option fills three cells through BurrowPositions.
            for (int i = 0; i < totalRows;)
            {
                randomIndex = Random.Range(0, possibleOptions.Count);
                pickedText = TextTranslator.GetCurrentLanguageValue(possibleOptions[randomIndex].Key, 0, out _, false).ToUpper();

                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(possibleOptions[randomIndex].Value.ToString(), null);

                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new Motor4Controller.BurrowAttributes(pickedText, null);

                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 2]] = new Motor4Controller.BurrowAttributes(possibleOptions[randomIndex].Value.ToString(), null);

                // Removing the drawn option keeps the four groups distinct.
                possibleOptions.RemoveAt(randomIndex);
                i += statement._matrixSize.y;
            }

            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.MotorController.OnUpdateBurrow -= SetBurrows;
            base.ResetStatement();
        }

        /// <summary>
        /// Reads the variation from the controller, because the handler receives only the burrow
        /// object and its index.
        /// </summary>
        private void SetBurrows(GameObject gameObject, int index)
        {
            var burrowRect = Dependencies.MotorController.StatementBurrows[index].GridLayout.transform;
            if (Dependencies.MotorController.Variation == "453")
            {
                // int.Parse below needs each index outside 4–7 to hold degree text rather than a
                // translated name, so it depends on where BurrowPositions places the i + 1 cells.
                if (!MIDDLE_ROW_INDEXES.Contains(index))
                {
                    Angle angle = Dependencies.Resources.AnglePrefab.InstantiateAndGet<Angle>(burrowRect);

                    angle.transform.localScale = Vector3.one * 0.5f;
                    angle.SetLineType(Angle.LineType.FULL);
                    Debug.Log(Dependencies.MotorController.TargetStatement._burrows[index]._text);
                    angle.SetAngle(int.Parse(Dependencies.MotorController.TargetStatement._burrows[index]._text), ANGLE_COLOR);

                    Debug.Log("Parsed: " + index);
                    // Clearing the text leaves only the drawing in the cell.
                    Dependencies.MotorController.TargetStatement._burrows[index]._text = string.Empty;

                    if (THIRD_ROW_INDEXES.Contains(index))
                    {
                        // Third-row angles get a random 90, 180 or 270 degree turn, while
                        // first-row drawings keep their default rotation.
                        var angleToRotation = (Random.Range(1, 4) * 90);
                        angle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleToRotation));
                    }
                }
            }
            else if (Dependencies.MotorController.Variation == "454")
            {
                // Only indexes 0–3 become drawings; the other rows keep their text.
                if (FIRST_ROW_INDEXES.Contains(index))
                {
                    Angle angle = Dependencies.Resources.AnglePrefab.InstantiateAndGet<Angle>(burrowRect);
                    angle.transform.localScale = Vector3.one * 0.5f;
                    angle.SetLineType(Angle.LineType.FULL);

                    angle.SetAngle(int.Parse(Dependencies.MotorController.TargetStatement._burrows[index]._text), ANGLE_COLOR);
                    Dependencies.MotorController.TargetStatement._burrows[index]._text = string.Empty;
                }
            }
        }
    }
}
