/*
 * Evaluates arithmetic strings with +, -, * and / and parentheses. Numbers are first swapped for
 * single-character keys, because the infix-to-postfix conversion treats each letter or digit as
 * one operand. The postfix string is then evaluated on a stack, looking each key up in a
 * dictionary. Example: "12+3*4" becomes "A+B*C" with A=12, B=3, C=4, then "ABC*+", then 12+12=24.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;

public class CalculatorUtil
{
    /// <summary>
    /// Supplies the keys, in order, for the numbers found in an expression; an expression with more
    /// numbers than this array has characters runs past its end.
    /// </summary>
    private static readonly char[] DICTIONARY_POSIBLE_KEY_VALUES = "ABCDEFGHIJKLMNÑOPQRSTUVWXYZ&%$·#|@~¬".ToCharArray();

    private static double Operate(double val1, double val2, char op)
    {
        // An operator not matched below yields 0. Division follows double rules, so x/0 gives
        // infinity or NaN rather than throwing.
        double result = 0;
        switch (op)
        {
            case '+':
                result = val1 + val2;
                break;
            case '-':
                result = val1 - val2;
                break;
            case '*':
                result = val1 * val2;
                break;
            case '/':
                result = val1 / val2;
                break;
        }

        return result;
    }

    private static bool IsOperator(char c)
    {
        return c == '*' || c == '/' || c == '+' || c == '-';
    }

    public static double EvaluateExpression(string infixExpression, Dictionary<char, double> dictionary)
    {
        string postfixExpression = InfixToPostfix(infixExpression);
        Stack<double> stack = new Stack<double>();

        for (int i = 0; i < postfixExpression.Length; i++)
        {
            char c = postfixExpression[i];
            // Any non-operator character is taken as a key, so the input must hold nothing but
            // numbers, the four operators and parentheses; a space or other symbol reaches the
            // lookup and throws.
            if (!IsOperator(c))
            {
                stack.Push(dictionary[c]);
            }
            else
            {
                // The right operand is popped first: for "AB-" with A=5 and B=2, val2=2, val1=5
                // and the result is 3.
                double val2 = stack.Pop();
                double val1 = stack.Pop();
                stack.Push(Operate(val1, val2, c));
            }
        }

        if (stack.Count != 1)
            throw new Exception("Error in postfix expression");
        return stack.Pop();
    }

    public static double EvaluateExpression(string numericInfixExpression)
    {
        var result = NumericExpressionToVarExpression(numericInfixExpression);
        return EvaluateExpression(result.Item1, result.Item2);
    }

    public static string InfixToPostfix(string exp)
    {
        string result = string.Empty;
        Stack<char> stack = new Stack<char>();

        for (int i = 0; i < exp.Length; ++i)
        {
            char c = exp[i];
            if (Char.IsLetterOrDigit(c))
            {
                result += c.ToString();
            }
            else if (c == '(')
            {
                stack.Push(c);
            }
            else if (c == ')')
            {
                // Pops operators back to the matching '(' and then discards it, so parentheses
                // never appear in the output.
                while (stack.Count != 0 && stack.Peek() != '(')
                {
                    result += stack.Pop().ToString();
                }

                if (stack.Count != 0 && stack.Peek() != '(')
                {
                    return "Invalid Expression";
                }
                else
                {
                    stack.Pop();
                    continue;
                }
            }
            else
            {
                // Operators of equal or higher priority are emitted first, which makes operators
                // left-associative: "A-B-C" becomes "AB-C-". '(' has priority -1, so it stops this
                // popping.
                while (stack.Count != 0 && GetOperatorPriority(c) <= GetOperatorPriority(stack.Peek()))
                {
                    result += stack.Pop().ToString();
                }

                stack.Push(c);
            }

        }

        while (stack.Count != 0)
        {
            result += stack.Pop().ToString();
        }

        return result;
    }

    public static int GetOperatorPriority(char ch)
    {
        switch (ch)
        {
            case '+':
            case '-':
                return 1;

            case '*':
            case '/':
                return 2;

            case '^':
                return 3;
        }
        return -1; // invalid operator
    }

    public static (string, Dictionary<char, double>) NumericExpressionToVarExpression(string numericInfixExpression)
    {
        Dictionary<char, double> expValues = new Dictionary<char, double>();
        int indexOf = 0;

        // Splits on runs of non-digits, so "12+3" gives "12" and "3". A decimal such as "1.5"
        // splits into 1 and 5, and a leading operator yields an empty first entry, which is
        // skipped.
        var matches = Regex.Split(numericInfixExpression, @"\D+", RegexOptions.IgnoreCase);
        for (int i = 0; i < matches.Length; i++)
        {
            if (!string.IsNullOrEmpty(matches[i]))
            {
                expValues.Add(DICTIONARY_POSIBLE_KEY_VALUES[indexOf++], double.Parse(matches[i]));
            }
        }
        
        foreach (var pair in expValues)
        {
            // Replaces only the first remaining match of each number's text, in insertion order.
            // That is left to right, so "3+3" correctly becomes "A+B".
            numericInfixExpression = ReplaceFirstOccurrence(numericInfixExpression, pair.Value.ToString(), pair.Key.ToString());
        }
        return (numericInfixExpression, expValues);
    }

    private static string ReplaceFirstOccurrence(string Source, string Find, string Replace)
    {
        int Place = Source.IndexOf(Find);
        return Source.Remove(Place, Find.Length).Insert(Place, Replace);
    }
}

public class SubgridComparer : IComparer<Vector2[][]>
{
    public int Compare(Vector2[][] x, Vector2[][] y)
    {
        // Orders jagged grids by the smaller of their row count and first-row length: 3 rows of 5
        // ranks as 3. Each grid needs at least one row.
        int subX = Mathf.Min(x.Length, x[0].Length);
        int subY = Mathf.Min(y.Length, y[0].Length);
        return subX.CompareTo(subY);
    }
}
