/*
 * Builds a four-option question for ids 187 to 190: SliceImageComparer draws two or three vertical
 * slices and returns a string identifying the correct option. Each id sets the statement text,
 * slice count, a boolean and two size values, then recentres the buttons to match the count.
 * Options are labelled with UtilFunctions.AlphabetLetterByNumber for positions 1 to 4. Whichever
 * label equals the comparer's result is flagged correct, and the remaining two of the first three
 * are flagged as discards. ResetStatement reactivates every button and then calls the base reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MyBox;

namespace Contents.Motors.Motor1
{
    public class D20VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// A new Statement is returned every time; for any id other than 187-190 it comes back with
        /// nothing set, and the UI is left alone.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            if (variationId == "187" || variationId == "188" || variationId == "189" || variationId == "190")
            {
                string statementId = string.Empty;
                string correctOpAux = string.Empty;

                Dependencies.MotorController.SetTextSize(100, 100);

                int correctOption = 0;
                // 187/188 use S900 and true, and 189/190 use S901 and false. Every case passes 80
                // as the integer size, with 120f for two slices and 80f for three.
                switch (variationId)
                {
                    case "187":
                        statementId = "S900";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2,
                            SliceImageComparer.ComparisionType.Vertical,
                            true,
                            80,
                            120f);
                        // RecenterButtons2 follows the two-slice calls and RecenterButtons3 the
                        // three-slice ones, so the layout tracks the count passed to
                        // GenerateImages.
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "188":
                        statementId = "S900";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3,
                            SliceImageComparer.ComparisionType.Vertical,
                            true,
                            80,
                            80f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                    case "189":
                        statementId = "S901";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2,
                            SliceImageComparer.ComparisionType.Vertical,
                            false,
                            80,
                            120f);
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "190":
                        statementId = "S901";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3,
                            SliceImageComparer.ComparisionType.Vertical,
                            false,
                            80,
                            80f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                }

                Dependencies.MotorController.SetStatementText(statementId);
                // Because each label is AlphabetLetterByNumber(n).ToString(), the string returned
                // by GenerateImages can be matched against it directly.
                statement._OP1Text = Utils.UtilFunctions.AlphabetLetterByNumber(1).ToString();
                statement._OP2Text = Utils.UtilFunctions.AlphabetLetterByNumber(2).ToString();
                statement._OP3Text = Utils.UtilFunctions.AlphabetLetterByNumber(3).ToString();
                statement._OP4Text = Utils.UtilFunctions.AlphabetLetterByNumber(4).ToString();

                #region Calculo respuesta
                // Every check runs, so a later match replaces an earlier one; for example, a
                // result equal to option 3's text gives correctOption 3. If nothing matches,
                // correctOption remains 0 and no flags are set below.
                if (statement._OP1Text == correctOpAux)
                {
                    correctOption = 1;
                }
                if (statement._OP2Text == correctOpAux)
                {
                    correctOption = 2;
                }
                if (statement._OP3Text == correctOpAux)
                {
                    correctOption = 3;
                }
                if (statement._OP4Text == correctOpAux)
                {
                    correctOption = 4;
                }

                switch (correctOption)
                {
                    case 1:
                        statement._OP1Correcta = true;
                        break;
                    case 2:
                        statement._OP2Correcta = true;
                        break;
                    case 3:
                        statement._OP3Correcta = true;
                        break;
                }
                #endregion

                #region Descartes
                // Discards are the first-three options other than the correct one: correctOption 1
                // marks options 2 and 3, and correctOption 3 marks options 1 and 2.
                switch (correctOption)
                {
                    case 1:
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 2:
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 3:
                        statement._OP2EsDescarta = true;
                        statement._OP1EsDescarta = true;
                        break;
                }
                #endregion
            }

            return statement;
        }


        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }




}
