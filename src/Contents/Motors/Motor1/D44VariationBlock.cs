/*
 * For variations 441 and 442, shows two different mass images labelled A and B and converts both
 * masses to grams. Variation 441 marks the larger mass as correct and 442 the smaller one; any
 * other id returns an empty statement. It also styles and centres the buttons and activates the
 * comparison container, which ResetStatement hides again before the base reset.
 */
using System;

using Contents.Motors.Commons;
using Utils;

namespace Contents.Motors.Motor1
{
    public class D44VariationBlock : VariationBlockM1
    {

        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            if (variationId == "441" || variationId == "442")
            {
                var measureUnits = new System.Collections.Generic.List<Utils.MassUnits>();
                var measureImageType = new System.Collections.Generic.List<MeasureImageGenerator.MeasureImageType>();
                int correctOption = 0;

                measureUnits.Clear();
                measureUnits.Add(Utils.MassUnits.g);
                measureUnits.Add(Utils.MassUnits.kg);
                measureUnits.Add(Utils.MassUnits.t);

                Dependencies.MotorController.ButtonsTextUpperCase();
                Dependencies.MotorController.SetTextSize(80, 100);
                Dependencies.MotorController.RecenterButtons2();

                // Random generation of measurement choices & their comparison values
                MassUnits measureUnit = measureUnits[UnityEngine.Random.Range(0, measureUnits.Count)];
                // The first image is drawn freely. The loop below redraws until the second image
                // type differs from the first; it compares image types, not units, so both images
                // may share a unit.
                measureImageType.Add(Dependencies.MeasureImageGenerator.GetImageMassUnit(measureUnit));

                measureUnit = measureUnits[UnityEngine.Random.Range(0, measureUnits.Count)];
                MeasureImageGenerator.MeasureImageType nextImageType = Dependencies.MeasureImageGenerator.GetImageMassUnit(measureUnit);
                while (measureImageType.Contains(nextImageType))
                {
                    measureUnit = measureUnits[UnityEngine.Random.Range(0, measureUnits.Count)];
                    nextImageType = Dependencies.MeasureImageGenerator.GetImageMassUnit(measureUnit);
                }
                measureImageType.Add(nextImageType);

                Dependencies.Resources.TwoItemComparation.ElementA.sprite = measureImageType[0]._image;
                Dependencies.Resources.TwoItemComparation.ElementB.sprite = measureImageType[1]._image;

                statement._OP1Text = "A";
                statement._OP2Text = "B";
                // Both masses are converted to grams so that different units compare directly: 2
                // kg becomes 2000 g and beats 500 g.
                float measureA = ConversionController.ConvertMassTo(measureImageType[0]._mass, measureImageType[0]._massUnit, Utils.MassUnits.g);
                float measureB = ConversionController.ConvertMassTo(measureImageType[1]._mass, measureImageType[1]._massUnit, Utils.MassUnits.g);

                // Equal masses make option 2 (B) correct in both variations.
                if(variationId == "441")
                {
                    Dependencies.MotorController.SetStatementText("S3305");

                    if (measureA > measureB) correctOption = 1;
                    else correctOption = 2;
                }
                else
                {
                    Dependencies.MotorController.SetStatementText("S3306");

                    if (measureA < measureB) correctOption = 1;
                    else correctOption = 2;
                } 

                // Only the two lettered slots are answers; the third slot is marked as a discard
                // in both cases, and unset flags keep the statement's defaults.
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
                }

                Dependencies.Resources.TwoItemComparation.Container.SetActive(true);
            }

            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.Resources.TwoItemComparation.Container.SetActive(false);

            base.ResetStatement();
        }
    }
}
