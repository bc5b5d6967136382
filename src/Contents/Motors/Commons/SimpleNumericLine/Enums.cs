/*
 * Vertical placement choices and horizontal anchoring choices, including a custom position, for
 * items on a numeric line.
 */
using UnityEngine;

namespace Contents.Motors.Commons.SimpleNumericLine
{
    public enum PositionVertical
    {
        Top,
        Bottom 
    }

    public enum PositionOnNumericLine
    {
        Left,
        Right,
        Middle,
        Custom
    }
}
