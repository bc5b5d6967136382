/*
 * Builds power-and-exponent exercises for five variation IDs and the hints that go with them.
 * GenerateVariation looks up the variation's logic method. That method picks random numbers,
 * writes the equation into the variation text, and stores the statement ID and the expected
 * integer answer in fields. GenerateVariation then shows the statement and wraps that answer as
 * the result. Help later looks up the matching hint method, which rebuilds its text from the same
 * fields, so it must follow GenerateVariation for the same variation. Several fields also keep the
 * previous statement's values so the random helpers can avoid repeating them.
 */
using System;
using System.Collections.Generic;
using Utils;
using UnityEngine;
using Core.UI.Others;
using Core.TranslationModule.Components;

namespace Contents.Motors.Motor2
{
    public class A145VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// The numeric order matters: SetResultType draws an integer between two members inclusive,
        /// so the range EXPONENT to MULTIPLICATION_10 also yields BASE.
        /// </summary>
        private enum StatementType { EXPONENT, BASE, MULTIPLICATION_10 };

        /// <summary>
        /// Placeholder the learner solves for, shown either as an exponent or in place of a number.
        /// </summary>
        private const string EQUATION_VARIABLE = "?";
        private const string MULTIPLICATION = "x";
        /// <summary>
        /// Fixed exponent used in the hint examples, as in "100 = 10²".
        /// </summary>
        private const string EXPONENT_EXAMPLE_HELP = "2";
        
        /// <summary>
        /// Maps each variation ID to its logic method; it is built on the first GenerateVariation
        /// call, and an unlisted ID throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Action> _variationDictionary;
        /// <summary>
        /// Same keys as the variation map, pointing at the hint methods; Help depends on an earlier
        /// GenerateVariation call having built it.
        /// </summary>
        private Dictionary<string, Action> _helpDictionary;
        
        /// <summary>
        /// A result type may be drawn again this many times in a row before SetResultType forces a
        /// different one.
        /// </summary>
        private int _maxRepetitons = 1;
        private bool _isFirstStatement = true;

        private int _baseNumberN;
        private float _baseFloatNumberN;
        /// <summary>
        /// Shared by variations 625, 626 and 627 and read by the hints; 626 and 627 pass it back as
        /// the value to avoid next time.
        /// </summary>
        private int _exponent;
        private int _result;
        /// <summary>
        /// Product of exponent and base from the last 625 statement, which UnrepetitiveStatement
        /// refuses to produce again.
        /// </summary>
        private int _lastResult;
        /// <summary>
        /// Which part of the equation is hidden; set by SetResultType and read by the hint methods.
        /// </summary>
        private StatementType _resultType;
        private string _statementId;
        private int _firstInteger;
        /// <summary>
        /// Number of consecutive statements that reused _resultType.
        /// </summary>
        private int _repetitions;
        
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement truck = new Motor2Controller.Statement();

            //Resets text size
            Resources.VariationText.enableAutoSizing = true;
            Resources.VariationText.enableWordWrapping = false;
            Resources.VariationText.fontSizeMax = 150f;

            // The dictionaries are filled only once per instance; later calls reuse them.
            if (_isFirstStatement)
            {
                _isFirstStatement = false;

                #region Initialize Dictionaries

                //Initializes variation's Switch
                _variationDictionary = new Dictionary<string, Action>();
                _variationDictionary.Add("625", Var625Logic);
                _variationDictionary.Add("626", Var626Logic);
                _variationDictionary.Add("627", Var627Logic);
                _variationDictionary.Add("628", Var628Logic);
                _variationDictionary.Add("651", Var651Logic);

                //Initializes help's Switch
                _helpDictionary = new Dictionary<string, Action>();
                _helpDictionary.Add("625", Help625);
                _helpDictionary.Add("626", Help626);
                _helpDictionary.Add("627", Help627);
                _helpDictionary.Add("628", Help628);
                _helpDictionary.Add("651", Help651);

                #endregion
            }
            

            //Calls the logic function of the given variation using a dictionary
            _variationDictionary[variation]();

            // Must run after the logic method, because that method sets _statementId.
            MotorController.SetStatementText(_statementId, null);

            MotorController.ChangeHelpsComposition(1);
            MotorController.ChangeStepComposition(1);

