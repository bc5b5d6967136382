/*
 * Builds a four-option question for ids 183 to 186 by having SliceImageComparer draw two or three
 * horizontal slices and return a string that names the right option. The id fixes the statement
 * text, the slice count, a boolean and two size arguments, and the button recentring is picked to
 * match the slice count. Option texts come from UtilFunctions.AlphabetLetterByNumber for positions
 * 1 to 4. The option whose text equals the comparer's string is flagged correct, and the other two
 * of the first three become discards. ResetStatement reactivates all buttons before the base reset
 * runs.
 */
namespace Contents.Motors.Motor1
{
    public class D18VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Each call starts from a new Statement; ids outside 183-186 get it back untouched, and no
        /// UI calls are made for them.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            if (variationId == "183" || variationId == "184" || variationId == "185" || variationId == "186")
            {
                string statementId = string.Empty;
                string correctOpAux = string.Empty;

                Dependencies.MotorController.SetTextSize(100, 100);

                int correctOption = 0;
                // Ids pair up: 183/184 share S898 and a true flag, and 185/186 share S899 and
                // false. The first id of each pair draws two slices with 150 and 200f, the second
                // three slices with 120 and 120f.
                switch (variationId)
                {
                    case "183":
                        statementId = "S898";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2, 
                            SliceImageComparer.ComparisionType.Horizontal,               
                            true,
                            150,
                            200f);
                        // Recentring matches the slice count passed above: RecenterButtons2 after
                        // two slices, RecenterButtons3 after three.
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "184":
                        statementId = "S898";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3,
                            SliceImageComparer.ComparisionType.Horizontal,
                            true,
                            120,
                            120f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                    case "185":
                        statementId = "S899";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            2, 
                            SliceImageComparer.ComparisionType.Horizontal,
                            false,
                            150,
                            200f);
                        Dependencies.MotorController.RecenterButtons2();
                        break;
                    case "186":
                        statementId = "S899";
                        correctOpAux = Dependencies.SliceImageComparer.GenerateImages(
                            3, 
                            SliceImageComparer.ComparisionType.Horizontal,
                            false,
                            120,
                            120f);
                        Dependencies.MotorController.RecenterButtons3();
                        break;
                }

                Dependencies.MotorController.SetStatementText(statementId);
                // Options hold the string form of AlphabetLetterByNumber for positions 1 to 4, so
                // they can be compared with the comparer's result by plain string equality.
                statement._OP1Text = Utils.UtilFunctions.AlphabetLetterByNumber(1).ToString();
                statement._OP2Text = Utils.UtilFunctions.AlphabetLetterByNumber(2).ToString();
                statement._OP3Text = Utils.UtilFunctions.AlphabetLetterByNumber(3).ToString();
                statement._OP4Text = Utils.UtilFunctions.AlphabetLetterByNumber(4).ToString();

                #region Calculo respuesta
                // These checks don't exclude each other, so the last matching option wins.
                // Example: if GenerateImages returned the same string as option 2's text,
                // correctOption becomes 2. With no match it stays 0 and neither switch sets a
                // flag.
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
                // The two of the first three options that are not correct are marked as discards;
                // correctOption 2 marks options 1 and 3.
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
