using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Scene component the motors ask for random additions and subtractions with a given result.
/// The parameter string is "result-operands" for sums and "result-operands-min-max" for
/// subtractions, where min and max bound the minuend. Each Generate call returns a new
/// OperationsValors whose isPortant tells whether the written operation carries (sum) or
/// borrows (subtraction) in any column.
/// </summary>
public class OperationGenerator : MonoBehaviour
{
    public enum ParameterType
    {
        ResultatSuma,
        ResultatResta
    }

    /// <summary>
    /// One generated operation: its operands in written order and its sign.
    /// </summary>
    public class OperationsValors
    {
        public int[] operands;
        public char operation;
        public bool isPortant;
    }

    public ParameterType _parameterType;
    public string _parameters;

    /// <summary>
    /// Which kind of operation (with carrying or without) the caller is after; the caller checks
    /// isPortant against them.
    /// </summary>
    public bool portant;
    public bool noPortant;

    public ParameterType TypeParameter { get => _parameterType; set => _parameterType = value; }
    public string Parameter { get => _parameters; set => _parameters = value; }

    public object Generate()
    {
        string[] values = _parameters.Split('-');
        int result = ToInt(values[0]);
        int count = values.Length > 1 ? Math.Max(2, ToInt(values[1])) : 2;
        OperationsValors operation = new OperationsValors { operands = new int[count] };

        if (_parameterType == ParameterType.ResultatResta)
        {
            int min = values.Length > 3 ? ToInt(values[2]) : result;
            int max = values.Length > 3 ? ToInt(values[3]) : result * 2 + 1;
            int minuend = UnityEngine.Random.Range(Math.Max(min, result), Math.Max(max, result) + 1);
            operation.operation = '-';
            operation.operands[0] = minuend;
            Split(minuend - result, operation.operands, 1);
            int rest = minuend;
            for (int i = 1; i < count; i++)
            {
                operation.isPortant |= Borrows(rest, operation.operands[i]);
                rest -= operation.operands[i];
            }
        }
        else
        {
            operation.operation = '+';
            Split(result, operation.operands, 0);
            int sum = operation.operands[0];
            for (int i = 1; i < count; i++)
            {
                operation.isPortant |= Carries(sum, operation.operands[i]);
                sum += operation.operands[i];
            }
        }

        return operation;
    }

    /// <summary>
    /// Fills operands[from..] with random parts adding up to total; every part is at least 1
    /// when the total allows it.
    /// </summary>
    private static void Split(int total, int[] operands, int from)
    {
        int parts = operands.Length - from;
        int lowest = total >= parts ? 1 : 0;
        int left = total;
        for (int i = from; i < operands.Length - 1; i++)
        {
            int stillNeeded = (operands.Length - 1 - i) * lowest;
            operands[i] = UnityEngine.Random.Range(lowest, Math.Max(lowest, left - stillNeeded) + 1);
            left -= operands[i];
        }
        operands[operands.Length - 1] = left;
    }

    private static bool Carries(int a, int b)
    {
        a = Math.Abs(a);
        b = Math.Abs(b);
        while (a > 0 || b > 0)
        {
            if (a % 10 + b % 10 >= 10)
                return true;
            a /= 10;
            b /= 10;
        }
        return false;
    }

    private static bool Borrows(int minuend, int subtrahend)
    {
        while (subtrahend > 0)
        {
            if (minuend % 10 < subtrahend % 10)
                return true;
            minuend /= 10;
            subtrahend /= 10;
        }
        return false;
    }

    private static int ToInt(string value) => int.Parse(value.Trim(), CultureInfo.InvariantCulture);
}
