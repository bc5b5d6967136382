/*
 * Builds one Roman-numeral statement for variations 473 to 478 and rewrites burrow texts when help
 * is asked for. GenerateVariation parses the variation and, on the first statement, fills the
 * variation-to-kind map. It then sets a statement text key and hands off to one of two generators:
 * RomanOperationsGenerator fills a 4 by 3 grid of sums, and RomanNumbersGenerator fills a 4 by 2
 * grid of number pairs. Both request relations and write into the shared _statement, placing texts
 * through the controller's BurrowPositions. Help reads _variation, _statement and the map, so it
 * only works after a GenerateVariation call.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class A107VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Rebuilt on every GenerateVariation call; the help methods read its _matrixSize, so it
        /// must describe the statement currently shown.
        /// </summary>
        private Motor4Controller.Statement _statement;
        private int _totalMatrixSize;
        private int _variation;
        /// <summary>
        /// Set only in RomanOperationsGenerator; ParseToDecimalRomanOperation splits on it, so the
        /// sum help depends on that generator having run.
        /// </summary>
        private char _operationSymbol;

        /// <summary>
        /// Filled only when the controller reports the first statement and kept for later calls;
        /// any variation outside 473 to 478 makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<int, RomanVariationType> _romanVariations;

        private enum RomanVariationType
        {
            CalculateDoubles,
            CalculateHalves,
            SumOperation
        }

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor4Controller.Statement();
            // int.Parse throws FormatException on non-numeric text; the parsed value then selects
            // the kind, the number range and the text size in every later step.
            _variation = int.Parse(variation);

            if (Dependencies.MotorController.IsFirstStatement)
            {
                // Both compositions are set to 2 only on the first statement; later statements
                // leave whatever the controller already holds.
                Dependencies.MotorController.ChangeHelpsComposition(2);
                Dependencies.MotorController.ChangeStepComposition(2);
                // Two variations per kind; the second of each pair (474, 476, 478) gets a larger
                // number range and smaller text in the generators.
                _romanVariations = new Dictionary<int, RomanVariationType>
                {
                    { 473, RomanVariationType.CalculateDoubles },
                    { 474, RomanVariationType.CalculateDoubles },
                    { 475, RomanVariationType.CalculateHalves },
                    { 476, RomanVariationType.CalculateHalves },
                    { 477, RomanVariationType.SumOperation },
                    { 478, RomanVariationType.SumOperation }
                };
            }


            // Sums go to the 4 by 3 generator; doubles and halves share the 4 by 2 generator,
            // which reads the kind again to decide the order inside each pair.
            if (_romanVariations[_variation] == RomanVariationType.SumOperation)
            {
                Dependencies.MotorController.SetStatementText("S3404");
                RomanOperationsGenerator();
            }
            else
            {
                Dependencies.MotorController.SetStatementText(_romanVariations[_variation] == RomanVariationType.CalculateDoubles
                    ? "S3281"
                    : "S3282");
                RomanNumbersGenerator();
            }

            return _statement;
        }


        /// <summary>
        /// Fills twelve burrows row by row: for each of four distinct results it writes a sum for
        /// that result, the result itself, then a second sum with a different first term. Example:
        /// result 12 with operands 5 and 9 gives cells built from 5 and 7, from 12, and from 9 and
        /// 3, each number converted by ConvertToRoman.
        /// </summary>
        private void RomanOperationsGenerator()
        {
            _statement._textSize = 50;
            _statement._matrixSize = new Vector2Int(4, 3);
            _statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType
                .Matrix3x4);

            // 12 for the 4 by 3 grid; the row loop below advances by _matrixSize.y (3), so it runs
            // for i = 0, 3, 6 and 9.
            _totalMatrixSize = _statement._matrixSize.x * _statement._matrixSize.y;

            var operations = new string[_totalMatrixSize];

            // Unity's integer Random.Range excludes the maximum, so results fall in 4..49, or
            // 4..99 for variation 478. A result of at least 4 leaves three or more candidates in
            // 1..result-1, so both operand loops can always finish.
            var range = new Vector2Int(4, 50);
            _operationSymbol = '+';
            if (_variation == 478)
            {
                _statement._textSize = 40;
                range = new Vector2Int(4, 100);
            }

            var pickedNumbers = new List<int>();

            var result = 0;

            for (var i = 0; i < _totalMatrixSize; i += _statement._matrixSize.y)
            {
                //vendo número final da operação
                do
                {
                    // Redrawn until unused so each of the four rows shows a different result.
                    result = Random.Range(range.x, range.y);
                } while (pickedNumbers.Contains(result));

                pickedNumbers.Add(result);
                //gerando parcela
                int operand;
                do
                {
                    // Drawn from 1..result and retried when equal to result, so both terms of the
                    // sum are at least 1.
                    operand = Random.Range(1, result + 1);
                } while (operand == result);

                operations[i] = GenerateRomanOperation(result, operand);

                operations[i + 1] = Utils.UtilFunctions.ConvertToRoman(result);

                int operand2;
                do
                {
                    // Must differ from the first operand and from result; it may still equal
                    // result - operand, in which case the two sums show the same terms swapped.
                    operand2 = Random.Range(1, result + 1);
                } while (operand2 == operand || operand2 == result);

                operations[i + 2] = GenerateRomanOperation(result, operand2);
            }


            // The list is first padded with twelve placeholder entries so the next loop can assign
            // by index in any order.
            for (var i = 0; i < _totalMatrixSize; i++)
            {
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes(""));
            }

            for (var i = 0; i < _totalMatrixSize; i++)
            {
                // BurrowPositions maps row-major slot i to the burrow that shows it; it needs at
                // least twelve entries, each below twelve, or the assignment throws, and a
                // repeated entry would leave some burrow with its empty placeholder.
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] =
                    new Motor4Controller.BurrowAttributes(operations[i]);
            }
        }

        /// <summary>
        /// Rewrites one group of four burrows in place, turning each Roman sum into decimal terms:
        /// on step 1 the first four burrows, on any other step the last four (indexes Count-1 down
        /// to Count-4).
        /// </summary>
        private void RomanOperationHelp()
        {
            var burrows = Dependencies.MotorController.StatementBurrows;
            if (Dependencies.MotorController.CurrentStep == 1)
            {
                for (var i = 0; i < _statement._matrixSize.x; i++)
                {
                    burrows[i].BurrowText.text =
                        ParseToDecimalRomanOperation(burrows[i].BurrowText.text);
                }
            }
            else
            {
                var j = burrows.Count - 1;
                for (var i = 0; i < _statement._matrixSize.x; i++)
                {
                    burrows[j - i].BurrowText.text =
                        ParseToDecimalRomanOperation(burrows[j - i].BurrowText.text);
                }
            }
        }

        /// <summary>
        /// The text is the Roman first term, a line holding the symbol, then the Roman remainder;
        /// ParseToDecimalRomanOperation needs the symbol present, or its index [1] throws.
        /// </summary>
        private string GenerateRomanOperation(int result, int operand)
        {
            return Utils.UtilFunctions.ConvertToRoman(operand) + " \n " + _operationSymbol + "\n" +
                   Utils.UtilFunctions.ConvertToRoman(result - operand);
        }

        /// <summary>
        /// Splits on _operationSymbol, strips the line breaks from each side and converts each side
        /// with RomanToDecimal; for the cell built from 12 and 5 it returns 5, the symbol and 7 on
        /// three lines. Spaces around the first side are passed to RomanToDecimal as they are.
        /// </summary>
        private string ParseToDecimalRomanOperation(string text)
        {
            var firstValue = Utils.UtilFunctions.RomanToDecimal(text.Split(_operationSymbol)[0].Replace("\n", ""));
            var secondValue = Utils.UtilFunctions.RomanToDecimal(text.Split(_operationSymbol)[1].Replace("\n", ""));

            return firstValue + "\n" + _operationSymbol + "\n" + secondValue;
        }


        /// <summary>
        /// Fills eight burrows with four pairs of an even number and its half; the kind decides
        /// whether the half or the full value comes first in each pair. Example: a draw of 17 gives
        /// 34, so doubles place 17 then 34 and halves place 34 then 17.
        /// </summary>
        private void RomanNumbersGenerator()
        {
            var range = Vector2Int.zero;
            _statement._textSize = 60;
            _statement._matrixSize = new Vector2Int(4, 2);
            _statement._relations =
                Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4);

            _totalMatrixSize = _statement._matrixSize.x * _statement._matrixSize.y;

            for (var i = 0; i < _totalMatrixSize; i++)
            {
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes(""));
            }
            
            // Variations 473 and 475 draw from 1..50, 474 and 476 from 1..500 with smaller text;
            // only these four reach this method.
            switch (_variation)
            {
                //CALCULE O DOBRO 
                case 473:
                    range = new Vector2Int(1, 51);
                    break;
                case 474:
                    range = new Vector2Int(1, 501);
                    _statement._textSize = 36;
                    break;
                //CALCULE A METADE 
                case 475:
                    range = new Vector2Int(1, 51);
                    break;
                case 476:
                    range = new Vector2Int(1, 501);
                    _statement._textSize = 36;
                    break;
            }

            var pickedNumbers = new List<int>();

            var result = 0;
            for (var i = 0; i < _statement._matrixSize.x; i++)
            {
                //vendo número final da operação
                do
                {
                    // Doubling the draw makes every value even, so halving it below is exact;
                    // values are 2..100 or 2..1000 and distinct across the four pairs.
                    result = 2 * Random.Range(range.x, range.y);
                } while (pickedNumbers.Contains(result));

                pickedNumbers.Add(result);
            }
            var j = 0;

            // Slots i and i+1 of BurrowPositions receive one pair, and j steps through
            // pickedNumbers once per pair.
            if (_romanVariations[_variation] == RomanVariationType.CalculateDoubles)
            {
                for (var i = 0; i < _statement._burrows.Count; i += 2)
                {
                    _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] =
                        new Motor4Controller.BurrowAttributes(Utils.UtilFunctions.ConvertToRoman(pickedNumbers[j] /
                                                                                                 2));
                    _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] =
                        new Motor4Controller.BurrowAttributes(Utils.UtilFunctions.ConvertToRoman(pickedNumbers[j]));

                    j++;
                }
            }
            else
            {
                // Repeats the text key already chosen in GenerateVariation for halves.
                Dependencies.MotorController.SetStatementText("S3282");
                for (var i = 0; i < _statement._burrows.Count; i += 2)
                {
                    _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] =
                        new Motor4Controller.BurrowAttributes(Utils.UtilFunctions.ConvertToRoman(pickedNumbers[j]));
                    _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] =
                        new Motor4Controller.BurrowAttributes(
                            Utils.UtilFunctions.ConvertToRoman(pickedNumbers[j] / 2));
                    
                    j++;
                }
            }
        }

        /// <summary>
        /// Appends decimal values to four burrows, choosing the group from kind and step: halves
        /// expand the first four on step 1 and the last four otherwise, doubles do the opposite.
        /// </summary>
        private void RomanNumbersHelp()
        {
            var burrows = Dependencies.MotorController.StatementBurrows;

            // Holds only whether this is step 1; the ternary below flips its meaning for the
            // doubles kind.
            var calculateHalves = Dependencies.MotorController.CurrentStep == 1;
            if (_romanVariations[_variation] == RomanVariationType.CalculateHalves ? calculateHalves : !calculateHalves)
            {
                for (var i = 0; i < _statement._matrixSize.x; i++)
                {
                    burrows[i].BurrowText.text =
                        AddDecimalNextToRoman(burrows[i].BurrowText.text);
                }
            }
            else
            {
                var j = burrows.Count - 1;
                for (var i = 0; i < _statement._matrixSize.x; i++)
                {
                    burrows[j - i].BurrowText.text =
                        AddDecimalNextToRoman(burrows[j - i].BurrowText.text);
                }
            }
        }

        /// <summary>
        /// Keeps the Roman text and adds RomanToDecimal's reading of it in parentheses on a new
        /// line.
        /// </summary>
        private string AddDecimalNextToRoman(string roman)
        {
            return roman + "\n(" + Utils.UtilFunctions.RomanToDecimal(roman) + ")";
        }

        /// <summary>
        /// Dispatches by the stored _variation, not the variation argument, which is only forwarded
        /// to base.Help after the burrow texts are rewritten.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            if (_romanVariations[_variation] == RomanVariationType.SumOperation)
            {
                RomanOperationHelp();
            }
            else
            {
                RomanNumbersHelp();
            }

            base.Help(variation, calledByHelper);
        }

        public override void ResetStatement()
        {
            base.ResetStatement();
        }
    }
}
