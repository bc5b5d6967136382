/*
 * Holds independent extension helpers for grid indexing, prefab instancing, random choice,
 * rectangle overlap, enum values and range tests. None of them share state, and only
 * IntersectsWith calls another member, the private FlipIfNegative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Grid index to (column, row), counting row by row: index 23 with 10 columns gives (3, 2).
    /// </summary>
    public static Vector2 Convert1Dto2D(this int index, int cols)
    {
        return new Vector2(index % cols, index / cols);
    }

    /// <summary>
    /// Returns the component of type T on the new instance's root object, or null when that object
    /// has none.
    /// </summary>
    public static T InstantiateAndGet<T>(this GameObject gameObject) where T : Component
    {
        return MonoBehaviour.Instantiate(gameObject).GetComponent<T>();
    }

    public static T InstantiateAndGet<T>(this GameObject gameObject, Transform parent) where T : Component
    {
        return MonoBehaviour.Instantiate(gameObject, parent).GetComponent<T>();
    }

    public static T InstantiateAndGet<T>(this GameObject gameObject, Transform parent, bool worldPositionStays) where T : Component
    {
        return MonoBehaviour.Instantiate(gameObject, parent, worldPositionStays).GetComponent<T>();
    }

    /// <summary>
    /// A null list and an empty list both throw IndexOutOfRangeException. The integer Random.Range
    /// excludes its upper bound, so any index from 0 to Count-1 can be picked.
    /// </summary>
    public static T GetRandomItem<T>(this IList<T> list)
    {
        if (list == null)
        {
            throw new IndexOutOfRangeException("Cannot select a random item from an null list");
        }

        if (list.Count == 0)
        {
            throw new IndexOutOfRangeException("Cannot select a random item from an empty list");
        }

        var index = UnityEngine.Random.Range(0, list.Count);
        return list[index];
    }

    /// <summary>
    /// Both rectangles are first normalised to non-negative sizes. The comparisons are strict, so
    /// rectangles that only touch do not count: (0,0,1,1) and (1,0,1,1) fail because xMax 1 &gt;
    /// xMin 1 is false.
    /// </summary>
    public static bool IntersectsWith(this Rect rectA, Rect rectB)
    {
        Rect fixedRectA = rectA.FlipIfNegative();
        Rect fixedRectB = rectB.FlipIfNegative();
        
        bool c1 = fixedRectA.xMin < fixedRectB.xMax;
        bool c2 = fixedRectA.xMax > fixedRectB.xMin;
        bool c3 = fixedRectA.yMin < fixedRectB.yMax;
        bool c4 = fixedRectA.yMax > fixedRectB.yMin;
                
        return c1 && c2 && c3 && c4;
    }

    /// <summary>
    /// A negative size is made positive and the origin is moved back by it. For example, x 5 with
    /// width -3 becomes x 2 with width 3, covering the same span from 2 to 5.
    /// </summary>
    private static Rect FlipIfNegative(this Rect rect)
    {
        var t = new Rect(rect);
        if (t.width < 0)
        {
            t.x -= t.width *= -1;
        }
        if (t.height < 0)
        {
            t.y -= t.height *= -1;
        }

        return t;
    }

    /// <summary>
    /// Returns null rather than an empty sequence when T is a struct that is not an enum.
    /// </summary>
    public static IEnumerable<T> EnumValues<T>()
        where T : struct
    {
        Type enumType = typeof(T);
        if (!enumType.IsEnum)
        {
            return null;
        }

        return Enum.GetValues(enumType).Cast<T>();
    }

    /// <summary>
    /// Uses the default comparer and includes both ends, so 5.IsBetween(1, 5) is true. When start
    /// is greater than end, no item can pass both tests.
    /// </summary>
    public static bool IsBetween<T>(this T item, T start, T end)
    {
        return Comparer<T>.Default.Compare(item, start) >= 0 && Comparer<T>.Default.Compare(item, end) <= 0;
    }
}
