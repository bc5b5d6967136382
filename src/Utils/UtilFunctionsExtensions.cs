/*
 * Each member forwards in one call to the UtilFunctions method of the same name and passes its
 * arguments through, so results, rounding and exceptions are those of UtilFunctions; none adds
 * logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// The helpers of UtilFunctions in the extension form some callers use
    /// (value.NumberToString(), text.ColorText(color), array.ShuffleArray()).
    /// </summary>
    public static class UtilFunctionsExtensions
    {
        public static string NumberToString(this int number) => UtilFunctions.NumberToString(number);
        public static string NumberToString(this float number) => UtilFunctions.NumberToString(number);
        public static string NumberToString(this double number) => UtilFunctions.NumberToString(number);
        public static string NumberToString(this float number, int decimalPoints) => UtilFunctions.NumberToString(number, decimalPoints);
        public static string NumberToString(this double number, int decimalPoints) => UtilFunctions.NumberToString(number, decimalPoints);
        public static UtilFunctions.NumberDecomposition DecomposeNumber(this int number) => UtilFunctions.DecomposeNumber(number);
        /// <summary>
        /// The default threshold is declared again here and passed on explicitly, so changing the
        /// default only in UtilFunctions would not change calls made through this extension.
        /// </summary>
        public static bool ApproximatelyThreshold(this float a, float b, float threshold = 0.0001f) => UtilFunctions.ApproximatelyThreshold(a, b, threshold);
        public static string FirstCharUpperCase(this string text) => UtilFunctions.FirstCharUpperCase(text);
        /// <summary>
        /// Expects invariant-culture text with '.' as the decimal point, e.g. "1234.5"; it only
        /// regroups the digits and swaps the separators, and doesn't parse.
        /// </summary>
        public static string NumberToString(this string number) => UtilFunctions.NumberToString(number);
        public static string ColorText(this string text, Color color) => UtilFunctions.ColorText(text, color);
        public static string RemoveColorText(this string text) => UtilFunctions.RemoveColorText(text);

        public static float RoundToDecimalPoints(this float value, int decimalPoints) => UtilFunctions.RoundToDecimalPoints(value, decimalPoints);

        public static string SuperscriptText(this string text) => UtilFunctions.SuperscriptText(text);

        public static string GetStringMassUnit(this MassUnits unit, float value) => UtilFunctions.GetStringMassUnit(unit, value);

        /// <summary>
        /// Shuffles the array in place and hands it back.
        /// </summary>
        public static T[] ShuffleArray<T>(this T[] array)
        {
            // UtilFunctions shuffles the very array it is given, so the caller's array itself is
            // changed, and this returns that same array.
            UtilFunctions.ShuffleArray(array);
            return array;
        }

        public static float StringToFloat(this string text) => UtilFunctions.StringToFloat(text);
        public static double RoundToDecimalPoints(this double value, int decimalPoints) => UtilFunctions.RoundToDecimalPoints(value, decimalPoints);
        public static string ConvertToRoman(this int number) => UtilFunctions.ConvertToRoman(number);
        public static int RomanToDecimal(this string roman) => UtilFunctions.RomanToDecimal(roman);
        /// <summary>
        /// The list is shuffled in place; the returned list is the caller's own.
        /// </summary>
        public static List<T> ShuffleList<T>(this List<T> list) => UtilFunctions.ShuffleList(list);
    }
}
