/*
 * Holds one division with its quotient and remainder, computed once in the chosen constructor.
 * Only the integer set or the decimal set of properties is filled, and the other set keeps its
 * default of zero.
 */
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDOperation
    {
        public int Dividend { get; }
        public int Divisor { get; }
        public int Coefficient { get; private set; }
        public int Remainder { get; private set; }

        public decimal DecimalDividend { get; }
        public decimal DecimalDivisor { get; }
        public decimal DecimalCoefficient { get; private set; }
        public decimal DecimalRemainder { get; private set; }

        public DDOperation(int dividend, int divisor)
        {
            Dividend = dividend;
            Divisor = divisor;
            CalculateOperation();
        }

        public DDOperation(decimal dividend, decimal divisor)
        {
            DecimalDividend = dividend;
            DecimalDivisor = divisor;
            CalculateDecimalOperation();
        }

        private void CalculateOperation()
        {
            // The quotient is floored through float division, e.g. 14 / 4 gives 3 with a remainder
            // of 2. For integers, the % operator with a zero divisor throws DivideByZeroException.
            Coefficient = Mathf.FloorToInt((float)Dividend / Divisor);
            Remainder = Dividend % Divisor;
        }

        private void CalculateDecimalOperation()
        {
            // The decimal quotient is not truncated, e.g. 14 / 4 gives 3.5, while the remainder is
            // still 2. A zero decimal divisor throws DivideByZeroException.
            DecimalCoefficient = DecimalDividend / DecimalDivisor;
            DecimalRemainder = DecimalDividend % DecimalDivisor;
        }
    }
}
