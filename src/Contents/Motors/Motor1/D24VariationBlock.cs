/*
 * Builds a length question for ids 244 to 246: MeasureImageGenerator supplies an image in a
 * randomly drawn unit, LongitudeMeasurer shows it, and each option joins the image's number to a
 * different unit string. The unit pool is cm, m and km, plus mm for 245 and 246 and hm for 246,
 * where one unit other than the answer is then removed so four remain. Id 244 has only three
 * units, so its fourth option repeats the first unit with a 0 appended to the number. The image
 * unit's 1-based position in the pool selects the correct option.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor1
{
    public class D24VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            // Any other id returns the empty Statement without touching the UI.
            if (variationId == "244" || variationId == "245" || variationId == "246")
            {
                Dependencies.MotorController.SetStatementText("S904");
                Dependencies.MotorController.ButtonsTextLowerCase();
                Dependencies.MotorController.SetTextSize(45, 100);

                List<LongitudeUnits> longitudeUnits = new List<LongitudeUnits>();
                longitudeUnits.Add(LongitudeUnits.cm);
                longitudeUnits.Add(LongitudeUnits.m);
                longitudeUnits.Add(LongitudeUnits.km);
                if (variationId == "245" || variationId == "246")
                {
                    longitudeUnits.Add(LongitudeUnits.mm);
                }
                if (variationId == "246")
                {
                    longitudeUnits.Add(LongitudeUnits.hm);
                }

                // Unity's integer Random.Range excludes its max, so the image's unit is drawn from
                // all but the last pool entry: cm or m for 244, and cm, m, km or mm for 246.
                Commons.MeasureImageGenerator.MeasureImageType measureElement = Dependencies.MeasureImageGenerator.GetImageLongitudeUnit(longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count - 1)]);
                if(variationId == "246")
                {
                    // Picks a unit to drop, retrying until it differs from the image's unit, so
                    // the answer stays in the pool and the five units shrink to four.
                    LongitudeUnits longitudeUnit = longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count)];
                    while (longitudeUnit == measureElement._longitudeUnit)
                    {
                        longitudeUnit = longitudeUnits[UnityEngine.Random.Range(0, longitudeUnits.Count)];
                    }
                    longitudeUnits.Remove(longitudeUnit);
                }

                Dependencies.LongitudeMeasurer.SetMeasurer(measureElement._image, false, string.Empty);

                int correctOption;
                correctOption = 1;
                // Finds the 1-based position of the image's unit; for example, pool cm, m, km, mm
                // with an m image gives 2. The default of 1 is overwritten because the drawn unit
                // is always in the pool.
                for(int i = 0; i < longitudeUnits.Count; i++)
                {
                    if(longitudeUnits[i] == measureElement._longitudeUnit)
                    {
                        correctOption = i + 1;
                    }
                }
                statement._OP1Text = measureElement._longitude + UtilFunctions.GetStringLongitudeUnit(longitudeUnits[0], measureElement._longitude);
                statement._OP2Text = measureElement._longitude + UtilFunctions.GetStringLongitudeUnit(longitudeUnits[1], measureElement._longitude);
                statement._OP3Text = measureElement._longitude + UtilFunctions.GetStringLongitudeUnit(longitudeUnits[2], measureElement._longitude);
                if (variationId == "244")
                {
                    // Example: a length of 5 gives 50 followed by the first unit's string, filling
                    // the fourth slot that the three-unit pool cannot.
                    statement._OP4Text = measureElement._longitude + "0" + UtilFunctions.GetStringLongitudeUnit(longitudeUnits[0], measureElement._longitude);
                }
                else
                {
                    statement._OP4Text = measureElement._longitude + UtilFunctions.GetStringLongitudeUnit(longitudeUnits[3], measureElement._longitude);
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
                        statement._OP4EsDescarta = true;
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
