using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Supports the comparison of statement results
    /// This class, in particular, supports a single double comparison from the INTEGER point of view
    /// </summary>
    public class OrderedDoubleIntResult : Result
    {
        private int _firstResult;
        private int _secondResult;

        public int FirstResult { get { return _firstResult; } }
        public int SecondResult { get { return _secondResult; } }

        public OrderedDoubleIntResult(int firstResult, int secondResult)
        {
            _firstResult = firstResult;
            _secondResult = secondResult;
        }

        /// <summary>
        /// Compares if the given Result is the same as the current instance
        /// </summary>
        /// <param name="input">The incoming Result</param>
        /// <returns>true if the incoming Result is the same as the current instance, false otherwise</returns>
        public override bool Compare(Result input)
        {
            if (input is OrderedDoubleIntResult inputOrderedDoubleIntResult)
            {
                return inputOrderedDoubleIntResult._firstResult == _firstResult && inputOrderedDoubleIntResult._secondResult == _secondResult;
            }

            Debug.LogError("Invalid cast");
            return false;
        }
    }
}
