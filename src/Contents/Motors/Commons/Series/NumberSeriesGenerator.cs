/*
 * Turns values into series, either as text or as FractionSerieData terms for
 * FractionSeriesGenerator. Increasing series compute each term straight from its position, as
 * firstTerm plus i steps. Repetition series all go through PatternValues, which reads the pattern
 * letter by letter, wrapping round it, and maps each letter to a value. The text forms then join
 * the values with SEPARATOR, and the fraction forms put that separator after every term but the
 * last.
 */
using System.Collections.Generic;
using System.Text;
using Contents.Motors.Commons.Fractions;
using Utils;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// Writes number and fraction series: increasing ones (a first term and a step) and
    /// repetition ones, where a pattern of letters says which value comes next ('A' is the first
    /// value, 'B' the second...). Terms are joined by ", " unless a separator is given.
    /// </summary>
    public class NumberSeriesGenerator
    {
        /// <summary>
        /// Used by the repetition series, the ellipsis and NumberToStringPattern; only the
        /// increasing series take a separator argument.
        /// </summary>
        private const string SEPARATOR = ", ";
        private const string ELLIPSIS = "...";

        public string GenerateIncreasingSerie(int step, int count, int firstTerm, string separator)
        {
            string[] terms = new string[count];
            for (int i = 0; i < count; i++)
                terms[i] = UtilFunctions.NumberToString(firstTerm + i * step);
            // With step 2, count 4 and firstTerm 3 this gives 3, 5, 7, 9 joined by separator;
            // count 0 gives an empty string.
            return string.Join(separator, terms);
        }

        public string GenerateIncreasingSerie(float step, int count, int firstTerm, int decimalPoints, string separator)
        {
            string[] terms = new string[count];
            // Each term is computed from i times step rather than by adding step to the previous
            // term, so float error does not build up from term to term before the rounding.
            for (int i = 0; i < count; i++)
                terms[i] = UtilFunctions.NumberToString(UtilFunctions.RoundToDecimalPoints(firstTerm + i * step, decimalPoints));
            return string.Join(separator, terms);
        }

        /// <summary>
        /// The terms firstTerm, firstTerm + step... written over the step's denominator.
        /// </summary>
        public FractionSerieData[] GenerateIncreasingSerie(FractionData step, int count, int firstTerm, string separator)
        {
            FractionSerieData[] terms = new FractionSerieData[count];
            for (int i = 0; i < count; i++)
            {
                // Terms share the step's denominator and are not reduced: step 1/4 from firstTerm
                // 2 gives 8/4, 9/4, 10/4, and the last has no text after it.
                terms[i] = new FractionSerieData(firstTerm * step.Denominator + i * step.Numerator, step.Denominator,
                    string.Empty, i < count - 1 ? separator : string.Empty);
            }
            return terms;
        }

        /// <summary>
        /// The pattern repeated until count terms are written; with ellipsis the series ends in
        /// "..." to say that it goes on.
        /// </summary>
        public string GenerateRepetitionSerieWithRange(int[] numbers, string pattern, int count, bool ellipsis)
        {
            string serie = NumberToStringPattern(PatternValues(numbers, pattern, count));
            // With numbers {4, 7}, pattern "AAB" and count 5 the series is 4, 4, 7, 4, 4 and, with
            // ellipsis, 4, 4, 7, 4, 4, ...
            return ellipsis ? serie + SEPARATOR + ELLIPSIS : serie;
        }

        public FractionSerieData[] GenerateRepetitionSerieWithRange(FractionData[] fractions, string pattern, int count)
        {
            return ToSerieData(PatternValues(fractions, pattern, count));
        }

        public string GenerateRepetitionSerie(int[] numbers, string pattern)
        {
            return NumberToStringPattern(GenerateNumericSerie(numbers, pattern));
        }

        public string[] GenerateRepetitionSerie(int[] numbers, string[] patterns)
        {
            string[] series = new string[patterns.Length];
            for (int i = 0; i < patterns.Length; i++)
                series[i] = GenerateRepetitionSerie(numbers, patterns[i]);
            return series;
        }

        public FractionSerieData[] GenerateRepetitionSerie(FractionData[] fractions, string pattern)
        {
            // The count is the pattern's length, so the result is one period with no repetition.
            return ToSerieData(PatternValues(fractions, pattern, pattern.Length));
        }

        public FractionSerieData[][] GenerateRepetitionSerie(FractionData[] fractions, string[] patterns)
        {
            FractionSerieData[][] series = new FractionSerieData[patterns.Length][];
            for (int i = 0; i < patterns.Length; i++)
                series[i] = GenerateRepetitionSerie(fractions, patterns[i]);
            return series;
        }

        /// <summary>
        /// One period of the pattern as values.
        /// </summary>
        public int[] GenerateNumericSerie(int[] numbers, string pattern)
        {
            return PatternValues(numbers, pattern, pattern.Length);
        }

        public string NumberToStringPattern(int[] numbers)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < numbers.Length; i++)
            {
                if (i > 0)
                    text.Append(SEPARATOR);
                text.Append(UtilFunctions.NumberToString(numbers[i]));
            }
            return text.ToString();
        }

        private static T[] PatternValues<T>(T[] values, string pattern, int count)
        {
            T[] serie = new T[count];
            // Subtracting 'A' turns a letter into an index ('C' is 2), so a letter past the end of
            // the values array throws IndexOutOfRangeException, and an empty pattern with a count
            // above 0 throws DivideByZeroException from the modulo.
            for (int i = 0; i < count; i++)
                serie[i] = values[pattern[i % pattern.Length] - 'A'];
            return serie;
        }

        private static FractionSerieData[] ToSerieData(IList<FractionData> fractions)
        {
            FractionSerieData[] terms = new FractionSerieData[fractions.Count];
            for (int i = 0; i < terms.Length; i++)
            {
                terms[i] = new FractionSerieData(fractions[i].Numerator, fractions[i].Denominator,
                    string.Empty, i < terms.Length - 1 ? SEPARATOR : string.Empty);
            }
            return terms;
        }
    }
}
