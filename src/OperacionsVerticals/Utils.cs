/*
 * Classifies vertical additions and subtractions, given as decimal strings, by whether a column
 * needs carrying or borrowing. Before digits are compared, GetOperandsMaxDecimals finds the
 * longest decimal part and NormalizeOperands pads every operand to it, so the columns line up.
 * NormalizeOperands writes into the array it is given, so callers' operand arrays come back
 * padded.
 */
using static Definitions.Languages;

namespace OperacionsVerticals
{
    public static class Utils
    {
        /// <summary>
        /// GetOperationType passes these values around as ints.
        /// </summary>
        public enum Operations
        {
            Suma,
            Resta,
            RestaPortant,
            SumaPortant
        }
        
        /// <summary>
        /// Pads both operands to the same number of decimals, removes the separator and compares
        /// them as integers. For example, 1.5 and 2 become 15 and 20, and 15 − 20 &lt; 0 gives
        /// true. Operands that are not numbers, or do not fit in an int, give false.
        /// </summary>
        internal static bool IsNegativeResult(string op1, string op2)
        {
            string[] ops = new string[] { op1, op2 };

            NormalizeOperands(ops, GetOperandsMaxDecimals(ops));

            for (int i = 0; i < ops.Length; ++i)
            {
                ops[i] = ops[i].Replace(DECIMAL_SEPARATOR, "");
            }

            bool op1IsNumber = int.TryParse(ops[0], out var intOp1);
            bool op2IsNumber = int.TryParse(ops[1], out var intOp2);

            if (!(op1IsNumber && op2IsNumber) || intOp1 - intOp2 >= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any operation value other than Suma or Resta, including the Portant values themselves,
        /// returns -1.
        /// </summary>
        internal static int GetOperationType(string[] operands, int operation)
        {
            if (operation == (int)Operations.Suma)
            {
                if (!IsSumaPortant(operands))
                {
                    return (int)Operations.Suma;
                }

                return (int)Operations.SumaPortant;
            }

            if (operation == (int)Operations.Resta)
            {
                if (!IsRestaPortant(operands))
                {
                    return (int)Operations.Resta;
                }

                return (int)Operations.RestaPortant;
            }

            return -1;
        }

        /// <summary>
        /// Reads each operand's digits right to left into a queue, skipping the separator, and adds
        /// them column by column; the first column summing above 9 returns true. For 58 + 7 the
        /// units give 15, so the result is true. No carry is added to the next column because the
        /// method returns at the first one.
        /// </summary>
        internal static bool IsSumaPortant(string[] operands)
        {
            string[] strOps = NormalizeOperands(operands, GetOperandsMaxDecimals(operands));

            System.Collections.Generic.Queue<int>[] intOps =
                new System.Collections.Generic.Queue<int>[strOps.Length];

            int total;

            for (int i = 0; i < strOps.Length; ++i)
            {
                intOps[i] = new System.Collections.Generic.Queue<int>();

                for (int j = strOps[i].Length - 1; j >= 0; j--)
                {
                    if (int.TryParse(strOps[i][j].ToString(), out int value))
                    {
                        intOps[i].Enqueue(value);
                    }
                }
            }

            // The loop ends once every queue has run out, so an inner zero column, as in 501
            // + 2, does not stop it early.
            do
            {
                // If every operand is empty, one pass with a total of 0 runs and the result is
                // false.
                total = 0;

                for (int i = 0; i < intOps.Length; ++i)
                {
                    if (intOps[i].Count > 0)
                    {
                        total = total + intOps[i].Dequeue();
                    }
                }

                if (total > 9)
                {
                    return true;
                }
            }
            while (System.Linq.Enumerable.Any(intOps, q => q.Count > 0));

            return false;
        }

        /// <summary>
        /// A negative result counts as borrowing. After that, digits are compared right to left
        /// over the second operand's length, and a subtrahend digit larger than the minuend digit
        /// means a borrow. For 52 − 7, 7 &gt; 2 gives true.
        /// </summary>
        internal static bool IsRestaPortant(string[] opes)
        {
            opes = NormalizeOperands(opes, GetOperandsMaxDecimals(opes));

            for (int i = 0; i < opes.Length; ++i) opes[i] = opes[i].Replace(DECIMAL_SEPARATOR, string.Empty);
            int opLength1 = opes[0].Length;
            int opLength2 = opes[1].Length;

            if (IsNegativeResult(opes[0], opes[1]))
            {
                return true;
            }

            if (opLength1 > 0 && opLength2 > 0)
            {
                System.Collections.Generic.Queue<int> firstOperand = new System.Collections.Generic.Queue<int>();
                System.Collections.Generic.Queue<int> secondOperand = new System.Collections.Generic.Queue<int>();

                for (int i = opLength1 - 1; i >= 0; --i)
                {
                    firstOperand.Enqueue(opes[0][i]);
                }

                for (int i = opLength2 - 1; i >= 0; --i)
                {
                    secondOperand.Enqueue(opes[1][i]);
                }

                while (secondOperand.Count != 0)
                {
                    // The queues hold chars, and '0' to '9' compare in the same order as their
                    // digit values.
                    if (secondOperand.Dequeue() > firstOperand.Dequeue())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Also reports borrowing per column. A negative result sets isNegative and leaves
        /// portantDigits empty. The second operand is right-aligned into an array as long as the
        /// first, with leading zeros, so it should have no more digits than the first. Column i
        /// maps to portantDigits[i − 1], so the leftmost column is never flagged.
        /// </summary>
        internal static bool IsRestaPortant(string[] opes, out bool[] portantDigits, out bool isNegative)
        {
            opes = NormalizeOperands(opes, GetOperandsMaxDecimals(opes));

            bool hasPortants = false;
            for (int i = 0; i < opes.Length; ++i) opes[i] = opes[i].Replace(DECIMAL_SEPARATOR, string.Empty);
            portantDigits = new bool[0];
            isNegative = false;

            int opLength1 = opes[0].Length;
            int opLength2 = opes[1].Length;
            int[] firstOperand = new int[opLength1];
            int[] secondOperand = new int[opLength1];

            if (IsNegativeResult(opes[0], opes[1]))
            {
                isNegative = true;
                return true;
            }

            if (opLength1 > 0 && opLength2 > 0)
            {
                portantDigits = new bool[opLength1 - 1];
                int secondIndex = opLength1 - 1;
                int portantIndex = portantDigits.Length - 1;

                for (int i = opLength1 - 1; i >= 0; --i)
                {
                    firstOperand[i] = (int)char.GetNumericValue(opes[0][i]);
                }

                for (int j = opLength2 - 1; j >= 0; --j)
                {
                    secondOperand[secondIndex] = (int)char.GetNumericValue(opes[1][j]);
                    --secondIndex;
                }

                // Each borrow adds 1 to the subtrahend digit one column to the left. For 305 − 8:
                // 8 > 5 flags column 2 and makes the middle digit 1; then 1 > 0 flags column 1.
                // The result is true with [true, true].
                for (int i = opLength1 - 1, j = portantIndex; i >= 0 && j >= 0; --i, --j)
                {
                    if (secondOperand[i] > firstOperand[i])
                    {
                        hasPortants = true;
                        portantDigits[j] = true;

                        if (i > 0)
                        {
                            ++secondOperand[i - 1];
                        }
                    }
                    else
                    {
                        portantDigits[j] = false;
                    }
                }
            }

            return hasPortants;
        }

        /// <summary>
        /// Appends the separator to integer operands, then pads each decimal part with zeros up to
        /// numOfDecimals. For 2 decimals, 3 becomes 3.00 and 1.5 becomes 1.50. With 0 decimals the
        /// array is returned untouched.
        /// </summary>
        internal static string[] NormalizeOperands(string[] ops, int numOfDecimals)
        {
            int extraDecimals;
            string[] split;

            if (numOfDecimals == 0)
                return ops;

            for (int i = 0; i < ops.Length; ++i)
            {
                split = ops[i].Split(DECIMAL_SEPARATOR_CHAR);

                if (split.Length == 1)
                {
                    ops[i] += DECIMAL_SEPARATOR;
                    extraDecimals = numOfDecimals;
                }
                else
                {
                    extraDecimals = numOfDecimals - split[1].Length;
                }

                if (extraDecimals > 0)
                {
                    for (int j = 0; j < extraDecimals; ++j)
                    {
                        ops[i] += "0";
                    }
                }
            }

            return ops;
        }

        /// <summary>
        /// Counts the characters after the first separator, so 2.345 gives 3; integers count as 0.
        /// </summary>
        internal static int GetOperandsMaxDecimals(string[] ops)
        {
            int maxNumOfDecimals = 0;
            string[] split;

            for (int i = 0; i < ops.Length; ++i)
            {
                split = ops[i].Split(DECIMAL_SEPARATOR_CHAR);

                if (split.Length > 1)
                {
                    if (split[1].Length > maxNumOfDecimals)
                    {
                        maxNumOfDecimals = split[1].Length;
                    }
                }
            }

            return maxNumOfDecimals;
        }
    }
}
