/*
 * Generates multiple-choice rounding and number-line statements. Variations "50" to "57" and "494"
 * to "497" draw a result value, have the shared generator build an addition or subtraction giving
 * that result, and ask for the result rounded to the nearest ten or hundred. The three wrong
 * answers are distinct multiples of that unit. Variations "630" and "631" use a simple numeric
 * line instead and rotate through three statement kinds tracked by _statementCounter.
 * GenerateVariation advances that counter after each statement, and Help reads it to choose a
 * hint. State passes between the methods through instance fields: the variation logic fills
 * _resultOption and _randomOptions (or their string forms), which the option setters then place
 * into the four slots.
 */
using System.Collections.Generic;
using Contents.Motors.Commons.SimpleNumericLine;
using Contents.Motors.Motor1.A76;
using UnityEngine;
using Utils;
using static Contents.Motors.Motor1.A76.A76VariationLogicGenerator;

namespace Contents.Motors.Motor1
{
    public class A76VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// The value the generated operation must produce, and the value that is rounded for
        /// variations "50" to "57" and "494" to "497".
        /// </summary>
        private int _operationResult;
        /// <summary>
        /// The correct numeric answer. For rounding variations it is the rounded result; for
        /// counters 1 and 2 of "630"/"631" it is the chosen line value.
        /// </summary>
        private int _resultOption;
        private string resultOptionString;
        /// <summary>
        /// Variation id stored by GenerateVariation so the private logic methods can switch on it.
        /// </summary>
        private string _variation = string.Empty;
        /// <summary>
        /// Format for the generator parameters, where "{0}" receives _operationResult. Subtraction
        /// variations replace it with longer forms such as "{0}-2-1-13".
        /// </summary>
        private string _formatOperations = "{0}-2";
        /// <summary>
        /// Chooses between the addition-by-result and subtraction-by-result generator modes in
        /// GenerateOperation.
        /// </summary>
        private bool _sum = true;
        private int _maxOperationResult;
        private int _minOperationResult;
        /// <summary>
        /// Wrong numeric answers. SetStatementOptions reads indices 0 to 2, so each numeric
        /// statement must add at least three values.
        /// </summary>
        private readonly List<int> _randomOptions = new();
        private readonly List<string> _randomOptionsString = new();

        private OperationGenerator.OperationsValors _operation;

        /// <summary>
        /// Rounding unit: 10 for variations "50" to "57" and 100 for "494" to "497". It sets both
        /// the rounding and the spacing of the distractors.
        /// </summary>
        private int _estimateTo = 10;
        /// <summary>
        /// Cycles 0, 1, 2 across calls. It selects the statement kind for "630"/"631" and the hint
        /// in Help.
        /// </summary>
        private int _statementCounter;
        /// <summary>
        /// Where _resultValue falls between the line's left and right values, remapped to 0..1.
        /// Help uses it to place the result node.
        /// </summary>
        private float _positionHelpNode;
        private int _resultValue;

        private const int FIRST_STATEMENT_NUM_SEPARATORS = 9;
        private const int SECOND_STATEMENT_NUM_SEPARATORS = 29;
        private const string STATEMENT_ID = "S3366";
        private const string STATEMENT_ID_NUMBER_BETWEEN = "C355";
        private const string STATEMENT_ID_NUMBER_NEAR = "C356";

        /// <summary>
        /// Clears the per-statement option lists, runs the logic for the variation, sets the
        /// statement text, and fills the options. Counter 0 of "630"/"631" uses string options; all
        /// other cases use numeric ones.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            bool isCategorizeVariation = false;
            _variation = variationId;
            // Both lists only grow through Add, so without this clear the option indices would
            // point at the previous statement's values.
            _randomOptions.Clear();
            _randomOptionsString.Clear();

            // Uses a two-step, two-help layout and hides the three-number helper until Help shows
            // it on a later step.
            Dependencies.MotorController.ChangeStepComposition(2);
            Dependencies.MotorController.ChangeHelpsComposition(2);
            Dependencies.Resources.NumericLineHelp3Numbers.SetHelperActive(false);

