/*
 * Builds variation 258, a measuring question. It picks a whole number of ruler divisions and shows
 * a random measure image sized to that many divisions by ImageMeasurerUtils. It stores the
 * division count times the step as the single integer answer. Images whose sprite names are in
 * _exceptionsList are redrawn until another comes up. ResetStatement hides the 2D measurer before
 * the base reset. Any other variation id returns a statement with no results set.
 */
using Contents.Motors.Commons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    public class D37VariationBlock : M2VariationBlock
    {
        // Names of files that generate certain conflict
        private List<string> _exceptionsList = new List<string>()
        {
            "img_reg_C6_03",
            "img_reg_C6_04",
            "img_reg_closeBook_01"
        };

        protected override Motor2Controller.Statement GenerateVariation(string variationId)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            if (variationId == "258")
            {
                // Answers run from 10 to 35 in steps of 5, and divisor is 35 / 5 = 7 divisions for
                // the full scale.
                const int xResMin = 10, xResMax = 35, xResStep = 5;
                const int divisor = xResMax / xResStep, maxGeneratedDivs = 8;
                const float marginTop = 70f, marginBot = 75f, marginSide = 75f;

                Image compImg = Dependencies.MotorController.SecondaryImage;
                RectTransform measurer = Dependencies.Resources.Measurer2D;

                // Random.Range with ints excludes the upper bound, so generatedDiv is 2..7 and the
                // answer is 10..35; e.g. 4 gives 20.
                int generatedDiv = Random.Range(xResMin / xResStep, divisor + 1);
                int result = generatedDiv * xResStep;

                measurer.gameObject.SetActive(true);
                compImg.gameObject.SetActive(true);

                compImg.preserveAspect = false;
                compImg.sprite = Dependencies.Resources.MeasureImageGenerator.GetRandomMeasureImage();
                // Loops until a sprite outside the list is drawn, so the generator must be able to
                // return at least one other image.
                while (_exceptionsList.Contains(compImg.sprite.name))
                {
                    compImg.sprite = Dependencies.Resources.MeasureImageGenerator.GetRandomMeasureImage();
                }

                ImageMeasurerUtils.MeasurerProperties props = new ImageMeasurerUtils.MeasurerProperties(
                    divisor,
                    maxGeneratedDivs,
                    marginTop,
                    marginBot,
                    marginSide);

                // Taller sprites are laid along the measurer's height with text S908; square or
                // wider ones go along the width with S909.
                if (compImg.sprite.rect.height > compImg.sprite.rect.width)
                {
                    Dependencies.MotorController.SetStatementText("S908");
                    ImageMeasurerUtils.PlaceHeightImagesInMeasurer(compImg, measurer, generatedDiv, props);
                }
                else
                {
                    Dependencies.MotorController.SetStatementText("S909");
                    ImageMeasurerUtils.PlaceWidthImagesInMeasurer(compImg, measurer, generatedDiv, props);
                }

                statement.SetResults(new SingleIntResult(result));
            }

            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.Resources.Measurer2D.gameObject.SetActive(false);
            base.ResetStatement();
        }
    }
}
