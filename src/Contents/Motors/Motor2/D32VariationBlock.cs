/*
 * Builds a mass-reading statement. The balance shows a random object image in a unit allowed for
 * the variation, and its pan is loaded with weights whose total is the object's mass shifted by a
 * random amount scaled to the mass's trailing zeros. The expected answer is that weight total, not
 * the mass of the image.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class D32VariationBlock : M2VariationBlock
    {
        private readonly Dictionary<int, Utils.MassUnits[]> VARIATIONS_UNIT_ARRAY;

        private int _variation;
        private int[] _arrayNumbers;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            Dependencies.MotorController.SetStatementText("S3369", null);

            _variation = int.Parse(variation);
            Dependencies.Resources.Balance.ClearWeights();

            Dependencies.Resources.Balance.ActivateBalance(true);

            MeasureImageGenerator.MeasureImageType randomImageType = Dependencies.MeasureImageGenerator.GetImageMassUnit(RandomMassFromVariation());
            
            Dependencies.Resources.Balance.SetImage(randomImageType._image);
            Utils.UtilFunctions.NumberDecomposition result = Utils.UtilFunctions.DecomposeNumber(randomImageType._mass);
            // Digits are stored lowest place first, so IndexOfFirstZeroValue counts the mass's
            // trailing zeros.
            _arrayNumbers = new int[] { result._units, result._tens, result._hundreds, result._thousands, result._millions };

            int indexOfFirstZero = IndexOfFirstZeroValue();
            int base10Index = 10;

            // Example: a mass of 300 has two trailing zeros, so amountRandom is 100 / 2 = 50 and
            // the total falls between 250 and 350; the + 1 is needed because Random.Range excludes
            // its int maximum. A mass with no trailing zero gives 1 / 2 = 0, so the total equals
            // the mass.
            int amountRandom = (int)Mathf.Pow(base10Index, indexOfFirstZero) / 2;
            int numberToCompare = randomImageType._mass + Random.Range(-amountRandom, amountRandom + 1);

            const int hundredThousands = 0;
            const int tenThousands = 0;
            Utils.UtilFunctions.NumberDecomposition compareNumber = Utils.UtilFunctions.DecomposeNumber(numberToCompare);
            // The digits are rebuilt highest place first over seven places, so index i stands for
            // 10^(6 - i). The hundred-thousands and ten-thousands places are always zero.
            _arrayNumbers = new int[] { compareNumber._millions, hundredThousands, tenThousands, compareNumber._thousands, compareNumber._hundreds, compareNumber._tens, compareNumber._units };

            for (int i = 0; i < _arrayNumbers.Length; i++)
            {
                for (int j = 0; j < _arrayNumbers[i]; j++)
                {
                    // Adds one weight per unit of each digit: 347 gives three 100 weights, four
                    // 10s and seven 1s.
                    Dependencies.Resources.Balance.InstantiateWheight((int)Mathf.Pow(base10Index, _arrayNumbers.Length - 1 - i), randomImageType._massUnit);
                }
            }

            Dependencies.Resources.Balance.StartTextCoroutine();
            statement.SetResults(new SingleIntResult(numberToCompare));
            return statement;
        }

        /// <summary>
        /// Counts the zero entries before the first nonzero one; an array of all zeros returns its
        /// length.
        /// </summary>
        private int IndexOfFirstZeroValue()
        {
            int index = 0;
            for (int i = 0; i < _arrayNumbers.Length; i++)
            {
                if (_arrayNumbers[i] != 0)
                    break;
                index += 1;
            }
            return index;
        }

        /// <summary>
        /// Picks a uniformly random unit from the variation's list; an unregistered variation
        /// throws on lookup.
        /// </summary>
        private Utils.MassUnits RandomMassFromVariation()
        {
            return VARIATIONS_UNIT_ARRAY[_variation][Random.Range(0, VARIATIONS_UNIT_ARRAY[_variation].Length)];
        }

        public override void ResetStatement()
        {
            Dependencies.Resources.Balance.ActivateBalance(false);
            base.ResetStatement();
        }

        /// <summary>
        /// Variation 267 uses kilograms only, and each later variation allows more units.
        /// </summary>
        public D32VariationBlock()
        {
            var models = new Dictionary<int, Utils.MassUnits[]>
            {
                { 267, new[] { Utils.MassUnits.kg } },
                { 268, new[] { Utils.MassUnits.kg, Utils.MassUnits.g } },
                { 269, new[] { Utils.MassUnits.kg, Utils.MassUnits.g, Utils.MassUnits.t } },
                { 270, new[] { Utils.MassUnits.mg, Utils.MassUnits.cg, Utils.MassUnits.dg, Utils.MassUnits.g, Utils.MassUnits.kg, Utils.MassUnits.t } },
            };
            VARIATIONS_UNIT_ARRAY = models;
        }
    }
}
