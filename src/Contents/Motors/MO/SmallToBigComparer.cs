/*
 * Tests ascending order: true when x is less than or equal to y, so equal values count as ordered.
 */
using System.Collections;

namespace Contents.Motors.MO
{
    public class SmallToBigComparer : IComparer
    {
        public bool Compare(float x, float y)
        {
            return x <= y;
        }
    }
}