            string statementid;
            string[] adiditionalStrings = new string[0];
            switch (variationId)
            {
                //arrodonir a desenes
                case "50":
                case "51":
                case "52":
                case "53":
                //arrodonir a desenes txiki
                case "54":
                case "55":
                case "56":
                case "57":
                    {
                        Variations50To57Logic();
                        statementid = STATEMENT_ID;
                        break;
                    }
                case "494":
                case "495":
                case "496":
                case "497":
                    {
                        Variations494To497Logic();
                        statementid = STATEMENT_ID;
                        break;
                    }
                case "630":
                case "631":
                    {
                        // For "630"/"631", counter 0 asks for the pair of values that encloses the
                        // number, with string options. Counters 1 and 2 ask for the nearest value,
                        // with numeric options.
                        if (_statementCounter == 0)
                        {
                            isCategorizeVariation = true;
                            statementid = STATEMENT_ID_NUMBER_BETWEEN;
                        }
                        else
                        {
                            statementid = STATEMENT_ID_NUMBER_NEAR;
                        }

                        adiditionalStrings = Variations630To631Logic();

                        break;
                    }
                default:
                    {
                        Variations50To57Logic();
                        statementid = STATEMENT_ID;
                        break;
                    }
            }

            // adiditionalStrings stays empty except for "630"/"631", where it carries the
            // formatted result value.
            Dependencies.MotorController.SetStatementText(statementid, adiditionalStrings);

            if (isCategorizeVariation)
            {
                SetStatementOptionsString(statement);
            }
            else
            {
                SetStatementOptions(statement);
            }

            // For rounding variations, the extra text shows the generated operation. Help later
            // appends "= result" to it on step 1.
            if (variationId is not ("630" or "631"))
            {
                Dependencies.Resources.AdditionalStatementText.text =
                    $"{UtilFunctions.NumberToString(_operation.operands[0])} {$"{_operation.operation} "}{UtilFunctions.NumberToString(_operation.operands[1])}";
            }

            // Advances 0 to 1 to 2 and back to 0 on every statement of any variation, not only
            // "630"/"631".
            _statementCounter++;
            _statementCounter %= 3;

