using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Scene component the motors ask for random numbers. The caller sets the parameter type and a
/// parameter string of numbers joined by '-', then each Generate call returns one draw: an int,
/// a coordinate string, an int[] or a string[] of times, depending on the type.
/// </summary>
public class NumberGenerator : MonoBehaviour
{
    public enum ParameterType
    {
        /// <summary>"min-max": an int from min to max, both included.</summary>
        NumberRange,
        /// <summary>"min-max-step": a multiple of step from min to max.</summary>
        MultiplierOfRange,
        /// <summary>"a-b-c...": a multiple of ten from the first to the last value.</summary>
        DozensRange,
        /// <summary>"columns-rows": a cell name, column letter then row digit, e.g. "C4".</summary>
        Coordinates,
        /// <summary>"count-hourMin-hourMax-minuteMin-minuteMax-minuteStep": count times "h:m".</summary>
        HourRange,
        /// <summary>"count-comparer-threshold-min-max": count ints of min..max that are below
        /// ('&lt;') or above ('&gt;') the threshold.</summary>
        EvaluationRange
    }

    public ParameterType _parameterType;
    public string _parameters;

    public ParameterType TypeParameter { get => _parameterType; set => _parameterType = value; }
    public string Parameter { get => _parameters; set => _parameters = value; }

    public object Generate()
    {
        string[] values = _parameters.Split('-');

        switch (_parameterType)
        {
            case ParameterType.MultiplierOfRange:
            {
                int step = ToInt(values[2]);
                int first = Mathf.CeilToInt(ToInt(values[0]) / (float)step);
                int last = Mathf.FloorToInt(ToInt(values[1]) / (float)step);
                return UnityEngine.Random.Range(first, last + 1) * step;
            }
            case ParameterType.DozensRange:
            {
                int first = Mathf.CeilToInt(ToInt(values[0]) / 10f);
                int last = Mathf.FloorToInt(ToInt(values[values.Length - 1]) / 10f);
                return UnityEngine.Random.Range(first, last + 1) * 10;
            }
            case ParameterType.Coordinates:
            {
                char column = (char)('A' + UnityEngine.Random.Range(0, ToInt(values[0])));
                int row = UnityEngine.Random.Range(1, ToInt(values[1]) + 1);
                return column.ToString() + row;
            }
            case ParameterType.HourRange:
            {
                string[] times = new string[ToInt(values[0])];
                int minuteStep = Math.Max(1, ToInt(values[5]));
                int minuteSteps = (Math.Min(ToInt(values[4]), 59) - ToInt(values[3])) / minuteStep;
                for (int i = 0; i < times.Length; i++)
                {
                    int hour = UnityEngine.Random.Range(ToInt(values[1]), ToInt(values[2]) + 1);
                    int minute = ToInt(values[3]) + UnityEngine.Random.Range(0, minuteSteps + 1) * minuteStep;
                    times[i] = hour + ":" + minute;
                }
                return times;
            }
            case ParameterType.EvaluationRange:
            {
                int[] numbers = new int[ToInt(values[0])];
                int threshold = ToInt(values[2]);
                int min = ToInt(values[3]);
                int max = ToInt(values[4]);
                if (values[1] == "<")
                    max = Math.Min(max, threshold - 1);
                else
                    min = Math.Max(min, threshold + 1);
                for (int i = 0; i < numbers.Length; i++)
                    numbers[i] = UnityEngine.Random.Range(min, max + 1);
                return numbers;
            }
            default:
                return UnityEngine.Random.Range(ToInt(values[0]), ToInt(values[1]) + 1);
        }
    }

    private static int ToInt(string value) => int.Parse(value.Trim(), CultureInfo.InvariantCulture);
}
