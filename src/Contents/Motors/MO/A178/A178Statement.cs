using UnityEngine;

namespace Contents.Motors.MO.A178
{
    /// <summary>
    /// Settings of one A178 variation: card count, range of the numbers (both ends included),
    /// whether they step by one or are all odd or all even, and the order asked.
    /// </summary>
    public class A178Statement
    {
        private readonly Vector2Int _range;

        public A178Statement(int numberCards, Vector2Int range, bool isConsecutive, MOCorrector.OrderType orderType, bool isOddEven)
        {
            NumberCards = numberCards;
            _range = range;
            IsConsecutive = isConsecutive;
            OrderType = orderType;
            IsOddEven = isOddEven;
        }

        public int NumberCards { get; }
        public bool IsConsecutive { get; }
        public bool IsOddEven { get; }
        public MOCorrector.OrderType OrderType { get; }

        /// <summary>
        /// A random first number that keeps the last card inside the range (a step of 2 for odd or
        /// even cards).
        /// </summary>
        public int GenerateStartingNumber => Random.Range(_range.x, _range.y - NumberCards * (IsOddEven ? 2 : 1) + 2);
    }
}
