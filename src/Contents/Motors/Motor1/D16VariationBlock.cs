/*
 * Builds a statement for variations 179 to 182. SliceImageComparer draws two or three images and
 * returns a letter, and the button layout is recentred to match the image count. The options are
 * the letters for 1 to 4 from UtilFunctions, and the option whose text equals the returned letter
 * is marked correct.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using Utils;

namespace Contents.Motors.Motor1
{
    public class D16VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var item = new Motor1Controller.Statement();

            // D16 Comparar cantidades representadas por porciones (2 - 3 grados de dificultad)
            if (variationId == "179" || variationId == "180" || variationId == "181" || variationId == "182")
            {
                string statementId = string.Empty;
                string corrts = string.Empty;

                MotorController.SetTextSize(100, 100);
                int altOp = 0;


                // 179 and 180 use statement S896 and pass true; 181 and 182 use S897 and pass
                // false. 179 and 181 ask for two images with 150 and 200f, and 180 and 182 ask for
                // three with 120 and 120f.
                switch (variationId)
                {
                    case "179":
                        statementId = "S896";
                        corrts = SliceImageComparer.GenerateImages(2, SliceImageComparer.ComparisionType.Horizontal, true, 150, 200f);
                        MotorController.RecenterButtons2();
                        break;
                    case "180":
                        statementId = "S896";
                        corrts = SliceImageComparer.GenerateImages(3, SliceImageComparer.ComparisionType.Horizontal, true, 120, 120f);
                        MotorController.RecenterButtons3();
                        break;
                    case "181":
                        statementId = "S897";
                        corrts = SliceImageComparer.GenerateImages(2, SliceImageComparer.ComparisionType.Horizontal, false, 150, 200f);
                        MotorController.RecenterButtons2();
                        break;
                    case "182":
                        statementId = "S897";
                        corrts = SliceImageComparer.GenerateImages(3, SliceImageComparer.ComparisionType.Horizontal, false, 120, 120f);
                        MotorController.RecenterButtons3();
                        break;
                }

                MotorController.SetStatementText(statementId);

                item._OP1Text = UtilFunctions.AlphabetLetterByNumber(1).ToString();
                item._OP2Text = UtilFunctions.AlphabetLetterByNumber(2).ToString();
                item._OP3Text = UtilFunctions.AlphabetLetterByNumber(3).ToString();
                item._OP4Text = UtilFunctions.AlphabetLetterByNumber(4).ToString();

                // altOp stays 0 when no letter matches, and then the switch below sets no flag.
                if (item._OP1Text == corrts) { altOp = 1; }
                if (item._OP2Text == corrts) { altOp = 2; }
                if (item._OP3Text == corrts) { altOp = 3; }
                if (item._OP4Text == corrts) { altOp = 4; }

                // Only cases 1 to 3 are handled, so a match on the fourth letter sets no flag.
                // When button 3 is correct, buttons 1 and 2 get the EsDescarta flag.
                switch (altOp)
                {
                    case 1: item._OP1Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 2: item._OP2Correcta = true; item._OP1EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 3: item._OP3Correcta = true; item._OP2EsDescarta = true; item._OP1EsDescarta = true; break;
                }
            }
            return item;
        }
        /// <summary>
        /// Buttons are turned back on before the base reset.
        /// </summary>
        public override void ResetStatement()
        {
            MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
