/*
 * Stateless helpers, apart from the read-only Roman numeral table. Numbers go out as text through
 * NumberToString, which starts from invariant-culture text and inserts the Languages separators.
 * They come back through StringToFloat, which strips those same separators, so the two agree only
 * while both read the same Languages values. Enum names pass through GetDescription, which prefers
 * a MyDescriptionAttribute on the enum field. Random picks and shuffles draw on
 * UnityEngine.Random, so they follow its seed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Definitions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Utils
{
    /// <summary>
    /// Number formatting in the current language, digit decomposition, unit names and small maths
    /// helpers shared by the activities.
    /// </summary>
    public static class UtilFunctions
    {
        /// <summary>
        /// A number split into its places. Thousands keeps every digit above the hundreds below a
        /// million, e.g. 43210 gives 43.
        /// </summary>
        public class NumberDecomposition
        {
            public int _number;
            public int _units;
            public int _tens;
            public int _hundreds;
            public int _thousands;
            public int _millions;

            /// <summary>
            /// True when every value is one of the non-zero place parts, each used once, e.g. 10
            /// and 2 for 12.
            /// </summary>
            public bool Contains(List<int> values)
            {
                // Place values of the parts, with zeros dropped so that a 0 in values never
                // matches: 1203 gives 1000, 200 and 3, and -12 gives -10 and -2.
                var parts = new List<int> { _millions * 1000000, _thousands * 1000, _hundreds * 100, _tens * 10, _units }.Where(p => p != 0).ToList();
                foreach (int value in values)
                {
                    // List.Remove takes out only the first match, so each part answers one value:
                    // for 22, the values 20 and 2 pass but 2 and 2 fail. An empty values list is
                    // always true.
                    if (!parts.Remove(value)) return false;
                }
                return true;
            }
        }

        public static NumberDecomposition DecomposeNumber(int number)
        {
            // Integer division and % truncate toward zero: 1,234,567 gives units 7, tens 6,
            // hundreds 5, thousands 234 and millions 1. A negative number gives negative places.
            return new NumberDecomposition
            {
                _number = number,
                _units = number % 10,
                _tens = number / 10 % 10,
                _hundreds = number / 100 % 10,
                _thousands = number / 1000 % 1000,
                _millions = number / 1000000
            };
        }

        /// <summary>
        /// Digits from the most significant, e.g. 105 gives 1, 0, 5.
        /// </summary>
        public static List<int> GetIntAsList(int number)
        {
            // The sign is dropped, and each character minus '0' is its digit; 0 gives a single 0.
            // Math.Abs throws OverflowException for int.MinValue.
            return Math.Abs(number).ToString(CultureInfo.InvariantCulture).Select(c => c - '0').ToList();
        }

        public static int CountDigitsOfNumber(int number) => Math.Abs(number).ToString(CultureInfo.InvariantCulture).Length;

        /// <summary>
        /// Writes a number with the current language's separators: thousands grouped by three and
        /// the decimal separator, e.g. 12345.5 gives "12 345,5" in Spanish.
        /// </summary>
        public static string NumberToString(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }
            // The minus sign is set aside so the grouping below counts only digits; otherwise
            // "-123" would gain a separator right after the sign.
            string sign = number.StartsWith("-") ? "-" : string.Empty;
            // Expects invariant-culture text, where '.' is the decimal point: "12345.5" splits
            // into "12345" and "5".
            string[] parts = number.TrimStart('-').Split('.');
            string integerPart = parts[0];
            // Separators go in every three digits from the right, and each insertion lies left of
            // the earlier ones, so the indices stay valid: "1234567" gets one at 4, then one at 1.
            // Three digits or fewer get none.
            for (int i = integerPart.Length - 3; i > 0; i -= 3)
            {
                integerPart = integerPart.Insert(i, Languages.THOUSANDS_SEPARATOR);
            }
            return sign + integerPart + (parts.Length > 1 ? Languages.DECIMAL_SEPARATOR + parts[1] : string.Empty);
        }

        public static string NumberToString(int number) => NumberToString(number.ToString(CultureInfo.InvariantCulture));

        public static string NumberToString(float number) => NumberToString(number.ToString(CultureInfo.InvariantCulture));

        public static string NumberToString(double number) => NumberToString(number.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// Math.Round rounds halves to even by default, so 2.5 with 0 decimals gives "2", and
        /// trailing zeros are not kept: 1.50 gives "1.5".
        /// </summary>
        public static string NumberToString(float number, int decimalPoints) => NumberToString(Math.Round((double)number, decimalPoints).ToString(CultureInfo.InvariantCulture));

        public static string NumberToString(double number, int decimalPoints) => NumberToString(Math.Round(number, decimalPoints).ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// Reads a number written by NumberToString; an empty or unreadable text gives 0.
        /// </summary>
        public static float StringToFloat(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0f;
            }
            // Thousands separators are removed before the decimal separator becomes ".", so a
            // language whose thousands separator is "." keeps its decimal point. Non-breaking
            // spaces are stripped too.
            string plain = text.Replace(Languages.THOUSANDS_SEPARATOR, string.Empty).Replace(Languages.NON_BREAKING_SPACE.ToString(), string.Empty)
                .Replace(Languages.DECIMAL_SEPARATOR, ".").Trim();
            // A text that doesn't parse gives 0, the same as a real "0".
            return float.TryParse(plain, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        public static int StringToInt(string text) => (int)Math.Round(StringToFloat(text));

        public static float RoundToDecimalPoints(float value, int decimalPoints) => (float)Math.Round(value, decimalPoints);

        public static double RoundToDecimalPoints(double value, int decimalPoints) => Math.Round(value, decimalPoints);

        /// <summary>
        /// Rounds to the nearest 1/fraction, then to decimalPoints, e.g. 2.3 with 4 gives 2.25.
        /// </summary>
        public static float RoundToFraction(float value, int fraction, int decimalPoints) => (float)Math.Round(Math.Round(value * fraction) / fraction, decimalPoints);

        public static bool ApproximatelyThreshold(float a, float b, float threshold = 0.0001f) => Math.Abs(a - b) <= threshold;

        /// <summary>
        /// Mathf.Round sends halves to the even integer. SnapValue(7.3, 0.5) is 14.6, rounded to
        /// 15, times 0.5, which gives 7.5.
        /// </summary>
        public static float SnapValue(float value, float step) => Mathf.Round(value / step) * step;

        /// <summary>
        /// Gives 0 at min and 1 at max, without clamping: (15, 10, 20) gives 0.5 and (25, 10, 20)
        /// gives 1.5. A min equal to max divides by zero.
        /// </summary>
        public static float NormalizeValue(float value, float min, float max) => (value - min) / (max - min);

        public static float Remap(float value, float from1, float to1, float from2, float to2) => (value - from1) / (to1 - from1) * (to2 - from2) + from2;

        /// <summary>
        /// Wraps into 0..divisor - 1, also for negative values: Mod(-1, 4) is 3.
        /// </summary>
        public static int Mod(int value, int divisor) => (value % divisor + divisor) % divisor;

        /// <summary>
        /// Euclid's algorithm on the absolute values: (12, 18) steps through (18, 12), (12, 6) and
        /// (6, 0), and gives 6. GCD(0, 0) is 0.
        /// </summary>
        public static int GCD(int a, int b)
        {
            a = Math.Abs(a);
            b = Math.Abs(b);
            while (b != 0)
            {
                int t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        /// <summary>
        /// Trial division stops at the square root, since any larger factor pairs with a smaller
        /// one: 49 stops at 7. Values below 2, negatives included, are not prime.
        /// </summary>
        public static bool IsPrimeNumber(int number)
        {
            if (number < 2)
            {
                return false;
            }
            for (int i = 2; i * i <= number; i++)
            {
                if (number % i == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Roots of a·x² + b·x + c = 0; both are NaN when there is no real root.
        /// </summary>
        public static (float result1, float result2) SecondGradeEquation(float a, float b, float c)
        {
            // A negative discriminant makes Mathf.Sqrt return NaN. For x² - 5x + 6 the root is 1
            // and the results are 3 and 2; with a > 0, result1 is the larger.
            float root = Mathf.Sqrt(b * b - 4 * a * c);
            return ((-b + root) / (2 * a), (-b - root) / (2 * a));
        }

        /// <summary>
        /// Ordered largest first, with the subtractive pairs as entries of their own; both
        /// converters walk the table in this order.
        /// </summary>
        private static readonly (int value, string numeral)[] ROMAN_NUMERALS =
        {
            (1000, "M"), (900, "CM"), (500, "D"), (400, "CD"), (100, "C"), (90, "XC"),
            (50, "L"), (40, "XL"), (10, "X"), (9, "IX"), (5, "V"), (4, "IV"), (1, "I")
        };

        /// <summary>
        /// Greedy: it appends the largest value that still fits, as often as it fits, so 1994 gives
        /// "MCMXCIV". Zero and negative numbers give an empty string.
        /// </summary>
        public static string ConvertToRoman(int number)
        {
            var roman = new StringBuilder();
            foreach (var (value, numeral) in ROMAN_NUMERALS)
            {
                while (number >= value)
                {
                    roman.Append(numeral);
                    number -= value;
                }
            }
            return roman.ToString();
        }

        /// <summary>
        /// Each numeral of the table is consumed while it repeats at the index, so "MCMXCIV" gives
        /// 1994. Reading stops at text the table can't continue: "XIIZ" gives 12.
        /// </summary>
        public static int RomanToDecimal(string roman)
        {
            int result = 0;
            int index = 0;
            roman = roman.Trim().ToUpperInvariant();
            foreach (var (value, numeral) in ROMAN_NUMERALS)
            {
                while (string.CompareOrdinal(roman, index, numeral, 0, numeral.Length) == 0 && index + numeral.Length <= roman.Length)
                {
                    result += value;
                    index += numeral.Length;
                }
            }
            return result;
        }

        /// <summary>
        /// 1 gives 'A', 2 gives 'B'.
        /// </summary>
        public static char AlphabetLetterByNumber(int number) => (char)('A' + number - 1);

        public static string FirstCharUpperCase(string text) => string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);

        public static string ColorText(string text, Color color) => $"<color=#{ColorUtility.ToHtmlStringRGBA(color)}>{text}</color>";

        public static string RemoveColorText(string text) => Regex.Replace(text, "</?color[^>]*>", string.Empty);

        public static string SuperscriptText(string text) => $"<sup>{text}</sup>";

        public static bool IsEmailValid(string email) => Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Lists and arrays are indexed directly, and other sequences are copied first. An empty
        /// collection throws at the indexer.
        /// </summary>
        public static T GetRandomFromCollection<T>(this IEnumerable<T> collection)
        {
            var list = collection as IList<T> ?? collection.ToList();
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Fisher-Yates in place: j may equal i, so every order is equally likely. The same array
        /// is returned.
        /// </summary>
        public static T[] ShuffleArray<T>(T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (array[i], array[j]) = (array[j], array[i]);
            }

            return array;
        }

        public static List<T> ShuffleList<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
            return list;
        }

        public static bool ValueExistsInArray<T>(T value, T[] array) => ValueExistsInArray(value, array, out _);

        public static bool ValueExistsInArray<T>(T value, T[] array, out int index)
        {
            index = Array.IndexOf(array, value);
            return index >= 0;
        }

        /// <summary>
        /// Moves the pivot without moving the rect on screen.
        /// </summary>
        public static void SetPivot(RectTransform rectTransform, Vector2 pivot)
        {
            // Moving the pivot shifts the drawn rect by deltaPivot times size times scale, so
            // localPosition is moved back by that amount. A 100 by 50 rect going from pivot (0.5,
            // 0.5) to (0, 0) drops by (50, 25), and its corners stay put.
            Vector2 size = rectTransform.rect.size;
            Vector2 deltaPivot = rectTransform.pivot - pivot;
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x * rectTransform.localScale.x, deltaPivot.y * size.y * rectTransform.localScale.y);
            rectTransform.pivot = pivot;
            rectTransform.localPosition -= deltaPosition;
        }

        public static Vector2 WorldToCanvasPosition(Canvas canvas, RectTransform canvasRect, Camera camera, Vector3 position)
        {
            // The viewport runs 0..1, and subtracting half the canvas size centres it: on an 800
            // by 600 canvas, viewport (1, 1) gives (400, 300).
            Vector3 viewport = camera.WorldToViewportPoint(position);
            Vector2 size = canvasRect.sizeDelta;
            return new Vector2(viewport.x * size.x - size.x * 0.5f, viewport.y * size.y - size.y * 0.5f);
        }

        private static string GetDescription(Enum value)
        {
            // An undefined or combined flags value names no field, so it falls back to ToString,
            // as a field without the attribute does.
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (MyDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(MyDescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// The names from a day up are singular and take the plural for any other value than 1:
        /// "día" gives "días", "mes" gives "meses".
        /// </summary>
        public static string GetStringTimeUnit(TimeUnits unit, float value)
        {
            var name = GetDescription(unit);
            // This relies on the declaration order of TimeUnits: units at or before h never take a
            // plural. The value is compared exactly, so 1.5 and 0 take the plural.
            if (value == 1 || unit <= TimeUnits.h)
            {
                return name;
            }
            return name + (name.EndsWith("s") ? "es" : "s");
        }

        public static string GetStringMassUnit(MassUnits unit, float value) => unit.ToString();

        public static string GetStringCapacityUnit(CapacityUnits unit) => unit.ToString();

        /// <summary>
        /// Text id of a cardinal direction's name (the texts service holds one per direction).
        /// </summary>
        public static string GetCardinalDirectionTranslation(Contents.Motors.Commons.OrientationGrid.CardinalDirection direction) => "Cardinal" + direction;

        /// <summary>
        /// The old units are words, singular for 1: "pam", "peu", "pas".
        /// </summary>
        public static string GetStringLongitudeUnit(LongitudeUnits unit, float value)
        {
            if (value != 1)
            {
                return unit.ToString();
            }
            switch (unit)
            {
                case LongitudeUnits.pams:
                    return "pam";
                case LongitudeUnits.peus:
                    return "peu";
                case LongitudeUnits.passes:
                    return "pas";
                default:
                    return unit.ToString();
            }
        }

        public static string ComplexGeometryString(GeometryType type, SpecificGeometry specification)
        {
            string description = GetDescription(specification);
            // With NONE or an empty description, only the lower-cased type name is returned;
            // otherwise a space and the description follow.
            return type.ToString().ToLowerInvariant() + (specification == SpecificGeometry.NONE || description == string.Empty ? string.Empty : " " + description);
        }
    }
}
