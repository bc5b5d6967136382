/*
 * Builds a 4×2 mass-conversion matching statement: four masses are generated, each is converted
 * into a second unit, and each original and its converted form are written into the two cells of a
 * pair. First come zero to two fixed fraction-of-a-kilogram rows, then random masses whose target
 * unit and multiplier come from two index-aligned tables. A list of gram equivalents rejects any
 * repeated quantity. Variation "275" limits units to g, kg and t and always takes the first listed
 * conversion, while "276" uses all six units.
 */
using System.Collections.Generic;
using Contents.Motors.Motor4;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor4
{
    public class D34VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Target units a source unit can be converted into. Entry k of each array pairs with entry
        /// k for the same key in AVAILABLE_NUMBER_CONVERSIONS, so both arrays for a key must keep
        /// the same length and order.
        /// </summary>
        private readonly Dictionary<MassUnits, MassUnits[]> AVAILABLE_CONVERSIONS = new Dictionary<MassUnits, MassUnits[]>()
        {
            {  MassUnits.mg, new MassUnits[] { MassUnits.cg, MassUnits.dg, MassUnits.g } },
            {  MassUnits.cg, new MassUnits[] { MassUnits.mg, MassUnits.dg, MassUnits.g } },
            {  MassUnits.dg, new MassUnits[] { MassUnits.cg, MassUnits.cg, MassUnits.mg, MassUnits.g, MassUnits.g } },
            {  MassUnits.g, new MassUnits[] { MassUnits.kg, MassUnits.dg, MassUnits.cg, MassUnits.mg } },
            {  MassUnits.kg, new MassUnits[] { MassUnits.g,  MassUnits.t } },
            {  MassUnits.t, new MassUnits[] { MassUnits.kg } },
        };

        /// <summary>
        /// Multiplier applied to the random base number for the conversion at the same index, so
        /// the source value converts to a whole number in the target unit. For example, g to kg at
        /// index 0 uses 1000, which gives 1000 to 8000 g for base numbers 1 to 8.
        /// </summary>
        private readonly Dictionary<MassUnits, int[]> AVAILABLE_NUMBER_CONVERSIONS = new Dictionary<MassUnits, int[]>()
        {
            {  MassUnits.mg, new int[] { 10, 100, 1000} },
            {  MassUnits.cg, new int[]{ 1, 10, 100 } },
            {  MassUnits.dg, new int[]{ 1,10,1,10, 100 } },
            {  MassUnits.g, new int[]{ 1000,1,1, 1} },
            {  MassUnits.kg, new int[]{ 1, 1000 } },
            {  MassUnits.t, new int[]{ 1 } },
        };


        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            Motor4Controller.Statement statement = new Motor4Controller.Statement();

            Dependencies.MotorController.SetStatementText("S913");

            statement._textSize = 60;
            statement._burrows = new List<Motor4Controller.BurrowAttributes>();

            statement._matrixSize = new Vector2Int(4, 2);

            // Eight cells (4 columns × 2 rows). Each must exist as an empty placeholder before the
            // placement loop writes to it by BurrowPositions index.
            int totalRows = statement._matrixSize.x * statement._matrixSize.y;

            for (int i = 0; i < totalRows; i++)
            {
                statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4);


            #region BUGCORRECTION || C-7150
            MassUnits[] AVAILABLE_UNITS = new MassUnits[0];
            // Number of fixed fraction rows: 0, 1 or 2, because integer Random.Range excludes the
            // upper bound.
            int fixedUnitIndex = Random.Range(0, 3);
            // Gram equivalents of every mass already used, so no two rows show the same quantity
            // in different units.
            List<float> alreadySelectedOptions = new List<float>();
            List<DataType> values = new List<DataType>();

            // Exclusive upper bound for the random base number: 9 gives 1 to 8, and 10 gives 1 to
            // 9.
            int minValue = 0;
            switch (variation)
            {
                case "275":
                    AVAILABLE_UNITS = new MassUnits[] { MassUnits.g, MassUnits.kg, MassUnits.t };
                    minValue = 9;
                    break;

                case "276":
                    AVAILABLE_UNITS = new MassUnits[] { MassUnits.mg, MassUnits.cg, MassUnits.dg, MassUnits.g, MassUnits.kg, MassUnits.t };
                    minValue = 10;
                    break;
            }


            // Random rows fill whatever the fixed rows leave of the four pairs; for example,
            // fixedUnitIndex 2 leaves 2.
            int fixedRows = statement._matrixSize.x - fixedUnitIndex;
            // Counting down makes i == 2 produce the ½ row (500) before the ¼ row (250). With
            // fixedUnitIndex 1 only the ¼ row is made.
            for (int i = fixedUnitIndex; i > 0; i--)
            {
                DataType dataType = new DataType();
                string text;

                if (i == 2)
                {
                    dataType.value = 500;
                    text = "½";
                }
                else
                {
                    dataType.value = 250;
                    text = "¼";
                }

                // The text shows a fraction of a kilogram while the value is stored in grams. The
                // converting loop below then turns g into g, so the partner cell reads 500 or 250
                // in grams.
                dataType.text = string.Format(text + " " + UtilFunctions.GetStringMassUnit(MassUnits.kg, (int)dataType.value), new object[] { });
                dataType.unit = MassUnits.g;
                dataType.convertToUnit = MassUnits.g;

                alreadySelectedOptions.Add(ConversionController.ConvertMassTo(dataType.value, dataType.unit, MassUnits.g));
                values.Add(dataType);
            }

            DataType data = new DataType();
            int pickedIndex = 0;
            int conversionNumber = 0;
            for (int i = 0; i < fixedRows; i++)
            {
                data = new DataType();

                pickedIndex = Random.Range(0, AVAILABLE_UNITS.Length);
                data.unit = AVAILABLE_UNITS[pickedIndex];

                // The index chosen here selects both the target unit and its multiplier from the
                // paired tables.
                int randomConversionIndex = Random.Range(0, AVAILABLE_CONVERSIONS[data.unit].Length);

                if (variation == "275")
                {
                    // Range(0, 1) always returns 0, so variation 275 uses each unit's first listed
                    // conversion: g to kg, kg to g, t to kg.
                    randomConversionIndex = Random.Range(0, 1);
                }

                data.convertToUnit = AVAILABLE_CONVERSIONS[data.unit][randomConversionIndex];

                conversionNumber = AVAILABLE_NUMBER_CONVERSIONS[data.unit][randomConversionIndex];

                // For example, unit mg at index 2 (to g, multiplier 1000) with minValue 10 gives
                // 1000 to 9000 mg.
                data.value = GenerateRandomMass(minValue, conversionNumber);

                // Redraws only the number, keeping the unit and target, until its gram equivalent
                // is new.
                while (alreadySelectedOptions.Contains(ConversionController.ConvertMassTo(data.value, data.unit, MassUnits.g)))
                {
                    data.value = GenerateRandomMass(minValue, conversionNumber);
                }

                alreadySelectedOptions.Add(ConversionController.ConvertMassTo(data.value, data.unit, MassUnits.g));
                data.text = string.Format("{0} " + UtilFunctions.GetStringMassUnit(data.unit, (int)data.value), data.value);

                values.Add(data);
            }

            // Converts the first four entries (fixed rows first, then random rows) and appends the
            // results, so values[k + 4] is the converted form of values[k].
            for (int i = 0; i < statement._matrixSize.x; i++)
            {
                data = new DataType();

                // The int cast truncates any fractional conversion result.
                data.value = (int)ConversionController.ConvertMassTo(values[i].value, values[i].unit, values[i].convertToUnit);

                data.text = string.Format("{0} " + UtilFunctions.GetStringMassUnit(values[i].convertToUnit, (int)data.value), data.value);
                values.Add(data);
            }

            int currentIndex = 0;

            // Steps 0, 2, 4, 6. Each pass writes an original and its conversion into one pair's
            // two cells through BurrowPositions.
            for (int i = 0; i < statement._burrows.Count; i += statement._matrixSize.y)
            {
                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new Motor4Controller.BurrowAttributes(values[currentIndex].text, null);
                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new Motor4Controller.BurrowAttributes(values[currentIndex + 4].text, null);
                currentIndex++;
            }
            #endregion

            return statement;
        }

        /// <summary>
        /// Returns multiplier times a whole number from 1 to maxValue − 1. The caller passes
        /// minValue here.
        /// </summary>
        private float GenerateRandomMass(int maxValue, int multiplier)
        {
            return multiplier * Random.Range(1, maxValue);
        }

        /// <summary>
        /// One mass entry: value is expressed in unit, and convertToUnit is the unit of its partner
        /// cell. Converted entries set only value and text.
        /// </summary>
        private struct DataType
        {
            public MassUnits unit;
            public float value;
            public string text;
            public MassUnits convertToUnit;
        }

    }
}