            return statement;
        }

        /// <summary>
        /// Builds the line parameters from the variation, draws _resultValue, and records its
        /// remapped position. It adds the step-by-step numbers to the line, then fills the options
        /// for the current counter. It returns the formatted result for the statement text.
        /// </summary>
        private string[] Variations630To631Logic()
        {
            StatementGeneratedParameters statementGeneratedParameters = new(_variation);

            _resultValue = GenerateResultValue(statementGeneratedParameters);
            _positionHelpNode = UtilFunctions.Remap(_resultValue, statementGeneratedParameters.LeftValue, statementGeneratedParameters.RightValue, 0f, 1f);

            NumberSimpleNumericLineParameters[] stepByStepParameters = GetNumberSimpleNumericLineParameters(_statementCounter, _resultValue, statementGeneratedParameters);

            Dependencies.SimpleNumericLine.gameObject.SetActive(true);

            Dependencies.SimpleNumericLine.AddNumberToLine(stepByStepParameters);
            switch (_statementCounter)
            {
                case 0:
                    // Counter 0: the correct answer is the "Left / Right" pair, and each
                    // distractor shifts both bounds. For example, Left 20, Right 30 and MinRange
                    // 10 give the distractors "30 / 40", "40 / 50" and "10 / 20".
                    resultOptionString = $"{UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue)} / {UtilFunctions.NumberToString(statementGeneratedParameters.RightValue)}";
                    _randomOptionsString.Add($"{UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue + statementGeneratedParameters.Range.MinRange)} / {UtilFunctions.NumberToString(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange)}");
                    _randomOptionsString.Add($"{UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue + statementGeneratedParameters.Range.MinRange * 2)} / {UtilFunctions.NumberToString(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange * 2)}");
                    _randomOptionsString.Add($"{UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue - statementGeneratedParameters.Range.MinRange)} / {UtilFunctions.NumberToString(statementGeneratedParameters.RightValue - statementGeneratedParameters.Range.MinRange)}");

                    //Set 4 numbers on the number line screen
                    Dependencies.SimpleNumericLine.HelpValues.Add(UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue - statementGeneratedParameters.Range.MinRange));
                    // These four values are the two bounds plus one MinRange step outside each
                    // bound.
                    Dependencies.SimpleNumericLine.HelpValues.Add(UtilFunctions.NumberToString(statementGeneratedParameters.LeftValue));
                    Dependencies.SimpleNumericLine.HelpValues.Add(UtilFunctions.NumberToString(statementGeneratedParameters.RightValue));
                    Dependencies.SimpleNumericLine.HelpValues.Add(UtilFunctions.NumberToString(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange));
                    break;

                case 1:
                    // Counter 1: the nearer bound is correct and the other bound is the first
                    // distractor. For example, Left 20, Right 30 and result 24 give 4 < 6, so 20
                    // is correct and 30 is a distractor.
                    _resultOption = _resultValue - statementGeneratedParameters.LeftValue < statementGeneratedParameters.RightValue - _resultValue ? statementGeneratedParameters.LeftValue : statementGeneratedParameters.RightValue;
                    _randomOptions.Add(_resultValue - statementGeneratedParameters.LeftValue > statementGeneratedParameters.RightValue - _resultValue ? statementGeneratedParameters.LeftValue : statementGeneratedParameters.RightValue);
                    // The remaining two distractors lie one MinRange outside each bound.
                    _randomOptions.Add(statementGeneratedParameters.LeftValue - statementGeneratedParameters.Range.MinRange);
                    _randomOptions.Add(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange);
                    break;
                case 2:
                    // Counter 2 chooses among Left, Center and Right using the closeness checks.
                    // The fourth option is always RightValue plus half of MinRange, with integer
                    // division.
                    if (statementGeneratedParameters.IsLeftCloser(_resultValue))
                    {
                        _resultOption = statementGeneratedParameters.LeftValue;
                        _randomOptions.Add(statementGeneratedParameters.CenterValue);
                        _randomOptions.Add(statementGeneratedParameters.RightValue);
                        _randomOptions.Add(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange / 2);
                    }
                    else if (statementGeneratedParameters.IsCenterCloser(_resultValue))
                    {
                        _resultOption = statementGeneratedParameters.CenterValue;
                        _randomOptions.Add(statementGeneratedParameters.RightValue);
                        _randomOptions.Add(statementGeneratedParameters.LeftValue);
                        _randomOptions.Add(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange / 2);
                    }
                    else if (statementGeneratedParameters.IsRightCloser(_resultValue))
                    {
                        _resultOption = statementGeneratedParameters.RightValue;
                        _randomOptions.Add(statementGeneratedParameters.CenterValue);
                        _randomOptions.Add(statementGeneratedParameters.LeftValue);
                        _randomOptions.Add(statementGeneratedParameters.RightValue + statementGeneratedParameters.Range.MinRange / 2);
                    }
                    break;
            }

            return new[] { UtilFunctions.NumberToString(_resultValue) };
        }

        /// <summary>
        /// Rounding to tens. Each variation sets a half-open result range, and "54" to "57" switch
        /// the generator to subtraction with a variation-specific parameter format.
        /// </summary>
        private void Variations50To57Logic()
        {
            //primera linea
            //arrodonir a desenes
            _estimateTo = 10;
            Dependencies.MotorController.SetTextSize(100, 100);
            switch (_variation)
            {
                //primera linea
                case "50":
                    _minOperationResult = 1;
                    _maxOperationResult = 10;
                    break;
                case "51":
                    _minOperationResult = 10;
                    _maxOperationResult = 20;
                    break;
                case "52":
                    _minOperationResult = 20;
                    _maxOperationResult = 50;
                    break;
                case "53":
                    _minOperationResult = 50;
                    _maxOperationResult = 100;
                    break;
                //segona linea
                //arrodonir a desenes parelles
                case "54":
                    _minOperationResult = 1;
                    _maxOperationResult = 10;
                    _formatOperations = "{0}-2-1-13";
                    _sum = false;
                    break;
                case "55":
                    _minOperationResult = 10;
                    _maxOperationResult = 20;
                    _formatOperations = "{0}-2-1-23";
                    _sum = false;
                    break;
                case "56":
                    _minOperationResult = 20;
                    _maxOperationResult = 50;
                    _formatOperations = "{0}-2-1-53";
                    _sum = false;
                    break;
                case "57":
                    _minOperationResult = 50;
                    _maxOperationResult = 100;
                    _formatOperations = "{0}-2-1-100";
                    _sum = false;
                    break;
            }

            // Redraws while the result sits exactly halfway between two multiples, such as 15 or
            // 45 for tens, so rounding never meets a tie. Random.Range excludes the maximum, so
            // "53" draws 50 to 99.
            bool extraCondition = _operationResult % _estimateTo == _estimateTo / 2;
            do
            {
                _operationResult = Random.Range(_minOperationResult, _maxOperationResult);
                extraCondition = _operationResult % _estimateTo == _estimateTo / 2;
            } while (extraCondition);

            GenerateOperation();
            GenerateRandomOptions();
        }

        /// <summary>
        /// Rounding to hundreds. "496" and "497" draw results from 1000 to 9999 and turn off the
        /// middle-range check used when choosing distractors.
        /// </summary>
        private void Variations494To497Logic()
        {
            bool checkMiddleRange = true;
            _estimateTo = 100;
            Dependencies.MotorController.SetTextSize(60, 100);
            switch (_variation)
            {
                case "494":
                    _minOperationResult = 100;
                    _maxOperationResult = 1000;
                    break;
                case "495":
                    _minOperationResult = 100;
                    _maxOperationResult = 1000;
                    _formatOperations = "{0}-2-1-1000";
                    _sum = false;
                    break;
                case "496":
                    _minOperationResult = 1000;
                    _maxOperationResult = 10000;
                    checkMiddleRange = false;
                    break;
                case "497":
                    _minOperationResult = 1000;
                    _maxOperationResult = 10000;
                    _formatOperations = "{0}-2-1-10000";
                    _sum = false;
                    checkMiddleRange = false;
                    break;
            }

            // Same halfway rejection as for tens, with unit 100. For example, 450 or 1350 are
            // redrawn.
            bool extraCondition = _operationResult % _estimateTo == _estimateTo / 2;
            do
            {
                _operationResult = Random.Range(_minOperationResult, _maxOperationResult);
                extraCondition = _operationResult % _estimateTo == _estimateTo / 2;
            } while (extraCondition);

            GenerateOperation();
            GenerateRandomOptions(checkMiddleRange);
        }

        /// <summary>
        /// Configures and calls the generator, then rounds _operationResult to the nearest
        /// _estimateTo. For 47 with unit 10, 47 % 10 = 7 is not below 5, so the answer is 47 + 3 =
        /// 50. For 43, it is 43 - 3 = 40.
        /// </summary>
        private void GenerateOperation()
        {
            Dependencies.OperationGenerator._parameterType = _sum
                ? OperationGenerator.ParameterType.ResultatSuma
                : OperationGenerator.ParameterType.ResultatResta;
            Dependencies.OperationGenerator._parameters = string.Format(_formatOperations, _operationResult);
            _operation = (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();

            bool selectBelow = _operationResult % _estimateTo < _estimateTo / 2;
            int valueBellow = _operationResult - _operationResult % _estimateTo;
            int valueAbove = _operationResult + (_estimateTo - _operationResult % _estimateTo);

            _resultOption = selectBelow ? valueBellow : valueAbove;
        }

        /// <summary>
        /// Picks three distinct wrong multiples of the unit from a four-value window. The window
        /// always holds four values, so at least three differ from the correct answer and the retry
        /// loop can finish. For example, correct 20 gives option 2, which is outside 5..7, so the
        /// window is 0..3 and the distractors are 0, 10 and 30.
        /// </summary>
        private void GenerateRandomOptions(bool checkMiddleRange = true)
        {
            int option = _resultOption / _estimateTo;
            int range = 6;
            // middleRange holds when option is 5, 6 or 7. Outside that range, with the check on,
            // the window is 0..3 below 6 and 7..10 above it.
            bool middleRange = option > range - 2 && option < range + 2;
            Vector2Int chooseRange = Vector2Int.zero;
            if (!middleRange && checkMiddleRange)
            {
                if (option < range)
                {
                    chooseRange = new Vector2Int(0, 3);
                }
                else
                {
                    chooseRange = new Vector2Int(7, 10);
                }
            }
            else if (Random.value > 0.5f)
            {
                chooseRange = new Vector2Int(option - 2, option + 1);
            }
            else
            {
                chooseRange = new Vector2Int(option - 1, option + 2);
            }

            for (int i = 0; i < 3; i++)
            {
                // y + 1 is needed because the integer Random.Range excludes its upper bound.
                option = Random.Range(chooseRange.x, chooseRange.y + 1) * _estimateTo;
                while (option == _resultOption || _randomOptions.Contains(option))
                {
                    option = Random.Range(chooseRange.x, chooseRange.y + 1) * _estimateTo;
                }

                _randomOptions.Add(option);
            }
        }

        /// <summary>
        /// Places _resultOption in a random slot from 1 to 4, marks the other three as discards,
        /// and fills them with _randomOptions in order.
        /// </summary>
        private void SetStatementOptions(Motor1Controller.Statement statement)
        {
            switch (Random.Range(1, 5))
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1Text = UtilFunctions.NumberToString(_resultOption);
                    statement._OP2Text = UtilFunctions.NumberToString(_randomOptions[0]);
                    statement._OP3Text = UtilFunctions.NumberToString(_randomOptions[1]);
                    statement._OP4Text = UtilFunctions.NumberToString(_randomOptions[2]);
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1Text = UtilFunctions.NumberToString(_randomOptions[0]);
                    statement._OP2Text = UtilFunctions.NumberToString(_resultOption);
                    statement._OP3Text = UtilFunctions.NumberToString(_randomOptions[1]);
                    statement._OP4Text = UtilFunctions.NumberToString(_randomOptions[2]);
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP1Text = UtilFunctions.NumberToString(_randomOptions[0]);
                    statement._OP2Text = UtilFunctions.NumberToString(_randomOptions[1]);
                    statement._OP3Text = UtilFunctions.NumberToString(_resultOption);
                    statement._OP4Text = UtilFunctions.NumberToString(_randomOptions[2]);
                    break;

                case 4:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP1Text = UtilFunctions.NumberToString(_randomOptions[0]);
                    statement._OP2Text = UtilFunctions.NumberToString(_randomOptions[1]);
                    statement._OP3Text = UtilFunctions.NumberToString(_randomOptions[2]);
                    statement._OP4Text = UtilFunctions.NumberToString(_resultOption);
                    break;
            }
        }

        /// <summary>
        /// String counterpart of SetStatementOptions, used for counter 0 of "630"/"631". It needs
        /// three entries in _randomOptionsString.
        /// </summary>
        private void SetStatementOptionsString(Motor1Controller.Statement statement)
        {
            switch (Random.Range(1, 5))
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1Text = resultOptionString;
                    statement._OP2Text = _randomOptionsString[0];
                    statement._OP3Text = _randomOptionsString[1];
                    statement._OP4Text = _randomOptionsString[2];
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1Text = _randomOptionsString[0];
                    statement._OP2Text = resultOptionString;
                    statement._OP3Text = _randomOptionsString[1];
                    statement._OP4Text = _randomOptionsString[2];
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP1Text = _randomOptionsString[0];
                    statement._OP2Text = _randomOptionsString[1];
                    statement._OP3Text = resultOptionString;
                    statement._OP4Text = _randomOptionsString[2];
                    break;

                case 4:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP1Text = _randomOptionsString[0];
                    statement._OP2Text = _randomOptionsString[1];
                    statement._OP3Text = _randomOptionsString[2];
                    statement._OP4Text = resultOptionString;
                    break;
            }
        }

        /// <summary>
        /// Besides re-enabling the buttons, clears the numeric line so numbers and separators do
        /// not carry over to the next statement.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            Dependencies.SimpleNumericLine.ClearLine();
        }

        /// <summary>
        /// GenerateVariation advances _statementCounter before returning, so when Help follows it,
        /// the counter is one ahead of the shown statement. A counter of 1 here means the statement
        /// shown had counter 0.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);

            if (variation is "630" or "631")
            {
                // Removes the wrong-answer mark when a result has been selected (-1 means none),
                // except on step 3.
                if (Dependencies.MotorController.SelectedResultRegister != -1 && Dependencies.MotorController.CurrentStep != 3)
                {
                    Dependencies.MotorController.RemoveWrongBox();
                }

                switch (Dependencies.MotorController.CurrentStep)
                {
                    case 1:
                        // Step 1: the statement shown with counter 0 gets help nodes, and those
                        // with counters 1 and 2 get 9 separators.
                        switch (_statementCounter)
                        {
                            case 0:
                            case 2:
                                Dependencies.SimpleNumericLine.AddSeparators(FIRST_STATEMENT_NUM_SEPARATORS);
                                break;
                            case 1:
                                Dependencies.SimpleNumericLine.InstantiateHelpNodes();
                                break;
                        }
                        break;
                    case 2:
                        // Step 2: the statement shown with counter 0 gets 29 separators; the
                        // others get the result placed at its remapped position.
                        if (_statementCounter - 1 == 0)
                        {
                            Dependencies.SimpleNumericLine.AddSeparators(SECOND_STATEMENT_NUM_SEPARATORS);
                        }
                        else
                        {
                            Dependencies.SimpleNumericLine.AddNumberToLine(new NumberSimpleNumericLineParameters(
                                _resultValue, PositionVertical.Top, PositionOnNumericLine.Custom, _positionHelpNode));
                        }
                        break;
                }
                return;
            }


            if (Dependencies.MotorController.SelectedResultRegister != -1)
            {
                Dependencies.MotorController.RemoveWrongBox();
            }

            // Step 1 of rounding variations appends "= result" in green to the operation text.
            if (Dependencies.MotorController.CurrentStep == 1)
            {
                Dependencies.Resources.AdditionalStatementText.text =
                    $"<margin-right=0.5em><nobr>{Dependencies.Resources.AdditionalStatementText.text} = <color=\"green\">{UtilFunctions.NumberToString(_operationResult)}";
            }
            else
            {
                // Sets the helper to upper multiple, result, lower multiple. For example, 47
                // rounded to 50 gives (50, 47, 40), and 43 rounded to 40 gives (50, 43, 40).
                if (_operationResult - _resultOption < 0)
                {
                    Dependencies.Resources.NumericLineHelp3Numbers.SetHelperNumbers(_resultOption, _operationResult, _resultOption - _estimateTo);
                }
                else
                {
                    Dependencies.Resources.NumericLineHelp3Numbers.SetHelperNumbers(_resultOption + _estimateTo, _operationResult, _resultOption);
                }

                Dependencies.Resources.NumericLineHelp3Numbers.ResetHelper();
                Dependencies.Resources.NumericLineHelp3Numbers.SetHelperActive(true);
            }
        }
    }
}
