/*
 * Builds random integer division problems. The constructor stores two inclusive ranges and a
 * multiplier. Each call to Generate draws new values and sets Dividend, Divisor and Quotient
 * together, so Dividend always divides exactly by Divisor. MRNConfiguration and Range are plain
 * immutable carriers for settings.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MRN
{
    public class A100Parameters
    {
        /// <summary>
        /// Bundles everything one statement needs: the interface, background, input type, steps and
        /// statement text.
        /// </summary>
        public struct MRNConfiguration
        {
            public InterfaceConfiguration InterfaceConfiguration { get; }
            public BackgroundConfiguration BackgroundConfiguration { get; }
            public MRNInputHandler.InputType InputType { get; }
            public StepsConfiguration StepsConfiguration { get; }
            public StatementText StatementText { get; }

            public MRNConfiguration(InterfaceConfiguration interfaceConfiguration,
                BackgroundConfiguration backgroundConfiguration,
                MRNInputHandler.InputType inputType, StepsConfiguration stepsConfiguration, StatementText statementText)
            {
                InterfaceConfiguration = interfaceConfiguration;
                BackgroundConfiguration = backgroundConfiguration;
                InputType = inputType;
                StepsConfiguration = stepsConfiguration;
                StatementText = statementText;
            }
        }
        
        private readonly Range _firstValueRange;
        private readonly Range _secondValueRange;
        
        private readonly int _dividendMultiplier;
        
        public A100Parameters(Range firstValueRange, Range secondValueRange, int dividendMultiplier = 1)
        {
            _firstValueRange = firstValueRange;
            _secondValueRange = secondValueRange;
            _dividendMultiplier = dividendMultiplier;
        }

        /// <summary>
        /// Draws a new problem on every call. Until the first call, all three results stay 0.
        /// </summary>
        public void Generate()
        {            
            // Unity's integer Random.Range excludes its upper bound, so the +1 makes Max
            // inclusive.
            int firstValue = Random.Range(_firstValueRange.Min, _firstValueRange.Max + 1);
            int secondValue = Random.Range(_secondValueRange.Min, _secondValueRange.Max + 1);

            // Building Dividend as first × second × multiplier makes the division exact and gives
            // a Quotient of first × multiplier. For example, first 4, second 3 and multiplier 2
            // give Dividend 24, Divisor 3 and Quotient 8.
            Dividend = firstValue * secondValue * _dividendMultiplier;
            Divisor = secondValue;
            Quotient = Dividend / Divisor;
        }

        public int Dividend { get; private set; }
        public int Divisor { get; private set; }
        public int Quotient { get; private set; }

        /// <summary>
        /// An inclusive integer interval. It is read by Generate and not checked for Min ≤ Max.
        /// </summary>
        public struct Range
        {
            public int Min { get; }
            public int Max { get; }

            public Range(int min, int max)
            {
                Min = min;
                Max = max;
            }
        }
    }
}
