/*
 * Builds an estimation question: an estimated catalogue item is drawn large, a smaller reference
 * item of known size is drawn beside it to scale with measure lines, and the player picks the
 * estimated item's length in the reference's unit among three options. The id (254 to 257) sets
 * the allowed units and a value cap that filters Dependencies.Resources.EstimatedItemsList. The
 * reference is drawn from items between a tenth and a third of the estimated length in metres.
 * ResetStatement destroys old measure lines and caches the UI references GenerateVariation uses,
 * so it must run first.
 */
using MyBox;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    /// <summary>
    /// Serialized catalogue entry: a length with its unit plus two flags. Items qualify as
    /// references when they share either flag, and the Altitude flag allows a vertical measure
    /// line.
    /// </summary>
    [System.Serializable]
    public struct EstimationMeasure
    {
        [SerializeField] private string _name;
        [SerializeField] private LongitudeUnits _unit;
        [SerializeField] private bool _longitude;
        [SerializeField] private bool _altitude;
        [SerializeField] private int _value;

        public string Name => _name;
        public LongitudeUnits Unit => _unit;
        public int Value => _value;
        public bool Longitude => _longitude;
        public bool Altitude => _altitude;
    }
    public class D28VariationBlock : VariationBlockM1
    {
        #region Variables
        /// <summary>
        /// Resting position for the reference text; SceneTextSettings shifts the text relatively
        /// each round, so ResetStatement puts it back here.
        /// </summary>
        private readonly Vector2 INITIAL_TEXT_POSITION = new Vector2(0, -225);
        private readonly int TEXT_ADDED_PADDING_Y = -75;
        private readonly int FONT_SIZE = 40;
        /// <summary>
        /// Factors for the three wrong answers, applied to the correct value; index 0 (3) also
        /// bounds item selection in FillItemsToDisplay.
        /// </summary>
        private readonly float[] RANDOM_MULTIPLIER = new float[] { 3, .5f, 2 };
        /// <summary>
        /// A reference must lie strictly between a tenth and a third of the estimated item's length
        /// in metres.
        /// </summary>
        private readonly float MIN_MULTIPLIER = 1f/10;
        private readonly float MAX_MULTIPLIER = 1f/3;
        /// <summary>
        /// Long side of the estimated image and the grid cell size; the reference is scaled down
        /// from the same base.
        /// </summary>
        private readonly int MAX_WIDTH = 500;
        private readonly int MAX_HEIGHT = 500;
        private readonly int CELLS_SPACING = 75;


        private Image _referenceImage;
        private Image _estimatedImage;
        private TextMeshProUGUI _referenceText;
        private TextMeshProUGUI _estimatedText;
        private RectTransform _referenceTransform;
        private RectTransform _estimatedTransform;
        private GridLayoutGroup _containerGridLayout;

        private List<GameObject> _measureLinesList = new List<GameObject>();
        private List<EstimationMeasure> _itemsToDisplay;
        private EstimationMeasure _estimated, _reference;
        private List<LongitudeUnits> _statementUnits;
        /// <summary>
        /// Kept across calls, so an id matching no case below reuses the previous cap.
        /// </summary>
        private int _maxValuesCap;
        /// <summary>
        /// Survives between calls so the same item is not estimated twice in a row; it starts as
        /// the default struct with a null Name.
        /// </summary>
        private EstimationMeasure _lastItemMeasured;
        #endregion

        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            Dependencies.MotorController.ButtonsTextLowerCase();
            Dependencies.MotorController.SetStatementText("S907");
            int returnItems = 3, correctOption;
            var estimatedMatchesFound = new List<EstimationMeasure>();
            LongitudeUnits minumumUnit = LongitudeUnits.none;

            // int.Parse throws on a non-numeric id.
            int variationMode = int.Parse(variation);

            _statementUnits = new List<LongitudeUnits>();
            _statementUnits.AddRange(new LongitudeUnits[] { LongitudeUnits.pams, LongitudeUnits.peus, LongitudeUnits.passes });
            // The pool grows with the id: 254 uses pams, peus and passes only, 255 adds cm, m and
            // km, and 256 and up also add mm.
            if (variationMode >= 255) { _statementUnits.AddRange(new LongitudeUnits[] { LongitudeUnits.cm, LongitudeUnits.m, LongitudeUnits.km}); } 
            if (variationMode >= 256) {  _statementUnits.Add(LongitudeUnits.mm); }

            // Each case pairs a cap with the unit it is measured in; for example, 255 allows items
            // whose value in cm, tripled, is at most 100.
            switch (variationMode)
            {
                case 254:
                    _maxValuesCap = 50;
                    minumumUnit = LongitudeUnits.pams;
                    break;
                case 255:
                    _maxValuesCap = 100;
                    minumumUnit = LongitudeUnits.cm;
                    break;
                case 256:
                    _maxValuesCap = 1000;
                    minumumUnit = LongitudeUnits.mm;
                    break;
                case 257:
                    _maxValuesCap = 1000000;
                    minumumUnit = LongitudeUnits.mm;
                    break;
            }
            
            //The itemsToMesaure will be filled with every object that matches the values above
            _itemsToDisplay = new List<EstimationMeasure>();
            FillItemsToDisplay(minumumUnit, _maxValuesCap);

            //Then choose a random item as the estimated one and find those on the list that match this criterias
            do
            {
                // Draws again until the pick has at least one reference candidate and a name
                // different from the last round's estimated item.
                _estimated = _itemsToDisplay[Random.Range(0, _itemsToDisplay.Count)];
                estimatedMatchesFound = FindObjectsInMargins(_estimated, _itemsToDisplay, MIN_MULTIPLIER, MAX_MULTIPLIER);
            }
            while (estimatedMatchesFound.Count == 0 || _estimated.Name == _lastItemMeasured.Name);

            //Choose one of those matches as the reference
            _lastItemMeasured = _estimated;
            // Drawn from the estimated item's candidates, so its length in metres is between 1/10
            // and 1/3 of the estimated one.
            _reference = estimatedMatchesFound[Random.Range(0, estimatedMatchesFound.Count)];

            //Set the Images and texts
            Dependencies.Resources.TwoItemComparation.Container.SetActive(true);
            _referenceImage.sprite = Dependencies.MeasureImageGenerator.GetImageId(_reference.Name)._image;
            _estimatedImage.sprite = Dependencies.MeasureImageGenerator.GetImageId(_estimated.Name)._image;
            // Both run after _estimated and _reference are chosen and their sprites set, since
            // they read those values.
            SceneTextSettings();
            SetImagesParameters();

            // Example: estimated 3 m and reference 50 cm give converted 300 (cm) and correctValue
            // 6. The correct answer is 300 plus the cm unit string, because value times
            // correctValue just rounds converted.
            float convertedLongitude = Utils.ConversionController.ConvertLongitudeTo(_estimated.Value, _estimated.Unit, _reference.Unit);
            float correctValue = convertedLongitude / _reference.Value;

            //Calculate correct answer
            string longitudeString = " " + UtilFunctions.GetStringLongitudeUnit(_reference.Unit, (int)convertedLongitude);
            List<string> availableOptions = new List<string>();
            string correctAnswer = $"{Mathf.RoundToInt((correctValue) * _reference.Value)}" + longitudeString;

            //Return wrong answers
            for (int i = 0; i < returnItems; i++)
            {
                //Fills available values on the array
                int valueToAdd = Mathf.RoundToInt(_reference.Value * correctValue * RANDOM_MULTIPLIER[i]);

                // With the example above, the distractors are 900, 150 and 600, each followed by
                // the unit string for its own value.
                longitudeString = " " + UtilFunctions.GetStringLongitudeUnit(_reference.Unit, valueToAdd);
                availableOptions.Add($"{valueToAdd}" + longitudeString);
            }

            //Once wrong answers are set, reposition the correct answer on the index
            correctOption = Random.Range(1, returnItems);
            // The correct answer overwrites the distractor at index 1 or 2, since Unity's int
            // Range excludes 3. The shuffle then moves it, and IndexOf recovers its 0-based slot.
            availableOptions[correctOption] = correctAnswer;
            UtilFunctions.ShuffleList(availableOptions);
            correctOption = availableOptions.IndexOf(correctAnswer);

            statement._OP1Text = availableOptions[0].ToString();
            statement._OP2Text = availableOptions[1].ToString();
            statement._OP3Text = availableOptions[2].ToString();

            #region Calculo respuesta
            // correctOption is 0-based here, hence the +1; the other two options are flagged as
            // discards.
            switch (correctOption + 1)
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
            }
            #endregion

            return statement;
        }

        /// <summary>
        /// Sizes the estimated image to MAX_WIDTH on its long side, then the reference by the metre
        /// ratio of the two lengths, so they appear to scale. Both are then placed bottom-centred
        /// in their grid cells.
        /// </summary>
        void SetImagesParameters()
        {
            bool sameCoordinates;
            int cellPadding = 50;
            float correctSize;
            float maxModifier, minModifier;

            // minModifier is width/height and maxModifier height/width; for example, a 200x100
            // estimated sprite becomes 500x250.
            minModifier = _estimatedImage.sprite.rect.width / _estimatedImage.sprite.rect.height;
            maxModifier = _estimatedImage.sprite.rect.height / _estimatedImage.sprite.rect.width;

            _containerGridLayout.cellSize = Vector2.one * MAX_WIDTH;
            _containerGridLayout.spacing = Vector2.one * CELLS_SPACING;

            if (_estimatedImage.sprite.rect.width > _estimatedImage.sprite.rect.height)
            {
                _estimatedTransform.sizeDelta = new Vector2(MAX_WIDTH, MAX_WIDTH * maxModifier);
            }
            else
            {
                _estimatedTransform.sizeDelta = new Vector2(MAX_HEIGHT * minModifier, MAX_HEIGHT);
            }

            // Reference length over estimated length in metres, between 0.1 and 1/3 by the margin
            // rule; for example, 0.2 turns a square reference into 100x100.
            correctSize = Utils.ConversionController.ConvertLongitudeTo(_reference.Value, _reference.Unit, LongitudeUnits.m)/
                Utils.ConversionController.ConvertLongitudeTo(_estimated.Value, _estimated.Unit, LongitudeUnits.m);

            minModifier = _referenceImage.sprite.rect.width / _referenceImage.sprite.rect.height;
            maxModifier = _referenceImage.sprite.rect.height / _referenceImage.sprite.rect.width;

            if (_referenceImage.sprite.rect.width > _referenceImage.sprite.rect.height)
            {
                _referenceTransform.sizeDelta = new Vector2(MAX_WIDTH * correctSize, MAX_WIDTH * correctSize * maxModifier);
            }
            else
            {
                _referenceTransform.sizeDelta = new Vector2(MAX_HEIGHT * correctSize * minModifier, MAX_HEIGHT * correctSize);
            }
            
            // When the two items differ in Altitude, both get horizontal measure lines.
            sameCoordinates = _estimated.Altitude == _reference.Altitude;
            SetMeasureLine(_estimated, _estimatedImage, _estimatedTransform, sameCoordinates);
            SetMeasureLine(_reference, _referenceImage, _referenceTransform, sameCoordinates);

            // A bottom-centre anchor and pivot put both images on the bottom edge of their cells.
            _estimatedTransform.anchorMin = _estimatedTransform.anchorMax = _estimatedTransform.pivot = new Vector2(.5f, 0);
            _referenceTransform.anchorMin = _referenceTransform.anchorMax = _referenceTransform.pivot = new Vector2(.5f, 0);

            // Lifts both by cellPadding, 50, the same gap SetMeasureLine leaves between an image
            // and a horizontal line below it.
            if (_estimated.Longitude)
            {
                _referenceTransform.anchoredPosition = _estimatedTransform.anchoredPosition = new Vector3(0, cellPadding);
            }
            else
            {
                _referenceTransform.anchoredPosition = _estimatedTransform.anchoredPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Adds one black tiled line created from the measured image's RectTransform and tracked in
        /// _measureLinesList for ResetStatement to destroy. Its length follows the image's height
        /// or its width.
        /// </summary>
        void SetMeasureLine(EstimationMeasure measuredItem, Image measuredImage, RectTransform measuredItemTransform, bool measureAltitude = true)
        {
            float textDissapation = 50;
            float textMeasureWidth = 30;
            int pixPerMultiplier = 4;
            
            RectTransform measure = Dependencies.Resources.ImageVariationContainer.gameObject.InstantiateAndGet<RectTransform>(measuredImage.rectTransform);
            GameObject gameObject = measure.gameObject;
            _measureLinesList.Add(gameObject);

            Image image = gameObject.GetComponent<Image>();
            image.color = Color.black;
            image.type = Image.Type.Tiled;
            image.pixelsPerUnitMultiplier = pixPerMultiplier;
            image.sprite = Dependencies.Resources.MeasureSprite;

            // The line is vertical, left of the image, only when the item has Altitude and the
            // caller allows it. Otherwise the 30-wide strip takes the image width as its height
            // and is turned 90 degrees to lie below the image.
            if (measuredItem.Altitude && measureAltitude)
            {
                measure.sizeDelta = new Vector2(textMeasureWidth, measuredItemTransform.sizeDelta.y);
                measure.localPosition = new Vector2(measure.localPosition.x - measuredItemTransform.rect.width/2 - textDissapation, measure.localPosition.y);
            }
            else
            {
                measure.sizeDelta = new Vector2(textMeasureWidth, measuredItemTransform.sizeDelta.x);
                measure.localPosition = new Vector2(measure.localPosition.x, measure.localPosition.y - measuredItemTransform.rect.height / 2 - textDissapation);
                measure.Rotate(new Vector3(0, 0, 90));
            }

            gameObject.SetActive(true);
            measure.localScale = Vector3.one;
        }

        /// <summary>
        /// Only the reference shows its size text, and the estimated text is hidden. The move is
        /// relative, so it relies on ResetStatement restoring INITIAL_TEXT_POSITION.
        /// </summary>
        void SceneTextSettings()
        {
            _referenceText.fontSize = FONT_SIZE;
            _referenceText.text = _reference.Value + " " + UtilFunctions.GetStringLongitudeUnit(_reference.Unit, _reference.Value);
            _estimatedText.gameObject.SetActive(false);
            _referenceText.rectTransform.localPosition = new Vector2(
                _referenceText.rectTransform.localPosition.x, 
                _referenceText.rectTransform.localPosition.y + TEXT_ADDED_PADDING_Y);
        }

        /// <summary>
        /// Keeps catalogue items whose unit is in _statementUnits and whose value in minumumUnit,
        /// tripled, stays within the cap. For 255, a 20 cm item (60) passes and a 40 cm item (120)
        /// does not. Pool units are distinct, so each item is added at most once.
        /// </summary>
        void FillItemsToDisplay(LongitudeUnits minumumUnit, int maxValue)
        {
            float convertedLongitude;
            foreach (EstimationMeasure measure in Dependencies.Resources.EstimatedItemsList)
            {
                convertedLongitude = Utils.ConversionController.ConvertLongitudeTo(measure.Value, measure.Unit, minumumUnit);
                foreach (LongitudeUnits unit in _statementUnits)
                {
                    if (measure.Unit == unit && convertedLongitude * RANDOM_MULTIPLIER[0] <= maxValue) { _itemsToDisplay.Add(measure); }
                }
            }
        }

        /// <summary>
        /// Caches the two-item comparison UI that GenerateVariation and its helpers dereference.
        /// </summary>
        void SetInitialReferences()
        {
            _referenceImage = Dependencies.Resources.TwoItemComparation.ElementA;
            _estimatedImage = Dependencies.Resources.TwoItemComparation.ElementB;
            _referenceText = Dependencies.Resources.TwoItemComparation.TextA;
            _estimatedText = Dependencies.Resources.TwoItemComparation.TextB;
            _referenceTransform = Dependencies.Resources.TwoItemComparation.TransformA;
            _estimatedTransform = Dependencies.Resources.TwoItemComparation.TransformB;
            _containerGridLayout = Dependencies.Resources.TwoItemComparation.GridLayout;
        }

        public override void ResetStatement()
        {
            SetInitialReferences();

            // Destroys the previous round's measure lines before the list is cleared.
            if(_measureLinesList.Count > 0)
            {
                foreach (GameObject measureLine in _measureLinesList)
                {
                    GameObject.Destroy(measureLine);
                }
            }

            _measureLinesList.Clear();
            _referenceText.rectTransform.localPosition = INITIAL_TEXT_POSITION;
            Dependencies.MotorController.RecenterButtons3();
            base.ResetStatement();
        }

        /// <summary>
        /// Example: an estimated 30 m item gives the open range 3 m to 10 m. A 5 m item passes if
        /// it shares the Altitude or the Longitude flag, and a 10 m item fails. The estimated item
        /// never matches itself.
        /// </summary>
        List<EstimationMeasure> FindObjectsInMargins(EstimationMeasure estimatedItem, List<EstimationMeasure> availableItemsList, float minSize, float maxSize)
        {
            float convertedLongitude, lowValue, highValue;
            lowValue = Utils.ConversionController.ConvertLongitudeTo(estimatedItem.Value, estimatedItem.Unit, LongitudeUnits.m) * minSize;
            highValue = Utils.ConversionController.ConvertLongitudeTo(estimatedItem.Value, estimatedItem.Unit, LongitudeUnits.m) * maxSize;

            List<EstimationMeasure> validItems = new List<EstimationMeasure>();

            foreach (EstimationMeasure measure in availableItemsList)
            {
                convertedLongitude = Utils.ConversionController.ConvertLongitudeTo(measure.Value, measure.Unit, LongitudeUnits.m);
                if (convertedLongitude > lowValue && convertedLongitude < highValue && 
                    (estimatedItem.Altitude == measure.Altitude || estimatedItem.Longitude == measure.Longitude))
                {
                    validItems.Add(measure);
                }
            }

            return validItems;
        }
    }
}
