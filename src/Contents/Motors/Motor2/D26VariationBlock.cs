/*
 * Builds a length-measuring statement. It turns on the measuring ruler, picks a random picture
 * whose height is between 10 and 45 in the chosen unit and differs from the previous picture,
 * sizes the picture to the ruler's scale, and stores that height as the expected answer.
 * Variations 250, 251, 252 and 492 fix or randomize the unit; any other variation returns a
 * statement with no result set.
 */
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class D26VariationBlock : M2VariationBlock
    {
        private readonly int MIN_MEASURE = 10;
        private readonly int MAX_MEASURE = 45;
        private readonly Utils.LongitudeUnits[] USED_UNITS = { Utils.LongitudeUnits.mm, Utils.LongitudeUnits.cm, Utils.LongitudeUnits.m };
        private readonly int MILIMETERS = 0;
        private readonly int CENTIMETERS = 1;
        private readonly int METERS = 2;
        private readonly float IMAGE_THRESHOLD = 15f;
        private readonly int MEASURE_STEP = 1;

        private MeasureImageGenerator.MeasureImageType _randomImage;
        private MeasureImageGenerator.MeasureImageType _previousImage;

        /// <summary>
        /// True when the picked picture's height is outside 10 to 45, which makes the inner loop
        /// pick again.
        /// </summary>
        public bool IsAltitudeNotInRange
        {
            get { return _randomImage._altitude < MIN_MEASURE || _randomImage._altitude > MAX_MEASURE; }
        }

        /// <summary>
        /// True when the resized picture is wider than 850, which makes the outer loop pick a new
        /// picture and resize it.
        /// </summary>
        public bool IsLongitudeNotInRange
        {
            get { return Dependencies.Resources.StatementImage.rectTransform.rect.width > 850; }
        }
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            Dependencies.MotorController.SetStatementText("S859", null);

            Dependencies.Resources.Measurer.DistanceMeasurer.SetActive(true);
            Dependencies.Resources.Measurer.DistanceMeasurerUnit.SetActive(true);
            Dependencies.Resources.Measurer.PrecisionLines.SetActive(true);

            if (variation == "250" || variation == "251" || variation == "252" || variation == "492")
            {
                int unitIndex;

                // Variation 492 draws any of the three units; 251 uses millimetres, 250
                // centimetres, and 252 falls through to metres.
                if (variation == "492")
                {
                    unitIndex = Random.Range(0, USED_UNITS.Length);
                }
                else if (variation == "251")
                {
                    unitIndex = MILIMETERS;
                }
                else if (variation == "250")
                {
                    unitIndex = CENTIMETERS;
                }
                else
                {
                    unitIndex = METERS;
                }

                do
                {
                    Dependencies.Resources.Measurer.DistanceMeasurerUnitText.text = Utils.UtilFunctions.GetStringLongitudeUnit(USED_UNITS[unitIndex], 2);
                    do
                    {
                        _randomImage = Dependencies.Resources.MeasureImageGenerator.GetImageAltitudeUnit(USED_UNITS[unitIndex]);
                    } while (IsAltitudeNotInRange || _randomImage._id == _previousImage._id);

                    _previousImage = _randomImage;
                    Dependencies.Resources.StatementImage.sprite = _randomImage._image;

                    statement.SetResults(new SingleIntResult(_randomImage._altitude));
                    Dependencies.Resources.StatementImage.gameObject.SetActive(true);


                    // The ruler height minus the 15-unit margin is split into 45 steps, one per
                    // unit of measure. Example: a 465-high ruler gives 10 per unit, so a height of
                    // 20 is drawn 200 high and, with a 2:1 sprite, 400 wide.
                    int actualMaxSteps = ((MAX_MEASURE) / MEASURE_STEP);

                    float imageRatio = Dependencies.Resources.StatementImage.sprite.rect.width / Dependencies.Resources.StatementImage.sprite.rect.height;
                    float differenceToAdd = ((Dependencies.Resources.Measurer.DistanceMeasurer.transform as RectTransform).rect.height - IMAGE_THRESHOLD) / actualMaxSteps * _randomImage._altitude;
                    Dependencies.Resources.StatementImage.rectTransform.sizeDelta = new Vector2(imageRatio * differenceToAdd, differenceToAdd);

                } while (IsLongitudeNotInRange);
            }

            return statement;
        }
    }
}
