/*
 * Builds a length-conversion statement of three columns, each showing a length in one unit above
 * the same length in another unit. _possibleConversions lists, for each source unit, the target
 * units and the range of random values drawn for them. GenerateVariation picks three distinct
 * source units and, for each, draws a value whose metre equivalent is not already used. It
 * converts that value to the target unit and writes the pair into the column's two burrows. The
 * per-statement lists accumulate during this process and must be emptied by ResetStatement before
 * the next statement, because the unit and value picks reject anything already stored.
 */
using Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    using static Motor4Controller;

    public class D27VariationBlock : M4VariationBlock
    {
        // Contains possible conversion by longitude type, such as mm->(cm, m)
        private readonly Dictionary<LongitudeUnits, LongitudeRelation[]> _possibleConversions = new Dictionary<LongitudeUnits, LongitudeRelation[]>
        {
            {LongitudeUnits.mm, new[] {new LongitudeRelation(10, 1, 100, LongitudeUnits.cm), new LongitudeRelation(1000, 1, 9, LongitudeUnits.m)}},
            {LongitudeUnits.cm, new[] {new LongitudeRelation(1, 1, 99, LongitudeUnits.mm), new LongitudeRelation(100, 1, 99, LongitudeUnits.m)}},
            {LongitudeUnits.m, new[] {new LongitudeRelation(1, 1, 99, LongitudeUnits.cm), new LongitudeRelation(1000, 1, 9, LongitudeUnits.km)}},
            {LongitudeUnits.km, new[] {new LongitudeRelation(1, 1, 9, LongitudeUnits.m)}}
        };

        /// <summary>
        /// Source units to draw from; three of these four are used per statement.
        /// </summary>
        private readonly LongitudeUnits[] _longitudesList = {LongitudeUnits.mm, LongitudeUnits.cm, LongitudeUnits.m, LongitudeUnits.km};

        #region Statements Changeables

        /// <summary>
        /// Indexed by column: the source value, its metre equivalent, and its value in the target
        /// unit.
        /// </summary>
        private List<int> _usedNumbers = new List<int>();
        private List<float> _convertedNumbers = new List<float>();
        private List<float> _conversionNumbers = new List<float>();

        /// <summary>
        /// Source unit and chosen relation for each column, with the same indexing.
        /// </summary>
        private List<LongitudeUnits> _unitsList = new List<LongitudeUnits>();
        private List<LongitudeRelation> _unitsConversionList = new List<LongitudeRelation>();

        #endregion

        /// <summary>
        /// Exact float comparison against the metre values already used; the argument is a metre
        /// value.
        /// </summary>
        public bool IsValueContained(float index)
        {
            return _convertedNumbers.Contains(index);
        }

        public bool IsLongitudeContained(LongitudeUnits unit)
        {
            return _unitsList.Contains(unit);
        }

        protected override Statement GenerateVariation(string variationId)
        {
            var statement = new Statement
            {
                _matrixSize = new Vector2Int(3, 2),
                _burrows = new List<BurrowAttributes>(),
                _relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix2x3),
                _textSize = 45
            };

            Dependencies.MotorController.SetStatementText("S5019");

            var burrows = statement._matrixSize.x * statement._matrixSize.y;
            // One shared placeholder instance fills all six slots; the writes further down replace
            // slots with new objects.
            var burrowAttributes = new BurrowAttributes("");

            for (int i = 0; i < burrows; i++)
            {
                statement._burrows.Add(burrowAttributes);
            }

            //Generate numbers conversion
            for (int i = 0; i < statement._matrixSize.x; i++)
            {
                LongitudeUnits unit;
                // Rejection sampling of three columns from four units; it ends only if _unitsList
                // was emptied by ResetStatement before this call.
                do
                {
                    unit = _longitudesList[Random.Range(0, _longitudesList.Length)];
                } while (IsLongitudeContained(unit));

                _unitsList.Add(unit);
                int relationIndex = Random.Range(0, _possibleConversions[unit].Length);
                _unitsConversionList.Add(_possibleConversions[unit][relationIndex]);
            }

            //Apply conversions
            for (int i = 0; i < _unitsConversionList.Count; i++)
            {
                LongitudeRelation conversion = _unitsConversionList[i];
                float meterConversion;

                int usedNumber;
                // Redraws while the metre value matches one already used, so no two columns show
                // the same length. Example: mm to cm with a draw of 25 gives 250 mm.
                do
                {
                    //number to be used to be converted and displayed
                    usedNumber = conversion.Multiplier * Random.Range(conversion.Min, conversion.Max);
                    meterConversion = ConversionController.ConvertLongitudeTo(usedNumber, _unitsList[i], LongitudeUnits.m);
                } while (IsValueContained(meterConversion));

                _usedNumbers.Add(usedNumber);
                _convertedNumbers.Add(meterConversion);
                // The second displayed value is the same length in the relation's target unit.
                _conversionNumbers.Add(ConversionController.ConvertLongitudeTo(usedNumber, _unitsList[i], _unitsConversionList[i].LongitudeUnit));
            }

            var ouputTexts = new string[burrows];

            var conversionIndex = 0;
            var rows = statement._matrixSize.y;
            // rows is 2, so i takes 0, 2, 4 and conversionIndex 0, 1, 2: slot i gets the source
            // length and slot i+1 the converted one.
            for (int i = 0; i < statement._burrows.Count; i += rows)
            {
                ouputTexts[i] = UtilFunctions.NumberToString(_usedNumbers[conversionIndex]) + " " + UtilFunctions.GetStringLongitudeUnit(_unitsList[conversionIndex], _usedNumbers[conversionIndex]);
                ouputTexts[i + 1] = UtilFunctions.NumberToString(_conversionNumbers[conversionIndex]) + " " + UtilFunctions.GetStringLongitudeUnit(_unitsConversionList[conversionIndex].LongitudeUnit, _conversionNumbers[conversionIndex]);
                conversionIndex++;
            }

            for (int i = 0; i < statement._burrows.Count; i += rows)
            {
                statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(ouputTexts[i]);
                statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(ouputTexts[i + 1]);
            }


            return statement;
        }

        /// <summary>
        /// Empties every per-statement list so the next call can again pick any unit and any value.
        /// </summary>
        public override void ResetStatement()
        {
            _usedNumbers.Clear();
            _convertedNumbers.Clear();
            _conversionNumbers.Clear();
            _unitsList.Clear();
            _unitsConversionList.Clear();

            base.ResetStatement();
        }

        /// <summary>
        /// Target unit together with the factor and the Min/Max bounds for the random source value;
        /// Max is excluded, as with Unity's int Random.Range.
        /// </summary>
        private struct LongitudeRelation
        {
            public LongitudeUnits LongitudeUnit { get; }
            public int Multiplier { get; }
            public int Min { get; }
            public int Max { get; }

            public LongitudeRelation(int multiplier, int min, int max, LongitudeUnits longitudeUnit)
            {
                Multiplier = multiplier;
                Min = min;
                Max = max;
                LongitudeUnit = longitudeUnit;
            }
        }
    }
}
