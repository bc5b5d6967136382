/*
 * Serializable min–max pair from which operations draw operand values. GenerateRandomValue draws a
 * decimal rounded to numDecimals places or, with no decimals, a whole number, and keeps the last
 * draw in RANDOM_VALUE_GENERATED.
 */
using System;
using MyBox;
using UnityEngine;
using Utils;
using static Utils.UtilFunctions;

namespace Contents.Motors.PAES
{
    [Serializable]
    public class RangeValue
    {
        [SerializeField] private float _minRange;
        [SerializeField] private float _maxRange;
        
        public float RANDOM_VALUE_GENERATED { get; private set; }
        public float Begin => _minRange;
        public float End => _maxRange;
        
        public float GenerateRandomValue(int numDecimals = 0)
        {
            if (numDecimals > 0)
            {
                RANDOM_VALUE_GENERATED = UnityEngine.Random.Range(_minRange, _maxRange);
                RANDOM_VALUE_GENERATED = RANDOM_VALUE_GENERATED.RoundToDecimalPoints(numDecimals);
            }
            else
            {
                // Bounds are truncated and 1 is added because the int Range excludes its maximum,
                // so 2 to 5 yields 2, 3, 4 or 5.
                RANDOM_VALUE_GENERATED = UnityEngine.Random.Range((int) _minRange, (int) _maxRange + 1);
            }
            return RANDOM_VALUE_GENERATED;
        }
    }
}
