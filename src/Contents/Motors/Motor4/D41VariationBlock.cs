/*
 * Builds a 4×2 capacity-conversion statement. For each pair, a first capacity is picked: either ¼
 * l or ½ l, or a whole amount from 1 to 9 in a unit from l upward in the sorted unit list. The
 * same capacity is then converted into a unit earlier in that list. The two values are randomly
 * swapped before being written to the pair's cells, and the fractions are displayed with fraction
 * signs rather than decimals. Variation "295" restricts units to ml and l; the others also use cl
 * and hl.
 */
using System.Collections.Generic;
using Contents.Motors.Motor4;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor4
{
    public class D41VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Display forms for the entries of capacityUnitAndValuesToShow at the same index: ¼ for
        /// 0.25 l and ½ for 0.5 l.
        /// </summary>
        private readonly string[] CUSTOM_UNITS_NAMES = new string[] { "¼", "½" };

        protected override Motor4Controller.Statement GenerateVariation(string variationId)
        {
            Motor4Controller.Statement statement = new Motor4Controller.Statement();

            statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(4, 2),
                _burrows = new List<Motor4Controller.BurrowAttributes>(),
                _relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4),
                _textSize = 55,
            };



            int totalRows = statement._matrixSize.x * statement._matrixSize.y;

            for (int i = 0; i < totalRows; i++)
            {
                statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            Dependencies.MotorController.SetStatementText("S3368");

            M4Utils.CapacityUnitAndValue firstData = new M4Utils.CapacityUnitAndValue(0, CapacityUnits.l);
            M4Utils.CapacityUnitAndValue secondData = new M4Utils.CapacityUnitAndValue(0, CapacityUnits.l);

            // First capacities already used, so no two pairs start from the same value and unit.
            List<M4Utils.CapacityUnitAndValue> opcoesSorteadas = new List<M4Utils.CapacityUnitAndValue>();

            int maxColumnValue = 9;

            List<M4Utils.CapacityUnitAndValue> capacityUnitAndValuesToShow = new List<M4Utils.CapacityUnitAndValue>()
            {
                new M4Utils.CapacityUnitAndValue(.25f, CapacityUnits.l),
                new M4Utils.CapacityUnitAndValue(.5f, CapacityUnits.l)
            };

            // Largest allowed gap between the numeric enum values of the two units in a pair.
            int maxDifferenceValue = 3;

            List<CapacityUnits> possibleUnits = new List<CapacityUnits>();

            if (variationId != "295")
            {
                possibleUnits = new List<CapacityUnits>()
                {
                    CapacityUnits.ml,
                    CapacityUnits.cl,
                    CapacityUnits.l,
                    CapacityUnits.hl
                };
            }
            else
            {
                possibleUnits = new List<CapacityUnits>()
                {
                    CapacityUnits.ml,
                    CapacityUnits.l,
                };
            }

            // Sorting by enum value sets the order the index arithmetic below relies on. Units
            // from l onward are candidates for the first value, and units before the first value's
            // unit are candidates for its conversion.
            possibleUnits.Sort();

            for (int i = 0; i < totalRows;)
            {
                // Draws 0, 1 or 2. Draws 0 and 1 pick a fraction if it is still unused, while 2 or
                // a used fraction falls through to a random whole amount.
                int index = Random.Range(0, capacityUnitAndValuesToShow.Count + 1);

                if (capacityUnitAndValuesToShow.Count > index && !opcoesSorteadas.Contains(capacityUnitAndValuesToShow[index]))
                {
                    firstData = capacityUnitAndValuesToShow[index];
                }
                else
                {
                    firstData._value = Random.Range(1, maxColumnValue + 1);
                    // Picks from l to the end of the sorted list, so a unit before the first
                    // value's unit always exists; for variation 295 this is only l.
                    firstData._unit = possibleUnits[Random.Range(possibleUnits.IndexOf(CapacityUnits.l), possibleUnits.Count)];

                    while (opcoesSorteadas.Contains(firstData))
                    {
                        firstData._value = Random.Range(1, maxColumnValue + 1);
                        firstData._unit = possibleUnits[Random.Range(possibleUnits.IndexOf(CapacityUnits.l), possibleUnits.Count)];
                    }
                }

                opcoesSorteadas.Add(firstData);

                // An index below the first unit's position always picks a unit earlier in the
                // sorted list.
                int smallerUnitIndex = Random.Range(0, possibleUnits.IndexOf(firstData._unit));
                secondData._unit = possibleUnits[smallerUnitIndex];

                // Rerolls only the second unit; the first stays fixed.
                while (Mathf.Abs((int)secondData._unit - (int)firstData._unit) > maxDifferenceValue)
                {
                    smallerUnitIndex = Random.Range(0, possibleUnits.IndexOf(firstData._unit));
                    secondData._unit = possibleUnits[smallerUnitIndex];
                }

                // The same capacity, expressed in the second unit.
                secondData._value = ConversionController.ConvertVolumeTo(firstData._value, firstData._unit, secondData._unit);

                // Random.value above 0.5 swaps the pair, so either cell may hold the converted
                // value.
                if (Random.value > .5f)
                {
                    var tempValue = firstData;
                    firstData = secondData;
                    secondData = tempValue;
                }

                string finalFirstText;
                string finalSecondText;

                // Only fraction entries can match here, because random first values are whole 1 to
                // 9 amounts and converted values use a different unit. So index still points at
                // the fraction that was picked, even after a swap.
                if (capacityUnitAndValuesToShow.Contains(firstData))
                {
                    finalFirstText = CUSTOM_UNITS_NAMES[index] + " " + UtilFunctions.GetStringCapacityUnit(CapacityUnits.l);
                }
                else
                {
                    finalFirstText = firstData._value + " " + UtilFunctions.GetStringCapacityUnit(firstData._unit);
                }

                // Same check for the other cell, reusing the index from the draw.
                if (capacityUnitAndValuesToShow.Contains(secondData))
                {
                    finalSecondText = CUSTOM_UNITS_NAMES[index] + " " + UtilFunctions.GetStringCapacityUnit(CapacityUnits.l);
                }
                else
                {
                    finalSecondText = secondData._value + " " + UtilFunctions.GetStringCapacityUnit(secondData._unit);
                }

                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(finalFirstText, null);
                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new Motor4Controller.BurrowAttributes(finalSecondText, null);

                // Advances to the next pair's first position: 0, 2, 4, 6.
                i += statement._matrixSize.y;
            }

            return statement;
        }
    }
}
