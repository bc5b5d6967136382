using System.Collections.Generic;
using UnityEngine;
using Core.UI.Others;
using Utils;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Suma con llevada
    /// </summary>
    public class A93VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Counts generated statements so variation 661 cycles through its fixed list in order.
        /// </summary>
        int _statementCounter = 0;
        List<OperationElements> _variation661Operations = new List<OperationElements>();

        /// <summary>
        /// Prepares a statement for the iteration it's requested based on the received variation.
        /// </summary>
        /// <param name="variationId">The variation of the statement that will be prepared</param>
        /// <returns>A statement ready to be processed by the motor</returns>
        protected override Motor2Controller.Statement GenerateVariation(string variationId)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            switch (variationId)
            {
                case "465":
                case "466":
                case "467":
                case "468":
                case "469":
                case "479":
                    {
                        MotorController.ChangeHelpsComposition(1);
                        MotorController.ChangeStepComposition(1);
                        Resources.VariationText.fontSize = 100f;

                        //Generate numbers, operations, results for each variation
                        int num1, num2, num3, num4;

                        MotorController.SetStatementText("S3240");

                        Resources.VariationTextHelp.gameObject.SetActive(false);

                        //Set values for each variation
                        switch (variationId)
                        {
                            //Addition ten by ten
                            case "465":

                                //Pick random base number
                                num1 = UnityEngine.Random.Range(1, 9);

                                //First number to carry
                                num2 = UnityEngine.Random.Range(1, 10 - num1);

                                //Second number to carry
                                num3 = UnityEngine.Random.Range(1, 9);

                                //Base number hundreds
                                num1 *= 100;

                                // num2 becomes hundreds plus tens built from num3, e.g. 4 and 7
                                // give 470, while num3 is also added as units.
                                num2 = (num2 * 100) + (num3 * 10);

                                Resources.VariationText.text = CreateStatementText(new int[] { num1, num2, num3 }, true, false);

                                //Results are the statement numbers sum
                                statement.SetResults(new SingleIntResult(num1 + num2 + num3));
                                break;

                            //Subtraction of multiples of ten or a hundred
                            case "466":
                                int multiplier = Random.Range(2, 10);
                                // val2 can equal multiplier, so the answer can be 0.
                                int val2 = Random.Range(1, multiplier + 1);
                                // The power is 10 or 100 because Range excludes 3.
                                int potencia = (int)Mathf.Pow(10, Random.Range(1, 3));
                                // The help shows the same subtraction in single digits before
                                // scaling, e.g. 7 - 3 = 4 for 700 - 300.
                                Resources.VariationTextHelp.text = CreateStatementText(new int[] { multiplier, val2, multiplier - val2 }, false, true);

                                multiplier = potencia * multiplier;
                                val2 = potencia * val2;

                                Resources.VariationText.text = CreateStatementText(new int[] { multiplier, val2}, false, false);
                                statement.SetResults(new SingleIntResult(multiplier - val2));
                                break;

                            //Sum of a hundred, a ten and a unit
                            case "467":

                                num1 = Random.Range(1, 9) * 100;   //Hundreds
                                num2 = Random.Range(1, 21) * 10;   //Tens
                                num3 = Random.Range(1, 21);        //Units

                                Resources.VariationText.text = CreateStatementText(new int[] { num1, num2, num3 }, true, false);

                                statement.SetResults(new SingleIntResult(num1 + num2 + num3));
                                break;

                            //Sum of powers of ten multiples
                            case "468":
                                MotorController.UI.InputField.MaxCharacters = 5;
                                num1 = Random.Range(1, 10);
                                num2 = Random.Range(1, 10);
                                // The power is 10, 100 or 1000; 9000 + 9000 = 18000 needs the
                                // 5-character input limit.
                                potencia = (int)Mathf.Pow(10, Random.Range(1, 4));

                                Resources.VariationTextHelp.text = CreateStatementText(new int[] { num1, num2, num1 + num2 }, true, true);

                                num1 = potencia * num1;
                                num2 = potencia * num2;

                                Resources.VariationText.text = CreateStatementText(new int[] { num1, num2}, true, false);

                                statement.SetResults(new SingleIntResult(num1 + num2));
                                break;

                            //Subtraction of powers of ten (formal subtraction)
                            case "469":
                                multiplier = Random.Range(2, 10);
                                val2 = Random.Range(1, multiplier + 1);
                                potencia = (int)Mathf.Pow(10, Random.Range(1, 4));

                                Resources.VariationTextHelp.text = CreateStatementText(new int[] { multiplier, val2, multiplier - val2 }, false, true);

                                multiplier = potencia * multiplier;
                                val2 = potencia * val2;

                                Resources.VariationText.text = CreateStatementText(new int[] { multiplier, val2 }, false, false);
                                statement.SetResults(new SingleIntResult(multiplier - val2));
                                break;

                            //Sum of 4 digit numbers with carry
                            case "479":
                                MotorController.UI.InputField.MaxCharacters = 5;
                                Resources.VariationText.fontSize = 80f;

                                // Each part can exceed its place value, e.g. 18 tens, so carrying
                                // across places is needed.
                                num1 = 1000 * Random.Range(1, 10);  //Thousans

                                num2 = 100 * Random.Range(1, 19);   //Hundreds

                                num3 = 10 * Random.Range(1, 19);    //Tens

                                num4 = Random.Range(1, 19);         //Units

                                Resources.VariationText.text = CreateStatementText(new int[] { num1, num2, num3, num4 }, true, false);

                                statement.SetResults(new SingleIntResult(num1 + num2 + num3 + num4));
                                break;
                        }


                        break;
                    }

                //Sum of two variants of: number x (without carry)
                case "661":

                    Variation661Logic(statement);

                    break;
            }

            _statementCounter++;

            return statement;
        }

        /// <summary>
        /// Creates the statement text
        /// </summary>
        /// <param name="numbers">Array of the operation numbers. Last number is the result</param>
        /// <param name="isAddition">If statement is Addition or Substraction</param>
        /// <param name="isHelp">If it's set as a help, changes the "?" with the operation result</param>
        private string CreateStatementText(int[] numbers, bool isAddition, bool isHelp)
        {
            string statement = "";
            string operationString = isAddition ? " + " : " - ";

            // A help text treats the last number as the shown result and leaves it out of the
            // operands.
            int numbersLength = isHelp? numbers.Length - 1 : numbers.Length;

            for (int i = 0; i < numbersLength; i++)
            {
                statement += numbers[i].NumberToString();
                if (i != (numbersLength - 1))
                {
                    statement += operationString;
                }
            }

            statement += " = ";

            if (!isHelp)
            {
                statement += "?";
            }
            else
            {
                statement += numbers[numbers.Length -1].NumberToString();
            }

            return statement;
        }

        /// <summary>
        /// Shows the help
        /// </summary>
        /// <param name="variation">The variation of the current statement that will ask for the appropriate graphic asset</param>
        public override void Help(string variation, bool calledByHelper)
        {
            // These variations open the widgets instead; the others show the single-digit help
            // text prepared during generation.
            if(variation == "465" || variation == "467" || variation == "479")
            {
                MotorController.WidgetsButton.onClick.Invoke();
            }
            else
            {
                Resources.VariationTextHelp.fontSize = 150;
                Resources.VariationTextHelp.color = new Color32(255, 50, 250, 255);
                Resources.VariationTextHelp.gameObject.SetActive(true);
            }

            base.Help(variation, calledByHelper);
        }

        /// <summary>
        /// Logic for variation 661
        /// </summary>
        private void Variation661Logic(Motor2Controller.Statement statement)
        {
            //Initialize operations list
            if(_variation661Operations.Count == 0)
            {
                // The list is built once; its order sets which operation appears for each
                // statement counter.
                _variation661Operations = new List<OperationElements>();
                _variation661Operations.Add(new OperationElements(new int[] { 447, 165 }, true, false));
                _variation661Operations.Add(new OperationElements(new int[] { 703, 466 }, false, false));
                _variation661Operations.Add(new OperationElements(new int[] { 562, 271 }, true, false));
                _variation661Operations.Add(new OperationElements(new int[] { 961, 245 }, false, false));
            }



            Resources.VariationText.fontSize = 100f;

            MotorController.SetStatementText("S3240");

            Resources.VariationTextHelp.gameObject.SetActive(false);

            // Modulo keeps the index within the list, e.g. counter 5 with 4 operations picks index
            // 1.
            OperationElements operation = _variation661Operations[_statementCounter%_variation661Operations.Count];

            Resources.VariationText.text = CreateStatementText(operation.Numbers, operation.IsAddition, operation.IsHelp);
            statement.SetResults(new SingleIntResult(operation.Result));
        }
    }
}
