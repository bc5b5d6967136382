using System;
using System.Collections.Generic;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// Numbers drawn to add up to a total, with the index of the largest one.
    /// </summary>
    public class RandomNumbersCollection
    {
        public int[] Numbers;
        public int HighestNumberIndex;
    }

    /// <summary>
    /// Splits a total into random parts, as the statistics exercises need for a frequency table
    /// or a mode: the largest part is unique whenever the total allows it.
    /// </summary>
    public static class RandomNumbersGenerator
    {
        private const int MAX_TRIES = 100;

        public static RandomNumbersCollection GenerateRandomNumbers(int total, int length)
        {
            RandomNumbersCollection collection = new RandomNumbersCollection();
            for (int tries = 0; tries < MAX_TRIES; tries++)
            {
                collection.Numbers = Split(total, length);
                collection.HighestNumberIndex = HighestIndex(collection.Numbers, out bool unique);
                if (unique)
                    break;
            }

            return collection;
        }

        /// <summary>
        /// Each part starts at 1 (0 when the total is smaller than the number of parts) and the
        /// rest is handed out one unit at a time to random parts.
        /// </summary>
        private static int[] Split(int total, int length)
        {
            int[] numbers = new int[length];
            int lowest = total >= length ? 1 : 0;
            for (int i = 0; i < length; i++)
                numbers[i] = lowest;

            for (int left = total - lowest * length; left > 0; left--)
                numbers[UnityEngine.Random.Range(0, length)]++;

            return numbers;
        }

        private static int HighestIndex(IList<int> numbers, out bool unique)
        {
            int index = 0;
            unique = true;
            for (int i = 1; i < numbers.Count; i++)
            {
                if (numbers[i] > numbers[index])
                {
                    index = i;
                    unique = true;
                }
                else if (numbers[i] == numbers[index])
                {
                    unique = false;
                }
            }

            return index;
        }
    }
}
