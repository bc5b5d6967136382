/*
 * Holds fixed exercise data for variations 636, 637 and 638. Each variation maps to an ordered
 * array of statements, and each statement gives the numbers to offer, an AnswerDigits list and a
 * CorrectionMode. A148ParametersHandler looks up a statement by variation id and zero-based
 * statement index, and reports how many statements a variation has. Only the 636 entries also
 * carry an explicit list of correct responses.
 */
using System.Collections.Generic;

namespace Contents.Motors.Motor8.A148
{
    [System.Serializable]
    public class VariationParams
    {
        /// <summary>
        /// The arrays are kept as the same instances passed to the constructor, so a caller that
        /// edits them changes the shared table entry.
        /// </summary>
        public int[] Numbers { get; private set; }
        public int[] AnswerDigits { get; private set; }
        public A148VariationBlock.CorrectionMode CorrectionMode { get; private set; }

        public VariationParams(int[] numbers, int[] answerDigits, A148VariationBlock.CorrectionMode correctionMode)
        {
            this.Numbers = numbers;
            this.AnswerDigits = answerDigits;
            this.CorrectionMode = correctionMode;
        }
    }

    [System.Serializable]
    public class VariationParams636 : VariationParams
    {
        /// <summary>
        /// Accepted answers for a statement. In the table below, each value is a two-digit prime
        /// formed from two of the statement's Numbers, e.g. 23 from {2, 3, 6}.
        /// </summary>
        public int[] CorrectResponse { get; private set; }

        public VariationParams636(int[] numbers, int[] answerDigits, int[] correctResponse, A148VariationBlock.CorrectionMode correctionMode) : base(numbers, answerDigits, correctionMode)
        {
            this.CorrectResponse = correctResponse;
        }
    }

    public class A148ParametersHandler
    {
        /// <summary>
        /// Keyed by variation id; each value holds that variation's statements in index order.
        /// </summary>
        private Dictionary<int, VariationParams[]> _variationParams;
        
        /// <summary>
        /// Instance field initializers run before the constructor body, so the PARAMETERS arrays
        /// declared further down are already built when they go into the map.
        /// </summary>
        public A148ParametersHandler()
        {
            _variationParams = new Dictionary<int, VariationParams[]>()
            {
                {636, PARAMETERS_V636},
                {637, PARAMETERS_V637},
                {638, PARAMETERS_V638}
            };
        }
        /// <summary>
        /// An unknown variation id throws KeyNotFoundException, and a statement index outside
        /// 0..count-1 throws IndexOutOfRangeException. For 636 the result is a VariationParams636
        /// and must be cast to read CorrectResponse.
        /// </summary>
        public VariationParams GetParameters(int variation, int statement)
        {
            return _variationParams[variation][statement];
        }

        /// <summary>
        /// Gives the exclusive upper bound for GetParameters' statement index: 6 for 636, 3 for 637
        /// and 4 for 638.
        /// </summary>
        public int GetNumberStatements(int variation)
        {
            return _variationParams[variation].Length;
        }

        /// <summary>
        /// Stored in the map as VariationParams[] through array covariance. Every entry offers
        /// three or four numbers with a single AnswerDigits value of 2.
        /// </summary>
        readonly VariationParams636[] PARAMETERS_V636 = 
        {
            new VariationParams636(
                new int[] {2, 3, 6}, new int[]{ 2 }, new int[]{23}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams636(
                new int[] {9, 7, 4}, new int[]{ 2 }, new int[]{47, 97, 79}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams636(
                new int[] {8, 3, 1}, new int[]{ 2 }, new int[]{83, 31, 13}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams636(
                new int[] {2, 9, 4}, new int[]{ 2 }, new int[]{29}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams636(
                new int[] {2, 3, 6, 9}, new int[]{ 2 }, new int[]{23, 29}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams636(
                new int[] {8, 1, 6, 4}, new int[]{ 2 }, new int[]{41, 61}, A148VariationBlock.CorrectionMode.IsPrime
            )
        };

        /// <summary>
        /// All three statements offer the digits 1 to 9. The first two share AnswerDigits and
        /// differ only in CorrectionMode.
        /// </summary>
        readonly VariationParams[] PARAMETERS_V637 =
        {
            new VariationParams(
                new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9}, new int[] {1, 2, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams(
                new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9}, new int[] {1, 2, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsNotPrime
            ),
            new VariationParams(
                new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9}, new int[] {1, 1, 1, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            )
        };

        /// <summary>
        /// Numbers here repeat digits, e.g. four 1s, four 3s and four 5s in the first entry.
        /// </summary>
        readonly VariationParams[] PARAMETERS_V638 =
        {
            new VariationParams(
                new int[] {1, 1, 1, 1, 3, 3, 3, 3, 5, 5, 5, 5}, new int[] {1, 1, 2, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams(
                new int[] {2, 2, 2, 2, 7, 7, 7, 7, 9, 9, 9, 9}, new int[] {1, 1, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams(
                new int[] {3, 3, 3, 5, 5, 5, 9, 9, 9}, new int[] {1, 1, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            ),
            new VariationParams(
                new int[] {1, 1, 1, 1, 1, 3, 3, 3, 3, 9, 9, 9, 9}, new int[] {1, 2, 2, 2, 2}, A148VariationBlock.CorrectionMode.IsPrime
            ),
        };
    }
}
