/*
 * Builds a two-option volume comparison. It picks two random capacity images in ml, cl or l, and
 * redraws the second until it is a different image whose litre value differs from the first by at
 * least 0.3 l. It shows both images side by side, scaled by unit and size. The larger one is
 * correct for id 443 and the smaller one for id 444. Any other id returns an empty statement.
 * ResetStatement puts both transforms back to unit scale, which matters because GenerateVariation
 * multiplies the current scale instead of setting it.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor1 {
	public class D45VariationBlock : VariationBlockM1
	{
        #region abstract methods
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            // Only these two ids set anything up; any other id skips the block and returns a blank
            // statement with the comparison container left hidden.
            if (variationId == "443" || variationId == "444")
            {
                List<CapacityUnits> capacityUnits = new List<CapacityUnits>
                {
                    CapacityUnits.ml,
                    CapacityUnits.cl,
                    CapacityUnits.l
                };

                //First do the formatting of the buttons
                Dependencies.MotorController.ButtonsTextUpperCase();
                Dependencies.MotorController.SetTextSize(80, 100);
                Dependencies.MotorController.RecenterButtons2();

                //Now configure this variation
                float measureA = 0, measureB = 0;
                // Minimum gap between the two volumes in litres, e.g. 0.25 l against 0.5 l (gap
                // 0.25) is redrawn, while 0.25 l against 1 l (gap 0.75) is kept.
                float minDifferentiation = 300f/1000f;
                float baseScale = 0.125f;
                float minimumScale = 0.5f;
                float scaleDifferenceBetweenSizes = 0.4f;

                List<MeasureImageGenerator.MeasureImageType> images = new List<MeasureImageGenerator.MeasureImageType>();

                //Select image A
                var randomUnit = capacityUnits[UnityEngine.Random.Range(0, capacityUnits.Count)];
                images.Add(Dependencies.MeasureImageGenerator.GetImageCapacityUnit(randomUnit));

                //Select image B
                randomUnit = capacityUnits[UnityEngine.Random.Range(0, capacityUnits.Count)];
                var measureB_Image = Dependencies.MeasureImageGenerator.GetImageCapacityUnit(randomUnit);

                //Detect diferentiation between both images. If these are too similar then we redo the process until we have a good comparision
                measureA = ConversionController.ConvertVolumeTo(images[0]._capacity, images[0]._capacityUnit, CapacityUnits.l);
                measureB = ConversionController.ConvertVolumeTo(measureB_Image._capacity, measureB_Image._capacityUnit, CapacityUnits.l);

                // Redraws image B while it equals image A under the type's equality or is too
                // close in volume; this also guarantees the two volumes never tie when the answer
                // is chosen below.
                while (images.Contains(measureB_Image) || Mathf.Abs(measureA - measureB) < minDifferentiation)
                {
                    randomUnit = capacityUnits[UnityEngine.Random.Range(0, capacityUnits.Count)];
                    measureB_Image = Dependencies.MeasureImageGenerator.GetImageCapacityUnit(randomUnit);
                    measureB = ConversionController.ConvertVolumeTo(measureB_Image._capacity, measureB_Image._capacityUnit, CapacityUnits.l);
                }
                images.Add(measureB_Image);

                Dependencies.Resources.TwoItemComparation.ElementA.sprite = images[0]._image;
                Dependencies.Resources.TwoItemComparation.ElementB.sprite = images[1]._image;

                //Image compressor based on its real size. More size we have en no need of a big quantity of scale
                float realScaleA = measureA * Mathf.Pow(scaleDifferenceBetweenSizes, (int)images[0]._capacityUnit);
                float realScaleB = measureB * Mathf.Pow(scaleDifferenceBetweenSizes, (int)images[1]._capacityUnit);

                //Apply the minimum amount of scale to show the figures more similar and apply the factor of transformation to each rect
                RectTransform rectComponent = Dependencies.Resources.TwoItemComparation.TransformA;
                // Multiplies the current scale by 0.375 + 0.125 × unit value + realScale, e.g.
                // 0.375 + 0.25 + 0.16 = 0.785 for the case above; without the reset in
                // ResetStatement these factors would compound across statements.
                rectComponent.localScale = rectComponent.localScale * (minimumScale - baseScale + baseScale * (int)images[0]._capacityUnit + realScaleA);

                rectComponent = Dependencies.Resources.TwoItemComparation.TransformB;
                rectComponent.localScale = rectComponent.localScale * (minimumScale - baseScale + baseScale * (int)images[1]._capacityUnit + realScaleB);

                //Setup buttons and results
                statement._OP1Text = "A";
                statement._OP2Text = "B";

                //Setup for correct selection
                float convertedImageA = ConversionController.ConvertVolumeTo(images[0]._capacity, images[0]._capacityUnit, CapacityUnits.l);
                float convertedImageB = ConversionController.ConvertVolumeTo(images[1]._capacity, images[1]._capacityUnit, CapacityUnits.l);

                int op;

                if (variationId == "443")
                {
                    Dependencies.MotorController.SetStatementText("S3241");

                    // Because the loop above forces a gap of at least 0.3 l, the else branch here
                    // means B is strictly larger.
                    if (convertedImageA > convertedImageB)
                        op = 1;
                    else
                        op = 2;
                }
                else
                {
                    Dependencies.MotorController.SetStatementText("S3242");

                    if (convertedImageA < convertedImageB)
                        op = 1;
                    else
                        op = 2;

                }

                // op is 1-based and matches button A or B; the correct button is flagged and the
                // other options are marked discarded.
                switch (op)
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

                // The container is enabled only after the sprites and scales are set, so it first
                // appears fully configured.
                Dependencies.Resources.TwoItemComparation.Container.SetActive(true);
            }
            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();

            // Scale goes back to 1 here because generation multiplies the existing localScale.
            Dependencies.Resources.TwoItemComparation.TransformA.localScale = new Vector3(1f, 1f, 1f);
            Dependencies.Resources.TwoItemComparation.TransformB.localScale = new Vector3(1f, 1f, 1f);

            base.ResetStatement();
        }
        #endregion abstract methods
    }
}
