/*
 * Type tags for binary JSON nodes, valued 1 to 7, with no member at zero.
 */
#pragma warning disable 414, 649
using System;
namespace UTNotifications
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
