/*
 * Builds a length-measuring statement. The first image of the PerMesurar category is resized so
 * its height covers a random number of the measurer's steps, keeping the sprite's aspect ratio.
 * The answer is that step count times 5. GenerateVariation stores the image's original sizeDelta
 * and ResetStatement puts it back, so each reset must follow a generate call.
 */
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class D9VariationBlock : M2VariationBlock
    {
        private const string STATEMENT_ID = "S859";
        private const int MIN_MEASURE = 10;
        private const int MAX_MEASURE = 45;
        private const int MEASURE_STEP = 5;
        private const float THRESHOLD = 15f;

        /// <summary>
        /// 45 / 5 = 9 steps span the whole measurer.
        /// </summary>
        private int MaxMeasureSteps => MAX_MEASURE / MEASURE_STEP;

        private Vector2 _initialSizeDelta;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);
            Dependencies.Resources.WhiteBackground.SetActive(false);
            Dependencies.MotorController.IsTextBox = false;
            Dependencies.Resources.Measurer.IsEnabled = true;

            Dependencies.Resources.StatementImage.sprite = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.PerMesurar)[0];
            Dependencies.Resources.StatementImage.gameObject.SetActive(true);
            Dependencies.Resources.StatementImage.preserveAspect = false;


            float aspectRatio = Dependencies.Resources.StatementImage.sprite.rect.width / Dependencies.Resources.StatementImage.sprite.rect.height;
            // The upper bound is exclusive, so this gives 2..8 steps and answers from 10 to 40.
            int measureSteps = Random.Range(2, MaxMeasureSteps);
            // The measurer's height minus the 15-unit threshold is split into 9 equal steps; e.g.
            // a 465 height gives 50 per step, and 4 steps give 200.
            float realHeight = ((Dependencies.Resources.Measurer.DistanceMeasurerRectTransform.rect.height - THRESHOLD) / (float)MaxMeasureSteps) * measureSteps;

            // Saved before resizing so ResetStatement can restore the layout size.
            _initialSizeDelta = Dependencies.Resources.StatementImage.rectTransform.sizeDelta;

            Dependencies.Resources.StatementImage.rectTransform.sizeDelta = new Vector2(aspectRatio * realHeight, realHeight);

            statement.SetResults(new SingleIntResult(measureSteps * MEASURE_STEP));


            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.Resources.StatementImage.rectTransform.sizeDelta = _initialSizeDelta;
            Dependencies.Resources.Measurer.IsEnabled = false;
            Dependencies.Resources.StatementImage.gameObject.SetActive(false);

            base.ResetStatement();
        }
    }
}
