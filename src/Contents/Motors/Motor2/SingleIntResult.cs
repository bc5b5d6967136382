using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Supports the comparison of statement results
    /// This class, in particular, supports a single integer comparison
    /// </summary>
    public class SingleIntResult : Result
    {
        private int _intResult;

        public int ResultValue { get { return _intResult; } }

        public SingleIntResult(int intResult)
        {
            _intResult = intResult;
        }

        /// <summary>
        /// Compares if the given Result is the same as the current instance
        /// </summary>
        /// <param name="result">The incoming Result</param>
        /// <returns>true if the incoming Result is the same as the current instance, false otherwise</returns>
        public override bool Compare(Result result)
        {
            if(result is SingleIntResult inputSimpleIntResult)
            {
                return _intResult == inputSimpleIntResult._intResult;
            }

            Debug.LogError("Invalid cast");

            return false;
        }
    }
}
