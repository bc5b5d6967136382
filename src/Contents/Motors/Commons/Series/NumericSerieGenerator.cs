namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// A rule that writes a number series from a random first term: the player sees the first
    /// terms and has to find the next one.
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

        private const int SHOWN_TERMS = 5;
        private const string SEPARATOR = ", ";
        private const string MISSING_TERM = "?";

        private readonly int _minimumStart;
        private readonly int _maximumStart;

        protected NumericSerieGenerator(int minimumStart, int maximumStart)
        {
            _minimumStart = minimumStart;
            _maximumStart = maximumStart;
        }

        public NumericSerie GenerateSerie()
        {
            int term = FirstTerm(UnityEngine.Random.Range(_minimumStart, _maximumStart + 1));
            string serie = string.Empty;
            for (int i = 0; i < SHOWN_TERMS; i++)
            {
                serie += term + SEPARATOR;
                term = NextTerm(term, i);
            }

            return new NumericSerie { GENERATED_SERIE = serie + MISSING_TERM, RESULT = term };
        }

        protected virtual int FirstTerm(int start) => start;

        /// <summary>
        /// The term after the given one, which is the term at position index.
        /// </summary>
        protected abstract int NextTerm(int term, int index);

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
        private readonly (OperationType type, int value) _operation;
        private readonly RoundType _round;

        public SimpleOperation(int minimumStart, int maximumStart, (OperationType type, int value) operation, RoundType round)
            : base(minimumStart, maximumStart)
        {
            _operation = operation;
            _round = round;
        }

        protected override int FirstTerm(int start)
        {
            int multiple = (int)_round;
            return (start + multiple - 1) / multiple * multiple;
        }

        protected override int NextTerm(int term, int index) => Apply(_operation, term);
    }

    /// <summary>
    /// A series that takes turns between two operations, starting with the first.
    /// </summary>
    public class CombinedOperation : NumericSerieGenerator
    {
        private readonly (OperationType type, int value) _first;
        private readonly (OperationType type, int value) _second;

        public CombinedOperation(int minimumStart, int maximumStart, (OperationType type, int value) first, (OperationType type, int value) second)
            : base(minimumStart, maximumStart)
        {
            _first = first;
            _second = second;
        }

        protected override int NextTerm(int term, int index) => Apply(index % 2 == 0 ? _first : _second, term);
    }
}
