/*
 * Holds fixed cash settings read elsewhere: two Vector2 ranges, a lowest limit and a maximum
 * multiplier.
 */
using UnityEngine;

namespace Contents.AppletControllers.A3.Components
{
    public class CashCategory
    {
        public readonly Vector2[] CASH_RANGE_VALUES = { new Vector2(1, 5), new Vector2(10, 50) };
        public readonly int LOWEST_CASH_LIMIT = 21;
        public readonly int CASH_MAX_MULTIPLIER = 10;
    }
}