            // The learner's answer is checked against the integer the logic method left in
            // _result.
            truck.SetResults(new SingleIntResult(_result));

            return truck;

        }

        #region VariationLogic

        /// <summary>
        /// Shows a repeated multiplication and asks for either the exponent or the base. Example:
        /// base 4 and exponent 3 give "4x4x4 = 4^?" with answer 3, or "4x4x4 = ? ³" with answer 4.
        /// </summary>
        private void Var625Logic()
        {
            _statementId = "S4653";

            //Generates truck text using the N number
            _baseNumberN = UnityEngine.Random.Range(3, 10);
            
            //Generates exponent
            _exponent = UnrepetitiveStatement(_baseNumberN, 3, 6);

            // Stored so the next 625 statement cannot show the same product of exponent and base.
            _lastResult = _exponent * _baseNumberN;

            string leftPart = string.Empty;

            // Writes exponent − 1 copies of "base x" and then the base alone, so the string has
            // exactly exponent factors; exponent 3 and base 4 give "4x4x4".
            for (int i = 0; i < _exponent - 1; i++)
            {
                leftPart += $"{_baseNumberN}{MULTIPLICATION}";
            }

            leftPart += _baseNumberN;

            // The range covers only EXPONENT and BASE, so only those two cases can occur.
            switch (SetResultType(Convert.ToInt32(StatementType.EXPONENT), Convert.ToInt32(StatementType.BASE)))
            {
                case StatementType.EXPONENT:

                    SetTruckText(leftPart, _baseNumberN + ToSuper(EQUATION_VARIABLE));
                    _result = _exponent;

                    break;

                case StatementType.BASE:

                    SetTruckText(leftPart, EQUATION_VARIABLE + " " + ToSuper(_exponent));
                    _result = _baseNumberN;

                    break;
            }
        }

        /// <summary>
        /// Powers of ten. With exponent 4, the statement is either "10000 = 10^?" (answer 4) or
        /// "10⁴ = ?" (answer 10000).
        /// </summary>
        private void Var626Logic()
        {
            _statementId = "S4654";
            // Ten characters fit the largest answer, 10⁹ = 1000000000.
            MotorController.StatementInputField.MaxCharacters = 10;

            _baseNumberN = 10;

            //Generates the exponent, looping until it differs from the previous one
            _exponent = UnrepetitiveRandom(_exponent, 3, 9);

            // The exponent is at most 9, so the power stays within int range.
            int result = (int)Mathf.Pow(_baseNumberN, _exponent);

            switch (SetResultType(Convert.ToInt32(StatementType.EXPONENT), Convert.ToInt32(StatementType.BASE)))
            {
                case StatementType.EXPONENT:

                    SetTruckText(result, _baseNumberN + ToSuper(EQUATION_VARIABLE));
                    _result = _exponent;

                    break;

                case StatementType.BASE:

                    SetTruckText(_baseNumberN + ToSuper(_exponent), EQUATION_VARIABLE);
                    _result = result;

                    break;
            }

        }

        /// <summary>
        /// A multiple of a power of ten, with the answer depending on the type. Example: first
        /// integer 3 and exponent 3 put 3000 on the left. EXPONENT then shows "3x10^?" (answer 3),
        /// BASE shows "3x ?" (answer 1000) and MULTIPLICATION_10 shows "? x10³" (answer 3).
        /// </summary>
        private void Var627Logic()
        {
            _statementId = "S4654";
            MotorController.StatementInputField.MaxCharacters = 10;

            int baseNumberN = 10;

            //Generates exponent
            _exponent = UnrepetitiveRandom(_exponent, 2, 7);

            // The largest left side is 9 × 10⁷ = 90000000, within int range.
            int result = (int)Mathf.Pow(baseNumberN, _exponent);

            //Generates the first integer
            _firstInteger = UnityEngine.Random.Range(2, 10);

            // The range 0 to 2 includes BASE, which is why that case is handled below.
            switch (SetResultType(Convert.ToInt32(StatementType.EXPONENT), Convert.ToInt32(StatementType.MULTIPLICATION_10)))
            {
                case StatementType.EXPONENT:

                    SetTruckText(_firstInteger * result, $"{_firstInteger}{MULTIPLICATION}{baseNumberN}{ToSuper(EQUATION_VARIABLE)}");
                    _result = _exponent;
                    

                    break;

                case StatementType.BASE:

                    SetTruckText(_firstInteger * result, _firstInteger + MULTIPLICATION + " " + EQUATION_VARIABLE);
                    _result = result;

                    break;

                case StatementType.MULTIPLICATION_10:

                    SetTruckText(_firstInteger * result, EQUATION_VARIABLE + " " + MULTIPLICATION + baseNumberN + ToSuper(_exponent));
                    _result = _firstInteger;

                    break;
            }

        }

        /// <summary>
        /// Squares a base from 2 to 10 that differs from the previous one; base 7 shows "7² = ?"
        /// with answer 49.
        /// </summary>
        private void Var628Logic()
        {
            _statementId = "S4657";

            //Generates truck text using the N number
            _baseNumberN = UnrepetitiveRandom(_baseNumberN, 2, 10);
            int exponent = 2;

            //Generates truck text
            SetTruckText(_baseNumberN + ToSuper(exponent.NumberToString()), EQUATION_VARIABLE);

            _result = (int)Mathf.Pow(_baseNumberN, exponent);

        }

        /// <summary>
        /// Shows a number in scientific notation and asks how many digits it has when written out.
        /// </summary>
        private void Var651Logic()
        {
            _statementId = "S4913";

            // The base lies between 1 and 9 and is rounded to two decimals, so its integer part is
            // a single digit.
            _baseFloatNumberN = UnrepetitiveRandom(_baseFloatNumberN, 1f, 9f).RoundToDecimalPoints(2);

            // The int overload of Range excludes its upper bound, so the exponent is 5 to 15.
            int exponent = UnityEngine.Random.Range(5, 16);

            // Example: "3.47 x 10¹²" has one leading digit plus 12 more, so the answer is 13.
            SetTruckText(_baseFloatNumberN.NumberToString() + " x 10" + ToSuper(exponent.NumberToString()));

            //Result is the number of digits the number will have. exponent + 1
            _result = exponent + 1;

        }
        #endregion

        #region VariationHelp

        /// <summary>
        /// Sends translated hint C304 with the base when the exponent is hidden, and C305 with the
        /// exponent when the base is hidden.
        /// </summary>
        private void Help625()
        {
            switch (_resultType)
            {
                case StatementType.EXPONENT:

                    MotorController.SetHelpText("C304", new string[] { TextTranslator.ValueToId(_baseNumberN) }, UIBaffle.BaffleType.horizontal, true);

                    break;

                case StatementType.BASE:

                    MotorController.SetHelpText("C305", new string[] { TextTranslator.ValueToId(_exponent) }, UIBaffle.BaffleType.horizontal, true);

                    break;
            }
        }

        /// <summary>
        /// A hidden exponent gets a fixed example. A hidden base gets the power written as repeated
        /// multiplication, e.g. exponent 3 gives "10x10x10".
        /// </summary>
        private void Help626()
        {
            switch (_resultType)
            {
                case StatementType.EXPONENT:

                    MotorController.SetHelpText("100 = 10" + ToSuper(EXPONENT_EXAMPLE_HELP));

                    break;

                case StatementType.BASE:

                    string leftPart = string.Empty;

                    for (int i = 0; i < _exponent - 1; i++)
                    {
                        leftPart += $"{_baseNumberN}{MULTIPLICATION}";
                    }

                    leftPart += _baseNumberN;

                    MotorController.SetHelpText(leftPart);

                    break;
            }
        }

        /// <summary>
        /// Uses the last first integer, e.g. 3 gives "300 = 3 x 10²" when the exponent is hidden
        /// and "300 = 3 x 100" otherwise.
        /// </summary>
        private void Help627()
        {
            switch (_resultType)
            {
                case StatementType.EXPONENT:

                    MotorController.SetHelpText(_firstInteger + "00 = " + _firstInteger + $" x 10{ToSuper(EXPONENT_EXAMPLE_HELP)}");

                    break;

                case StatementType.MULTIPLICATION_10:
                case StatementType.BASE:

                    MotorController.SetHelpText(_firstInteger + "00 = " + _firstInteger + " x 100");

                    break;
            }
        }

        /// <summary>
        /// Base 7 gives "7² = 7 x 7".
        /// </summary>
        private void Help628()
        {
            MotorController.SetHelpText(_baseNumberN + ToSuper(2) + " = " + _baseNumberN + " x " + _baseNumberN);
        }

        /// <summary>
        /// Passes the current decimal base to translated hint C345.
        /// </summary>
        private void Help651()
        {
            MotorController.SetHelpText("C345", new string[] { _baseFloatNumberN.NumberToString() }, UIBaffle.BaffleType.horizontal, true);
        }


        #endregion

        #region RandomMethods
        /// <summary>
        /// Generates a number, repeating it until the result is different than
        /// the last logic run
        /// </summary>
        private int UnrepetitiveRandom(int lastNumber, int min, int max)
        {
            int number;
            do
            {
                // max + 1 because the int Range excludes its upper bound, so max itself can be
                // drawn.
                number = UnityEngine.Random.Range(min, max + 1);

            } while (number == lastNumber);

            return number;
        }

        /// <summary>
        /// Float variant with no + 1, since Unity's float Range includes both bounds; only an exact
        /// float match is rejected.
        /// </summary>
        private float UnrepetitiveRandom(float lastNumber, float min, float max)
        {
            float number;
            do
            {
                number = UnityEngine.Random.Range(min, max);

            } while (number == lastNumber);

            return number;
        }

        /// <summary>
        /// Generates a number, repeating it until the multiplication of baseN and the number
        /// is different than the last logic run
        /// </summary>
        private int UnrepetitiveStatement(int baseN, int min, int max)
        {
            int number;
            do
            {
                // Example: with base 4 and last product 12, exponent 3 is redrawn while 4, 5 and 6
                // are accepted.
                number = UnityEngine.Random.Range(min, max + 1);

            } while (number * baseN == _lastResult);

            return number;
        }
        #endregion

        #region TextMethods

        /// <summary>
        /// Delegates to the SuperscriptText string extension.
        /// </summary>
        private string ToSuper(string exponent)
        {
            return exponent.SuperscriptText();
        }

        private string ToSuper(int exponent)
        {
            return ToSuper(exponent.NumberToString());
        }

        /// <summary>
        /// Produces "left = right" in the variation text.
        /// </summary>
        private void SetTruckText(string leftPart, string rightPart)
        {
            Resources.VariationText.text = leftPart + " = " + rightPart;
        }

        private void SetTruckText(int leftPart, string rightPart)
        {
            SetTruckText(leftPart.NumberToString(), rightPart);
        }

        /// <summary>
        /// Single-part overload for statements without an equals sign, as in variation 651.
        /// </summary>
        private void SetTruckText(string truckText)
        {
            Resources.VariationText.text = truckText;
        }

        #endregion

        #region MotorTasks
        /// <summary>
        /// Hides the submit button and the image container and clears fraction input before the
        /// base reset.
        /// </summary>
        public override void ResetStatement()
        {
            MotorController.SubmitButton.gameObject.SetActive(false);
            Resources.ImagesContainerImage.enabled = false;
            MotorController.ResetFractionInput();
            base.ResetStatement();
        }

        public override void Help(string variation, bool calledByHelper)
        {
            // Writes the hint first, then runs the base help handling.
            _helpDictionary[variation]();
            base.Help(variation, calledByHelper);
        }

        /// <summary>
        /// Sets the result type, the result type will be regenerated to generate a diferent result
        /// than the last ones.
        /// </summary>
        private StatementType SetResultType(int min, int max)
        {
            int newResultType;
            do
            {
                // Trace: _resultType starts as EXPONENT with 0 repetitions. Drawing EXPONENT sets
                // _repetitions to 1, so the next draw rejects EXPONENT. It keeps drawing until it
                // gets another type, which resets the count to 0.
                newResultType = UnityEngine.Random.Range(min, max + 1);

            } while (CheckRepetitiveResultType(newResultType, _repetitions));

            // The count grows only when the new type equals the previous one; any change resets
            // it.
            _repetitions = newResultType == (int)_resultType ? _repetitions + 1 : 0;

            _resultType = (StatementType)newResultType;

            return _resultType;
        }

        /// <summary>
        /// Returns whether the repetitions reached the max and the new result type is the same as the previous one.
        /// </summary>
        private bool CheckRepetitiveResultType(int newResult, int repetitions)
        {
            // Below the limit, any type is accepted.
            if(repetitions != _maxRepetitons)
            {
                return false;
            }

            return newResult == (int)_resultType;
        }
        #endregion
    }
}
