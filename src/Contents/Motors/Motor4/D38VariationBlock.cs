/*
 * Builds a 4×2 time-equivalence statement from two index-aligned lists of fixed values: entry k of
 * the text list (such as 2 min) matches entry k of the measure list (such as 120 s). Variation
 * "287" or "288" selects which set is loaded. GenerateStatement then draws four entries at random
 * and formats the text side with translated words for amounts below 1. It formats the measure side
 * as a translated trimester count when the value carries a .3 fraction. Both are written
 * upper-cased into a cell pair, and the entry is removed from both lists. The helpers share state
 * through fields, so GenerateVariation must call them in the order shown.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Motor4;
using Core.TranslationModule.Components;
using UnityEngine;
using static Contents.Motors.Motor4.Motor4Controller;

namespace Contents.Motors.Motor4
{
    public class D38VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Translation keys for text-side amounts below 1. Every such amount in the lists needs a
        /// key here, or the dictionary lookup throws.
        /// </summary>
        readonly Dictionary<float, string> _parsingUnits = new Dictionary<float, string>()
        {
            [0] = "S1794",
            [0.25f] = "S3056",
            [0.5f] = "S1795",
        };

        /// <summary>
        /// Statement under construction, created by SetStatementParameters and read by every other
        /// helper.
        /// </summary>
        private Statement _statement;
        private int _totalIterations;
        /// <summary>
        /// Left-hand values of each pair. Index k must stay aligned with _defaultMeasureValues[k],
        /// which is why both lists are always removed from together.
        /// </summary>
        private List<TimeUnit> _defaultTextValues = new List<TimeUnit>();
        private List<TimeUnit> _defaultMeasureValues = new List<TimeUnit>();

        protected override Statement GenerateVariation(string variationId)
        {
            // SetStatementParameters must run first, because UpdateTotalIterations reads the
            // matrix size and InitializeBurrows needs that count before GenerateStatement writes
            // by position.
            SetStatementParameters();
            AssignTimeValuesWithUnits(variationId);
            UpdateTotalIterations();
            InitializeBurrows();

            GenerateStatement();

            return _statement;
        }

        private void GenerateStatement()
        {
            var sizeY = _statement._matrixSize.y;
            int moves = 0;

            // moves advances by the row count (2), taking 0, 2, 4, 6, so four pairs are drawn from
            // the eight or seven loaded entries.
            while (moves < _totalIterations)
            {
                var randomIndex = UnityEngine.Random.Range(0, _defaultTextValues.Count);
                string finalValuesText = string.Empty;
                // The unit word is chosen with the amount truncated to int, so 0.5 and 0.25 pass 0
                // to GetStringTimeUnit.
                var parsedUnitText = GetParsedUnitsFromIndex(randomIndex);

                // Amounts below 1 (0, 0.25, 0.5) are written as translated words instead of
                // digits.
                if (DoesNumberValueNeedToTranslate(randomIndex))
                {
                    var value = TextTranslator.GetCurrentLanguageValue(_parsingUnits[_defaultTextValues[randomIndex].NumberValue], 0, out _, false);
                    switch (_defaultTextValues[randomIndex].NumberValue)
                    {
                        case 0:
                            finalValuesText = value + " " + parsedUnitText;
                            break;

                        case 0.5f:
                            finalValuesText = value + " " + parsedUnitText;
                            break;

                        // For 0.25 the translated text stands alone, with no unit appended.
                        case 0.25f:
                            finalValuesText = value;
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Whole amounts are shown as digits followed by the unit word, as in 600 with
                    // the seconds word.
                    finalValuesText = _defaultTextValues[randomIndex].NumberValue + " " + parsedUnitText;
                }

                string finalMeasureText = CheckGenerateValuesWithTrimester(randomIndex);
                ApplyTextToBurrows(moves, finalValuesText, finalMeasureText);
                // Removing from both lists keeps the pairing aligned and prevents the entry from
                // being drawn again.
                RemoveValuesFromContainers(randomIndex);

                moves += sizeY;
            }
        }

        /// <summary>
        /// A trimester-marked value is shown as a count of trimesters; any other value is shown as
        /// its number and unit word.
        /// </summary>
        private string CheckGenerateValuesWithTrimester(int randomIndex)
        {
            string parsedValue;
            string text;
            if (IsIndexATrimester(randomIndex))
            {
                // Drops the .3 marker and divides by three: 3.3 gives 1, and 12.3 gives 4.
                var division = Mathf.Floor(_defaultMeasureValues[randomIndex].NumberValue) / 3;
                // One translation key is used when the count is exactly 1, and the other for any
                // other count.
                var trimesterText = TextTranslator.GetCurrentLanguageValue(division == 1 ? "S3346" : "S3347", 0, out _, false);
                text = $"{division} {trimesterText}";
            }
            else
            {
                parsedValue = Utils.UtilFunctions.GetStringTimeUnit(_defaultMeasureValues[randomIndex].Unit, (int)_defaultMeasureValues[randomIndex].NumberValue);
                text = $"{_defaultMeasureValues[randomIndex].NumberValue} {parsedValue}";

            }

            return text;
        }

        private void RemoveValuesFromContainers(int randomIndex)
        {
            _defaultTextValues.RemoveAt(randomIndex);
            _defaultMeasureValues.RemoveAt(randomIndex);
        }

        private void ApplyTextToBurrows(int i, string finalValuesText, string finalMeasureText)
        {
            _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(finalValuesText.ToUpper(), null);
            _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(finalMeasureText.ToUpper(), null);
        }

        private bool IsIndexATrimester(int randomIndex)
        {
            // The .3 fractional part acts as a marker. 3.3f minus 3 is about 0.29999995, which
            // rounds to 0.3 and matches; whole values such as 120 give 0 and do not.
            return Math.Round(_defaultMeasureValues[randomIndex].NumberValue - Mathf.Floor(_defaultMeasureValues[randomIndex].NumberValue), 1) == 0.3;
        }

        private bool DoesNumberValueNeedToTranslate(int randomIndex)
        {
            return _defaultTextValues[randomIndex].NumberValue < 1;
        }

        private string GetParsedUnitsFromIndex(int randomIndex)
        {
            return Utils.UtilFunctions.GetStringTimeUnit(_defaultTextValues[randomIndex].Unit, (int)_defaultTextValues[randomIndex].NumberValue);
        }

        private void InitializeBurrows()
        {
            for (int i = 0; i < _totalIterations; i++)
            {
                _statement._burrows.Add(new BurrowAttributes("", null));
            }
        }

        /// <summary>
        /// Eight for the 4×2 matrix. InitializeBurrows loops to this count, and GenerateStatement
        /// stops at it.
        /// </summary>
        private void UpdateTotalIterations()
        {
            _totalIterations = _statement._matrixSize.x * _statement._matrixSize.y;
        }

        /// <summary>
        /// Only ids 287 and 288 add data; any other id leaves the lists unchanged.
        /// </summary>
        private void AssignTimeValuesWithUnits(string variationId)
        {
            if (variationId == "287")
            {
                _defaultTextValues.AddRange(new List<TimeUnit>()
                {
                    new TimeUnit(2, Utils.TimeUnits.min),
                    new TimeUnit(3, Utils.TimeUnits.min),
                    new TimeUnit(0.5f, Utils.TimeUnits.min),
                    new TimeUnit(600, Utils.TimeUnits.s),
                    new TimeUnit(0.25f, Utils.TimeUnits.h),
                    new TimeUnit(0.5f, Utils.TimeUnits.year),
                    new TimeUnit(0, Utils.TimeUnits.h),
                    new TimeUnit(0.5f, Utils.TimeUnits.day),
                });

                _defaultMeasureValues.AddRange(new List<TimeUnit>()
                {
                    new TimeUnit(120, Utils.TimeUnits.s),
                    new TimeUnit(180, Utils.TimeUnits.s),
                    new TimeUnit(30, Utils.TimeUnits.s),
                    new TimeUnit(10, Utils.TimeUnits.min),
                    new TimeUnit(15, Utils.TimeUnits.min),
                    new TimeUnit(6, Utils.TimeUnits.month),
                    new TimeUnit(30, Utils.TimeUnits.min),
                    new TimeUnit(12, Utils.TimeUnits.h),
                });
            }
            else if (variationId == "288")
            {
                _defaultTextValues.AddRange(new List<TimeUnit>()
                {
                    new TimeUnit(3, Utils.TimeUnits.month),
                    new TimeUnit(1, Utils.TimeUnits.year),
                    new TimeUnit(4, Utils.TimeUnits.week),
                    new TimeUnit(0.5f, Utils.TimeUnits.year),
                    new TimeUnit(0, Utils.TimeUnits.h),
                    new TimeUnit(0.5f, Utils.TimeUnits.day),
                    new TimeUnit(0.5f, Utils.TimeUnits.min),
                });

                // 3.3 and 12.3 months carry the trimester marker and pair with 3 months and 1 year
                // on the text side.
                _defaultMeasureValues.AddRange(new List<TimeUnit>()
                {
                    new TimeUnit(3.3f, Utils.TimeUnits.month),
                    new TimeUnit(12.3f, Utils.TimeUnits.month),
                    new TimeUnit(1, Utils.TimeUnits.month),
                    new TimeUnit(6, Utils.TimeUnits.month),
                    new TimeUnit(30, Utils.TimeUnits.min),
                    new TimeUnit(12, Utils.TimeUnits.h),
                    new TimeUnit(30, Utils.TimeUnits.s),
                });
            }
        }

        /// <summary>
        /// Creates the _statement that every later helper reads.
        /// </summary>
        private void SetStatementParameters()
        {
            _statement = new Statement()
            {
                _matrixSize = new Vector2Int(4, 2),
                _burrows = new List<BurrowAttributes>(),
                _relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix2x4),
                _textSize = 40
            };
            Dependencies.MotorController.SetStatementText("S3237");
        }
    }
}
