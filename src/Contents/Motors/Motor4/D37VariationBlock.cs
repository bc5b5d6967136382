/*
 * Builds a 4×2 time-matching statement: four distinct 24-hour times are generated, and each is
 * written into both cells of a pair. As the controller updates each burrow, cells outside indexes
 * 4–7 have their text replaced by an analog clock set to that time. GenerateVariation subscribes
 * SetBurrows to OnUpdateBurrow and ResetStatement unsubscribes it, so a statement must be reset
 * before the next is generated or handlers stack. Variation "284" uses whole hours, "286" uses
 * five-minute steps, and the others use quarter hours.
 */
using System.Collections.Generic;
using Contents.Motors.Motor4;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class D37VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Burrow indexes that keep their text; every other index becomes a clock in SetBurrows.
        /// </summary>
        private readonly List<int> MIDDLE_ROW_INDEXES = new List<int> { 4, 5, 6, 7 };
        private readonly float CLOCK_SIZE = 1.6f;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            Motor4Controller.Statement statement = new Motor4Controller.Statement();

            statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(4, 2),
                _burrows = new List<Motor4Controller.BurrowAttributes>(),
                _relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4),
                _textSize = 75,
            };

            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;

            Dependencies.MotorController.SetStatementText("S916");

            var totalIterations = statement._matrixSize.x * statement._matrixSize.y;

            for (var i = 0; i < totalIterations; i++)
            {
                statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            // Integer Random.Range excludes the upper bound, so hours run from 0 to 23.
            var hourInterval = new Vector2Int(0, 24);
            var minutesArray = new[] { "00", "15", "30", "45" };

            if (variation == "284")
            {
                minutesArray = new[] { "00" };
            }

            if (variation == "286")
            {
                minutesArray = new[] { "00", "05", "10", "15", "20", "25", "30", "35", "40", "45", "50", "55" };
            }

            var generatedHours = new List<string>();
            var finalValue = string.Empty;
            var randomHour = string.Empty;
            var iteration = 0;
            while (iteration < statement._matrixSize.x)
            {
                randomHour = Random.Range(hourInterval.x, hourInterval.y).ToString();
                // Hour 0 is written as "00"; other hours have no leading zero, as in 7:30.
                if (randomHour == "0")
                {
                    randomHour = "00";
                }

                finalValue = randomHour + ":" + minutesArray[Random.Range(0, minutesArray.Length)];

                // A time is kept only if the helper does not flag it against the earlier ones and
                // it is not an exact duplicate. Otherwise the loop draws again without advancing.
                if (!Dependencies.Utils.IsHourRepeatedMilitaryTime(int.Parse(finalValue.Split(':')[0]), int.Parse(finalValue.Split(':')[1]), generatedHours) && !generatedHours.Contains(finalValue))
                {
                    generatedHours.Add(finalValue);
                    iteration++;
                }
            }


            var moves = 0;
            // Steps 0, 2, 4, 6 over the eight cells. Both cells of a pair get the same time, so
            // one can become a clock while the other keeps the text.
            for (int i = 0; i < statement._burrows.Count; i += statement._matrixSize.y)
            {
                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(generatedHours[moves], null);
                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new Motor4Controller.BurrowAttributes(generatedHours[moves], null);
                moves++;
            }
            return statement;
        }

        public override void ResetStatement()
        {
            // Detaches the handler added in GenerateVariation, so later burrow updates no longer
            // create clocks.
            Dependencies.MotorController.OnUpdateBurrow -= SetBurrows;
            base.ResetStatement();
        }

        private void SetBurrows(GameObject gameObject, int index)
        {
            // Runs for each burrow as the controller updates it; indexes 0–3 get a clock.
            if (!MIDDLE_ROW_INDEXES.Contains(index))
            {
                // Disabling the grid layout stops it from arranging the clock placed under its
                // transform.
                Dependencies.MotorController.StatementBurrows[index].GridLayout.enabled = false;
                GameObject clockInstantiated = Object.Instantiate(Dependencies.Resources.ClockPrefab, Dependencies.MotorController.StatementBurrows[index].GridLayout.transform);
                string[] value = Dependencies.MotorController.TargetStatement._burrows[index]._text.Split(':');
                // Parses the "H:MM" text written in GenerateVariation; for example, "7:30" gives
                // hour 7 and minute 30.
                clockInstantiated.GetComponent<Clock>().Set(short.Parse(value[0]), short.Parse(value[1]));
                clockInstantiated.transform.localScale = Vector3.one * CLOCK_SIZE;
                clockInstantiated.SetActive(true);
                // Clearing the text leaves only the clock visible in the cell.
                Dependencies.MotorController.TargetStatement._burrows[index]._text = string.Empty;
            }
        }
    }
}
