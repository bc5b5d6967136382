using System.Collections.Generic;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// A rule that writes a number series: the player sees its first terms and has to find the
    /// next one.
    /// </summary>
    public abstract class NumericSerieGenerator
    {
        public enum OperationType
        {
            Increment,
            Decrement,
            Multiply
        }

        /// <summary>
        /// Multiple the first term is rounded up to, so a series of tens starts on a ten.
        /// </summary>
        public enum RoundType
        {
            None = 1,
            Five = 5,
            Ten = 10
        }

        /// <summary>
        /// The series as shown, ending where the answer goes, and the answer.
        /// </summary>
        public struct NumericSerie
        {
            public string GENERATED_SERIE;
            public int RESULT;
        }

        protected const int SHOWN_TERMS = 5;
        private const string SEPARATOR = ", ";
        private const string MISSING_TERM = "?";

        public NumericSerie GenerateSerie()
        {
            List<int> terms = GenerateTerms();
            string serie = string.Empty;
            for (int i = 0; i < terms.Count - 1; i++)
            {
                serie += terms[i] + SEPARATOR;
            }

            return new NumericSerie { GENERATED_SERIE = serie + MISSING_TERM, RESULT = terms[terms.Count - 1] };
        }

        /// <summary>
        /// The terms of a new series: the shown ones and, last, the answer.
        /// </summary>
        protected abstract List<int> GenerateTerms();

        protected static int RandomBetween(int minimum, int maximum) => UnityEngine.Random.Range(minimum, maximum + 1);

        protected static int Apply((OperationType type, int value) operation, int term)
        {
            switch (operation.type)
            {
                case OperationType.Decrement:
                    return term - operation.value;
                case OperationType.Multiply:
                    return term * operation.value;
                default:
                    return term + operation.value;
            }
        }
    }

    /// <summary>
    /// A series that applies one operation at every step, from a first term rounded up to the
    /// given multiple.
    /// </summary>
    public class SimpleOperation : NumericSerieGenerator
    {
        private readonly int _minimumStart;
        private readonly int _maximumStart;
        private readonly (OperationType type, int value) _operation;
        private readonly RoundType _round;

        public SimpleOperation(int minimumStart, int maximumStart, (OperationType type, int value) operation, RoundType round)
        {
            _minimumStart = minimumStart;
            _maximumStart = maximumStart;
            _operation = operation;
            _round = round;
        }

        protected override List<int> GenerateTerms()
        {
            int multiple = (int)_round;
            List<int> terms = new List<int> { (RandomBetween(_minimumStart, _maximumStart) + multiple - 1) / multiple * multiple };
            while (terms.Count <= SHOWN_TERMS)
                terms.Add(Apply(_operation, terms[terms.Count - 1]));
            return terms;
        }
    }

    /// <summary>
    /// A series that takes turns between two operations, starting with the first.
    /// </summary>
    public class CombinedOperation : NumericSerieGenerator
    {
        private readonly int _minimumStart;
        private readonly int _maximumStart;
        private readonly (OperationType type, int value) _first;
        private readonly (OperationType type, int value) _second;

        public CombinedOperation(int minimumStart, int maximumStart, (OperationType type, int value) first, (OperationType type, int value) second)
        {
            _minimumStart = minimumStart;
            _maximumStart = maximumStart;
            _first = first;
            _second = second;
        }

        protected override List<int> GenerateTerms()
        {
            List<int> terms = new List<int> { RandomBetween(_minimumStart, _maximumStart) };
            while (terms.Count <= SHOWN_TERMS)
                terms.Add(Apply(terms.Count % 2 == 1 ? _first : _second, terms[terms.Count - 1]));
            return terms;
        }
    }

    /// <summary>
    /// A block of random numbers from a range written again and again; the block is shown once
    /// whole and then starts again, e.g. 4, 9, 2, 4, 9, ? gives 2.
    /// </summary>
    public class Repetition : NumericSerieGenerator
    {
        private readonly int _minimumLength;
        private readonly int _maximumLength;
        private readonly int _minimumValue;
        private readonly int _maximumValue;

        public Repetition(int minimumLength, int maximumLength, int minimumValue, int maximumValue)
        {
            _minimumLength = minimumLength;
            _maximumLength = maximumLength;
            _minimumValue = minimumValue;
            _maximumValue = maximumValue;
        }

        protected override List<int> GenerateTerms()
        {
            int length = RandomBetween(_minimumLength, _maximumLength);
            List<int> block = new List<int>();
            while (block.Count < length)
                block.Add(RandomBetween(_minimumValue, _maximumValue));

            List<int> terms = new List<int>(block);
            while (terms.Count < length + length / 2 + 1)
                terms.Add(block[terms.Count % length]);
            return terms;
        }
    }

    /// <summary>
    /// Two numbers in a fixed rhythm: the first written the given times, then the second once,
    /// e.g. with 2: 3, 3, 8, 3, 3, 8, ...
    /// </summary>
    public class BinaryRepetition : NumericSerieGenerator
    {
        private const int MAXIMUM_VALUE = 9;

        private readonly int _repetitions;

        public BinaryRepetition(int repetitions)
        {
            _repetitions = repetitions;
        }

        protected override List<int> GenerateTerms()
        {
            int first = RandomBetween(1, MAXIMUM_VALUE);
            int second;
            do
            {
                second = RandomBetween(1, MAXIMUM_VALUE);
            } while (second == first);

            int period = _repetitions + 1;
            List<int> terms = new List<int>();
            while (terms.Count < period * 2 + RandomBetween(1, period))
                terms.Add(terms.Count % period < _repetitions ? first : second);
            return terms;
        }
    }

    /// <summary>
    /// A number whose digits move one place to the left at each step, the first digit going to
    /// the end, e.g. 472, 724, 247, ...
    /// </summary>
    public class NumberShifting : NumericSerieGenerator
    {
        private readonly int _digits;

        public NumberShifting(int digits)
        {
            _digits = digits;
        }

        protected override List<int> GenerateTerms()
        {
            string number;
            do
            {
                number = RandomBetween(1, 9).ToString();
                while (number.Length < _digits)
                    number += RandomBetween(1, 9);
            } while (number.Substring(1) + number[0] == number);

            List<int> terms = new List<int>();
            while (terms.Count <= SHOWN_TERMS)
            {
                terms.Add(int.Parse(number));
                number = number.Substring(1) + number[0];
            }
            return terms;
        }
    }

    /// <summary>
    /// Each term is the sum of the two before it, from two first terms drawn from a range.
    /// </summary>
    public class FibonacciRepetition : NumericSerieGenerator
    {
        private readonly int _shownTerms;
        private readonly int _minimumStart;
        private readonly int _maximumStart;

        public FibonacciRepetition(int shownTerms, int minimumStart, int maximumStart)
        {
            _shownTerms = shownTerms;
            _minimumStart = minimumStart;
            _maximumStart = maximumStart;
        }

        protected override List<int> GenerateTerms()
        {
            List<int> terms = new List<int> { RandomBetween(_minimumStart, _maximumStart), RandomBetween(_minimumStart, _maximumStart) };
            while (terms.Count <= _shownTerms)
                terms.Add(terms[terms.Count - 1] + terms[terms.Count - 2]);
            return terms;
        }
    }

    /// <summary>
    /// A series that goes up by a step from the lowest number until the next step would pass the
    /// highest, then comes down the same way, and so on, e.g. 1, 4, 7, 10, 7, 4, ...
    /// </summary>
    public class BackAndForth : NumericSerieGenerator
    {
        private readonly int _step;
        private readonly int _minimum;
        private readonly int _maximum;

        public BackAndForth(int step, int minimum, int maximum)
        {
            _step = step;
            _minimum = minimum;
            _maximum = maximum;
        }

        protected override List<int> GenerateTerms()
        {
            int top = _minimum + (_maximum - _minimum) / _step * _step;
            int turns = (top - _minimum) / _step;
            List<int> terms = new List<int>();
            while (terms.Count < turns * 2 + RandomBetween(1, turns))
            {
                int position = terms.Count % (turns * 2);
                terms.Add(position <= turns ? _minimum + position * _step : top - (position - turns) * _step);
            }
            return terms;
        }
    }
}
