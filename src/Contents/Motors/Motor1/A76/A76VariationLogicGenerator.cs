/*
 * Builds the numbers shown on a simple numeric line for the A76 variations "630" and "631". A
 * StatementGeneratedParameters built from a variation key picks a round left value, a right value
 * one step above it and a centre halfway between them. GenerateResultValue then draws an integer
 * between left and right, and GetNumberSimpleNumericLineParameters returns the labels to place for
 * a given statement step. The Is...Closer checks tell which of the three marks the drawn value
 * lies nearest to.
 */
using Contents.Motors.Commons.SimpleNumericLine;
using System.Collections.Generic;
using UnityEngine;
using Utils;
namespace Contents.Motors.Motor1.A76
{
    public class A76VariationLogicGenerator
    {
        private static readonly Dictionary<string, Range> RANGES = new Dictionary<string, Range>()
        {
            { "630", new Range(100, 800) },
            { "631", new Range(1000, 8000) }
        };
        /// <summary>
        /// Only statementCounter values 0, 1 and 2 are keys, so any other value makes the
        /// dictionary lookup throw KeyNotFoundException. Step 0 places only the result value on top
        /// at a custom spot, step 1 puts the left and right values below, and step 2 adds the
        /// centre value in the middle.
        /// </summary>
        public static NumberSimpleNumericLineParameters[] GetNumberSimpleNumericLineParameters(int statementCounter, int _resultValue, StatementGeneratedParameters statementParameters)
        {
            // All three arrays are built on every call, including the Remap for step 0. With
            // LeftValue 300 and MinRange 100, Remap receives the bounds 200 and 500 (one step
            // beyond each end) and the target bounds 0 and 1.
            Dictionary<int, NumberSimpleNumericLineParameters[]> vecNumbers = new Dictionary<int, NumberSimpleNumericLineParameters[]>
    {
        { 0, new [] { new NumberSimpleNumericLineParameters(_resultValue, PositionVertical.Top, PositionOnNumericLine.Custom, UtilFunctions.Remap(_resultValue, statementParameters.LeftValue - statementParameters.Range.MinRange, statementParameters.RightValue + statementParameters.Range.MinRange, 0, 1)) } },

        { 1,  new [] { new NumberSimpleNumericLineParameters(statementParameters.LeftValue, PositionVertical.Bottom, PositionOnNumericLine.Left),
                        new NumberSimpleNumericLineParameters(statementParameters.RightValue, PositionVertical.Bottom, PositionOnNumericLine.Right) } },
        { 2,  new [] { new NumberSimpleNumericLineParameters(statementParameters.LeftValue, PositionVertical.Bottom, PositionOnNumericLine.Left),
                        new NumberSimpleNumericLineParameters(statementParameters.RightValue, PositionVertical.Bottom, PositionOnNumericLine.Right),
                        new NumberSimpleNumericLineParameters(statementParameters.CenterValue, PositionVertical.Bottom, PositionOnNumericLine.Middle) } },
    };

            return vecNumbers[statementCounter];
        }

        public static int GenerateResultValue(StatementGeneratedParameters statementGeneratedParameters)
        {
            var _resultValue = 0;

            // Random.Range with ints excludes its upper bound, so the draw lies in
            // LeftValue..RightValue-1. Multiples of 5 are redrawn, which rules out the left value
            // and the centre value. For a line from 400 to 500, 437 is accepted and 450 is
            // redrawn.
            do
            {
                _resultValue = Random.Range(statementGeneratedParameters.LeftValue, statementGeneratedParameters.RightValue);
            } while (_resultValue % 5 == 0);
            return _resultValue;
        }

        public struct Range
        {
            public int MinRange { get; }
            public int MaxRange { get; }

            public Range(int minRange, int maxRange)
            {
                MinRange = minRange;
                MaxRange = maxRange;
            }

            /// <summary>
            /// range for picking pair values to generate Number Line Statement
            /// </summary>
            public int GenerateRandomRange()
            {
                // The integer division floors the draw to a multiple of MinRange. For "630", a
                // draw of 437 becomes 400, and results run from 100 to 700.
                return (Random.Range(MinRange, MaxRange) / MinRange) * MinRange;
            }
        }

        public struct StatementGeneratedParameters
        {
            public Range Range { get; }
            public int LeftValue { get; }
            public int RightValue { get; }
            public int CenterValue { get; }
            /// <summary>
            /// An unknown variation key throws from the RANGES lookup. For LeftValue 400 and
            /// MinRange 100, RightValue is 500 and CenterValue is 450.
            /// </summary>
            public StatementGeneratedParameters(string variation)
            {
                Range = RANGES[variation];
                LeftValue = Range.GenerateRandomRange();
                RightValue = LeftValue + Range.MinRange;
                CenterValue = LeftValue + Range.MinRange / 2;
            }
            /// <summary>
            /// Every comparison is strict, so a value at equal distance from two marks makes both
            /// checks false. All such midpoints are multiples of 5, for example 425 between 400 and
            /// 450, and GenerateResultValue never returns those.
            /// </summary>
            public bool IsLeftCloser(int resultValue)
            {
                return Mathf.Abs(resultValue - LeftValue) < Mathf.Abs(resultValue - CenterValue)
                    && Mathf.Abs(resultValue - LeftValue) < Mathf.Abs(resultValue - RightValue);
            }
            public bool IsCenterCloser(int resultValue)
            {
                return Mathf.Abs(resultValue - CenterValue) < Mathf.Abs(resultValue - LeftValue)
                    && Mathf.Abs(resultValue - CenterValue) < Mathf.Abs(resultValue - RightValue);
            }
            public bool IsRightCloser(int resultValue)
            {
                return Mathf.Abs(resultValue - RightValue) < Mathf.Abs(resultValue - LeftValue)
                    && Mathf.Abs(resultValue - RightValue) < Mathf.Abs(resultValue - CenterValue);
            }
        }
    }
}
