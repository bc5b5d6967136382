/*
 * Builds a unit-naming question for ids 247 to 249: MeasureImageGenerator supplies an image in a
 * randomly drawn unit, LongitudeMeasurer shows it with its number as text, and each option is the
 * unit string for that number in a different pool unit. The pool is cm, m and km, plus mm for 248
 * and 249 and hm for 249, where one unit other than the answer is then removed to leave four. The
 * option at the image unit's position in the pool is correct, and two others are flagged as
 * discards. ResetStatement reactivates all buttons before the base reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor1
{
    public class D25VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            // Ids outside 247-249 get the new Statement back unchanged.
            if (variationId == "247" || variationId == "248" || variationId == "249")
            {
                Dependencies.MotorController.SetStatementText("S904");
                Dependencies.MotorController.ButtonsTextLowerCase();
                Dependencies.MotorController.SetTextSize(80, 100);

                List<LongitudeUnits> longitudeUnits = new List<LongitudeUnits>();
                longitudeUnits.Add(LongitudeUnits.cm);
                longitudeUnits.Add(LongitudeUnits.m);
                longitudeUnits.Add(LongitudeUnits.km);
                if (variationId == "248" || variationId == "249")
                {
                    longitudeUnits.Add(LongitudeUnits.mm);
                }
                if (variationId == "249")
                {
                    longitudeUnits.Add(LongitudeUnits.hm);
                }

                // Unity's int Random.Range leaves out its max, so the last unit in the pool is
                // never the image's unit; for 247 that means cm or m.
                Commons.MeasureImageGenerator.MeasureImageType measureElement = Dependencies.MeasureImageGenerator.GetImageLongitudeUnit(longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count - 1)]);
                if (variationId == "249")
                {
                    // Keeps drawing until the unit to remove is not the image's own, so the answer
                    // survives and exactly four units are left for 249.
                    LongitudeUnits longitudeUnit = longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count)];
                    while (longitudeUnit == measureElement._longitudeUnit)
                    {
                        longitudeUnit = longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count)];
                    }
                    longitudeUnits.Remove(longitudeUnit);
                }

                // The length goes to the measurer as text, while the options below hold only unit
                // strings.
                Dependencies.LongitudeMeasurer.SetMeasurer(measureElement._image, false, measureElement._longitude.ToString());

                int correctOption;
                correctOption = 1;
                // Sets the 1-based index of the image's unit; for pool cm, m, km with a cm image,
                // correctOption is 1.
                for (int i = 0; i < longitudeUnits.Count; i++)
                {
                    if (longitudeUnits[i] == measureElement._longitudeUnit)
                    {
                        correctOption = i + 1;
                    }
                }
                statement._OP1Text = UtilFunctions.GetStringLongitudeUnit(longitudeUnits[0], measureElement._longitude);
                statement._OP2Text = UtilFunctions.GetStringLongitudeUnit(longitudeUnits[1], measureElement._longitude);
                statement._OP3Text = UtilFunctions.GetStringLongitudeUnit(longitudeUnits[2], measureElement._longitude);
                // 247 keeps three units, so the fourth option text is left unset and the
                // three-button layout is used.
                if (variationId != "247")
                {
                    statement._OP4Text = UtilFunctions.GetStringLongitudeUnit(longitudeUnits[3], measureElement._longitude);
                }
                else
                {
                    Dependencies.MotorController.RecenterButtons3();
                }

                #region Calculo respuesta
                switch (correctOption)
                {
                    case 1:
                        statement._OP1Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 2:
                        statement._OP2Correcta = true;
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 3:
                        statement._OP3Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP1EsDescarta = true;
                        break;
                    case 4:
                        statement._OP4Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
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
