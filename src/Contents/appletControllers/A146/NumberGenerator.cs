/*
 * Builds arithmetic exercises for a numeric line: each generator draws random integers and returns
 * a pair of the exact answer and its display text. Each generator also reports, through
 * GetLineRange, the ends of the line the answer belongs on. Most generators take a fixed line
 * range in their constructor. The 1x2 multiplication and range-offset generators compute the range
 * from their last draw, and the random generator forwards to whichever generator it last used, so
 * GetLineRange should be called after GenerateValues. Draws use UnityEngine.Random.Range with
 * integer bounds, whose upper bound is exclusive, and several generators nudge operands away from
 * multiples of ten.
 */
using Utils;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public abstract class NumberGeneratorBase
    {
        protected Vector2Int _lineRange;

        public abstract (float, string) GenerateValues();

        /// <summary>
        /// Leaves the range at (0, 0) for generators that fill it in later or forward GetLineRange
        /// elsewhere.
        /// </summary>
        public NumberGeneratorBase()
        {
            _lineRange = new Vector2Int();
        }

        public NumberGeneratorBase(Vector2Int lineRange)
        {
            _lineRange = lineRange;
        }

        public virtual Vector2Int GetLineRange()
        {
            return _lineRange;
        }

    }

    public class NumberGeneratorDivision : NumberGeneratorBase
    {
        Vector2Int _randomRangeA;
        Vector2Int _randomRangeB;

        public NumberGeneratorDivision(Vector2Int lineRange, Vector2Int randomRangeA, Vector2Int randomRangeB) : base(lineRange)
        {
            _randomRangeA = randomRangeA;
            _randomRangeB = randomRangeB;
        }

        public override (float, string) GenerateValues()
        {
            int numberA = UnityEngine.Random.Range(_randomRangeA.x, _randomRangeA.y);
            int numberB = UnityEngine.Random.Range(_randomRangeB.x, _randomRangeB.y);

            // A divisor ending in zero is bumped by one, so 20 becomes 21.
            if (numberB % 10 == 0)
            {
                numberB += 1;
            }

            // When B divides A exactly, A is lowered by 1 to B - 2, which is less than one step of
            // B. For example, 42 ÷ 7 can become 40 ÷ 7, or 5.714…, so for divisors of at least 3
            // the quotient is not whole.
            if (numberA % numberB == 0)
            {
                numberA -= UnityEngine.Random.Range(1, numberB - 1);
            }

            string numberText = UtilFunctions.NumberToString(numberA) + " ÷ " + UtilFunctions.NumberToString(numberB);

            // A is cast to float before dividing so that the fractional part is kept.
            return ((float)numberA / numberB, numberText);
        }
    }

    public class NumberGeneratorSquareRoot : NumberGeneratorBase
    {
        Vector2Int _randomRange;

        public NumberGeneratorSquareRoot(Vector2Int lineRange, Vector2Int randomRange) : base(lineRange)
        {
            _randomRange = randomRange;
        }

        public override (float, string) GenerateValues()
        {
            int number = UnityEngine.Random.Range(_randomRange.x, _randomRange.y);

            // A perfect square is lowered by one so that, for squares above 1, the root is not
            // whole; for example, 49 becomes 48, whose root is about 6.93.
            if (Mathf.Sqrt(number) - (int)Mathf.Sqrt(number) == 0)
            {
                number--;
            }

            string numberText = "√" + UtilFunctions.NumberToString(number);

            return (Mathf.Sqrt(number), numberText);
        }
    }

    public class NumberGeneratorMultiplication : NumberGeneratorBase
    {
        Vector2Int _randomRangeA;
        Vector2Int _randomRangeB;

        public NumberGeneratorMultiplication(Vector2Int lineRange, Vector2Int randomRangeA, Vector2Int randomRangeB) : base(lineRange)
        {
            _randomRangeA = randomRangeA;
            _randomRangeB = randomRangeB;
        }
        public override (float, string) GenerateValues()
        {
            int randomNumberA = UnityEngine.Random.Range(_randomRangeA.x, _randomRangeA.y);
            // Dividing B's bound by A keeps the product below that bound: A = 12 with a bound of
            // 500 gives B at most 40, and 12 x 40 = 480. This bound uses A before the adjustment
            // below, which only lowers A.
            int randomNumberB = UnityEngine.Random.Range(_randomRangeB.x, _randomRangeB.y / randomNumberA);

            // Operands ending in zero drop by 1 or 2, so 30 becomes 29 or 28.
            if (randomNumberA % 10 == 0)
            {
                randomNumberA -= UnityEngine.Random.Range(1, 3);
            }

            if (randomNumberB % 10 == 0)
            {
                randomNumberB -= UnityEngine.Random.Range(1, 3);
            }

            string numberText = UtilFunctions.NumberToString(randomNumberA) + " x " + UtilFunctions.NumberToString(randomNumberB);

            return ((randomNumberA * randomNumberB), numberText);
        }
    }

    public class NumberGeneratorMultiplication1x2 : NumberGeneratorBase
    {
        Vector2Int _randomRangeA;
        Vector2Int _randomRangeB;

        /// <summary>
        /// These fields keep the last draw so that GetLineRange can size the line to the product.
        /// </summary>
        int _numberA;
        int _numberB;

        public NumberGeneratorMultiplication1x2(Vector2Int randomRangeA, Vector2Int randomRangeB)
        {
            _randomRangeA = randomRangeA;
            _randomRangeB = randomRangeB;
        }

        public override (float, string) GenerateValues()
        {
            _numberA = UnityEngine.Random.Range(_randomRangeA.x, _randomRangeA.y);
            // Only B is moved off a multiple of ten here; A is used as drawn.
            _numberB = UnityEngine.Random.Range(_randomRangeB.x, _randomRangeB.y / _numberA);

            if (_numberB % 10 == 0)
            {
                _numberB -= UnityEngine.Random.Range(1, 3);
            }

            string numberText = UtilFunctions.NumberToString(_numberA) + " x " + UtilFunctions.NumberToString(_numberB);

            return ((_numberA * _numberB), numberText);
        }

        public override Vector2Int GetLineRange()
        {
            // The right end becomes the next power of ten above the product. For 7 x 23 = 161,
            // Log10 gives 2.21, adding one and truncating gives 3, and the line runs to 1000. The
            // left end keeps the 0 from the parameterless constructor.
            _lineRange.y = (int)Mathf.Pow(10, (int)(Mathf.Log10(_numberA * _numberB) + 1));
            
            return _lineRange;
        }
    }

    public class NumberGeneratorDivisionUnits : NumberGeneratorBase
    {
        Vector2Int _hundredRange;
        Vector2Int _tenRange;
        Vector2Int _unitRange;
        Vector2Int _rangeB;

        public NumberGeneratorDivisionUnits(Vector2Int lineRange, Vector2Int hundredA, Vector2Int tenA, Vector2Int unitA, Vector2Int rangeB) : base(lineRange)
        {
            _hundredRange = hundredA;
            _tenRange = tenA;
            _unitRange = unitA;
            _rangeB = rangeB;
        }

        public override (float, string) GenerateValues()
        {
            // A is assembled digit by digit: a hundreds digit of 3, a tens digit of 4 and a units
            // digit of 5 give 345.
            int numberA = 100 * UnityEngine.Random.Range(_hundredRange.x, _hundredRange.y) +
                10 * UnityEngine.Random.Range(_tenRange.x, _tenRange.y) +
                UnityEngine.Random.Range(_unitRange.x, _unitRange.y);
            int numberB;
            // B is redrawn until it does not end in zero. Its bound is divided by A, so a bound of
            // 5000 with A = 345 gives B below 14.
            do
            {
                numberB = UnityEngine.Random.Range(_rangeB.x, _rangeB.y / numberA);
            } while (numberB % 10 == 0);

            string numberText = UtilFunctions.NumberToString(numberA) + " ÷ " + UtilFunctions.NumberToString(numberB);

            return ((float)numberA / numberB, numberText);
        }
    }

    public class NumberGeneratorMultiplicationUnits : NumberGeneratorBase
    {
        Vector2Int _hundredRange;
        Vector2Int _tenRange;
        Vector2Int _unitRange;
        Vector2Int _rangeB;

        public NumberGeneratorMultiplicationUnits(Vector2Int lineRange, Vector2Int hundredA, Vector2Int tenA, Vector2Int unitA, Vector2Int rangeB) : base(lineRange)
        {
            _hundredRange = hundredA;
            _tenRange = tenA;
            _unitRange = unitA;
            _rangeB = rangeB;
        }
        public override (float, string) GenerateValues()
        {
            int randomNumberA = 100 * UnityEngine.Random.Range(_hundredRange.x, _hundredRange.y) +
                10 * UnityEngine.Random.Range(_tenRange.x, _tenRange.y) +
                UnityEngine.Random.Range(_unitRange.x, _unitRange.y);

            // Dividing B's bound by A keeps the product under _rangeB.y before the bump below; a B
            // ending in zero is then raised by one.
            int randomNumberB = UnityEngine.Random.Range(_rangeB.x, _rangeB.y / randomNumberA);

            if (randomNumberB % 10 == 0)
            {
                randomNumberB++;
            }

            string numberText = UtilFunctions.NumberToString(randomNumberA) + " x " + UtilFunctions.NumberToString(randomNumberB);

            return ((randomNumberA * randomNumberB), numberText);
        }
    }

    public class NumberGeneratorRandom : NumberGeneratorBase
    {
        NumberGeneratorBase[] _numberGenerator;
        /// <summary>
        /// Holds the index of the generator used by the last GenerateValues, so GetLineRange
        /// describes the same draw. It starts at 0, so before any draw the first generator's range
        /// is reported.
        /// </summary>
        int _randomNumber;

        public NumberGeneratorRandom(NumberGeneratorBase numberGenerator1, NumberGeneratorBase numberGenerator2)
        {
            _numberGenerator = new NumberGeneratorBase[] { numberGenerator1, numberGenerator2 };
        }
        public override (float, string) GenerateValues()
        {
            // The integer Range excludes Length, so the index is 0 or 1 with equal odds.
            _randomNumber = UnityEngine.Random.Range(0, _numberGenerator.Length);
            return _numberGenerator[_randomNumber].GenerateValues();
        }

        public override Vector2Int GetLineRange()
        {
            return _numberGenerator[_randomNumber].GetLineRange();
        }
    }

    public class NumberGeneratorSum : NumberGeneratorBase
    {
        Vector2Int _randomRangeA;
        Vector2Int _randomRangeB;

        public NumberGeneratorSum(Vector2Int lineRange, Vector2Int randomRangeA, Vector2Int randomRangeB) : base(lineRange)
        {
            _randomRangeA = randomRangeA;
            _randomRangeB = randomRangeB;
        }

        public override (float, string) GenerateValues()
        {
            int randomNumberA = UnityEngine.Random.Range(_randomRangeA.x, _randomRangeA.y);

            // B's bound subtracts A, so A + B stays below _randomRangeB.y before the adjustments
            // below, which can raise it.
            int randomNumberB = UnityEngine.Random.Range(_randomRangeB.x, _randomRangeB.y - randomNumberA);

            // Operands ending in zero gain 1 to 9, so 20 becomes 21 to 29.
            if (randomNumberA % 10 == 0)
            {
                randomNumberA += UnityEngine.Random.Range(1, 10);
            }

            if (randomNumberB % 10 == 0)
            {
                randomNumberB += UnityEngine.Random.Range(1, 10);
            }

            // A sum over 50 loses 10 from the larger operand, or from B on a tie; for example, 28
            // + 27 = 55 becomes 18 + 27 = 45. Only one subtraction is made.
            if (randomNumberA + randomNumberB > 50)
            {
                if (randomNumberA > randomNumberB)
                {
                    randomNumberA -= 10;
                }
                else
                {
                    randomNumberB -= 10;
                }
            }

            string numberText = UtilFunctions.NumberToString(randomNumberA) + " + " + UtilFunctions.NumberToString(randomNumberB);

            return ((randomNumberA + randomNumberB), numberText);
        }
    }

    public class NumberGeneratorSubtract : NumberGeneratorBase
    {
        Vector2Int _randomRangeA;
        Vector2Int _randomRangeB;

        public NumberGeneratorSubtract(Vector2Int lineRange, Vector2Int randomRangeA, Vector2Int randomRangeB) : base(lineRange)
        {
            _randomRangeA = randomRangeA;
            _randomRangeB = randomRangeB;
        }

        public override (float, string) GenerateValues()
        {
            int randomNumberA = UnityEngine.Random.Range(_randomRangeA.x, _randomRangeA.y);

            // A ending in zero drops by 6 to 9, so 60 becomes 51 to 54.
            if (randomNumberA % 10 == 0)
            {
                randomNumberA -= UnityEngine.Random.Range(6, 10);
            }

            // B is drawn below A minus _randomRangeB.y, so A - B is at least _randomRangeB.y + 1.
            // For example, A = 53 with a range of (10, 20) gives B from 10 to 32.
            int randomNumberB = UnityEngine.Random.Range(_randomRangeB.x, randomNumberA - _randomRangeB.y);

            // Lowering a B that ends in zero by 1 to 3 only widens the difference.
            if (randomNumberB % 10 == 0)
            {
                randomNumberB -= UnityEngine.Random.Range(1, 4);
            }

            string numberText = UtilFunctions.NumberToString(randomNumberA) + " - " + UtilFunctions.NumberToString(randomNumberB);

            return ((randomNumberA - randomNumberB), numberText);
        }
    }

    public class NumberGeneratorRange : NumberGeneratorBase
    {
        Vector2Int _randomRange;

        public NumberGeneratorRange(Vector2Int lineRange, Vector2Int randomRange) : base(lineRange)
        {
            _randomRange = randomRange;
        }
        public override (float, string) GenerateValues()
        {
            int randomNumberA = UnityEngine.Random.Range(_randomRange.x, _randomRange.y);

            string numberText = UtilFunctions.NumberToString(randomNumberA);

            return (randomNumberA, numberText);
        }
    }

    public class NumberGeneratorRangeOffset : NumberGeneratorBase
    {
        int _offset;
        Vector2Int _randomRange;

        public NumberGeneratorRangeOffset(Vector2Int randomRange, int offset)
        {
            _offset = offset;
            _randomRange = randomRange;
        }

        public override (float, string) GenerateValues()
        {
            // A base hundred is drawn and the answer falls strictly inside it: base 3 with an
            // offset of 100 gives 301 to 398, because Range excludes its upper bound.
            int randomNumber0 = UnityEngine.Random.Range(_randomRange.x, _randomRange.y);
            int number = UnityEngine.Random.Range(randomNumber0 * 100 + 1, randomNumber0 * 100 + _offset - 1);

            // The line spans 200 from the base hundred, for example 300 to 500, and is rewritten
            // on each call for GetLineRange to report.
            _lineRange = new Vector2Int(randomNumber0 * 100, randomNumber0 * 100 + 200);

            string numberText = UtilFunctions.NumberToString(number);

            return (number, numberText);
        }
    }
}
