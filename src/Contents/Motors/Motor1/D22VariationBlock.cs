/*
 * Builds a four-option question for ids 191 to 194, where SliceImageComparer draws two or three
 * slices compared by amplitude and returns the string that marks the right answer. The id decides
 * the statement text, slice count, a boolean and two sizes, and the buttons are recentred for two
 * or three slices accordingly. Options carry the string form of
 * UtilFunctions.AlphabetLetterByNumber for positions 1 to 4. The one equal to the comparer's
 * result is flagged correct, and the other two among the first three are flagged as discards.
 * ResetStatement turns all buttons back on, then defers to the base reset.
 */
namespace Contents.Motors.Motor1
{
    public class D22VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Ids other than 191-194 skip every step and receive the new, unfilled Statement.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            if (variationId == "191" || variationId == "192" || variationId == "193" || variationId == "194")
            {
                string statementId = string.Empty;
                string correctOpAux = string.Empty;

                Dependencies.MotorController.SetTextSize(100, 100);

                int correctOption = 0;
                // 191/192 share S902 and true, and 193/194 share S903 and false. Two-slice ids
                // pass 150 and 200f, and three-slice ids pass 120 and 120f.
                switch (variationId)
                {
                    case "191":
                        statementId = "S902";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2,
                            SliceImageComparer.ComparisionType.Amplitude,
                            true,
                            150,
                            200f);
                        // The recentre variant always agrees with the slice count: two slices use
                        // RecenterButtons2, three use RecenterButtons3.
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "192":
                        statementId = "S902";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3,
                            SliceImageComparer.ComparisionType.Amplitude,
                            true,
                            120,
                            120f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                    case "193":
                        statementId = "S903";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2,
                            SliceImageComparer.ComparisionType.Amplitude,
                            false,
                            150,
                            200f);
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "194":
                        statementId = "S903";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3,
                            SliceImageComparer.ComparisionType.Amplitude,
                            false,
                            120,
                            120f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                }

                Dependencies.MotorController.SetStatementText(statementId);
                // Labels are AlphabetLetterByNumber(n) as strings for n = 1 to 4, which is what
                // lets the comparer's returned string be matched against them.
                statement._OP1Text = Utils.UtilFunctions.AlphabetLetterByNumber(1).ToString();
                statement._OP2Text = Utils.UtilFunctions.AlphabetLetterByNumber(2).ToString();
                statement._OP3Text = Utils.UtilFunctions.AlphabetLetterByNumber(3).ToString();
                statement._OP4Text = Utils.UtilFunctions.AlphabetLetterByNumber(4).ToString();

                #region Calculo respuesta
                // No check stops the others, so the final match decides correctOption. Example: a
                // result equal to option 1's text sets it to 1. With no match it stays 0, and
                // neither switch below flags anything.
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
                // Marks as discards the two options of the first three that are not correct;
                // correctOption 2, for instance, discards options 1 and 3.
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
