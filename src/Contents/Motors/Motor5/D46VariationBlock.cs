/*
 * Builds a five-box capacity-sorting statement whose boxes show container images, and later sizes
 * the cards to match the capacities. GenerateVariation draws a unit for each box, gets an image
 * and capacity for it from the measure image generator, rerolls until each capacity in litres is
 * distinct, and sorts the boxes with UnitComparer. It also subscribes to OnAllCardsSetUpEvent;
 * that callback keeps the cards and scales each one by its capacity relative to the largest, and
 * ResetVariation unsubscribes. Help writes each capacity in millilitres on its card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using static Contents.Motors.Commons.MeasureImageGenerator;
using static Core.EventManager.EventManager;
using static Utils.ConversionController;
using static Utils.UtilFunctions;

namespace Contents.Motors.Motor5
{
    public class D46VariationBlock : M5VariationBlock
    {
        private const int NUM_BOXES = 5;
        private const string STATEMENT_ID = "S3280";

        //If the card will be more bigger than its text space, modify those.
        private const float MINIMUM_IMAGE_SIZE = 0.5f;
        private const float MAXIMUM_IMAGE_SIZE = 1.5f;

        private DataType[] _dataTypes;
        private List<float> _numbers;

        /// <summary>
        /// The units a box can draw from, each equally likely.
        /// </summary>
        private readonly CapacityUnits[] _possibleCapacityUnits = new CapacityUnits[]
                                                                  {
                                                                      CapacityUnits.ml,
                                                                      CapacityUnits.cl,
                                                                      CapacityUnits.l
                                                                  };

        private MeasureImageType[] _picture;
        /// <summary>
        /// Largest litre value in the current statement; it starts at -1 so the first value always
        /// replaces it.
        /// </summary>
        private float _biggestCapacityItem;

        private int _instantiatedCardCounter;

        private List<TabernCard> _tavernCards;

        protected override Motor5Controller.Statement GenerateVariation(string variation)
        {
            AddListener<OnAllCardsSetUpEvent>(OnAllCardsSetUpCallback);

            Motor5Controller.Statement block = new Motor5Controller.Statement { _boxes = new Motor5Controller.SortingBox[NUM_BOXES] };

            _instantiatedCardCounter = 0;
            _biggestCapacityItem = -1;

            _dataTypes = new DataType[NUM_BOXES];
            _numbers = new List<float>();
            _picture = new MeasureImageType[NUM_BOXES];

            for (int i = 0; i < NUM_BOXES; i++)
            {
                _dataTypes[i].multiplier = 1;
                _dataTypes[i].images = new Sprite[1];

                // Redraws the unit and image until the litre value is new, so the five boxes never
                // tie when sorted.
                do
                {
                    _dataTypes[i].CapacityType = _possibleCapacityUnits[UnityEngine.Random.Range(0, _possibleCapacityUnits.Length)];
                    _picture[i] = Dependencies.MeasureImgGenerator.GetImageCapacityUnit(_dataTypes[i].CapacityType);
                } while (_numbers.Contains(ConvertVolumeTo(_picture[i]._capacity * _dataTypes[i].multiplier, _dataTypes[i].CapacityType, CapacityUnits.l)));

                _numbers.Add(ConvertVolumeTo(_picture[i]._capacity * _dataTypes[i].multiplier, _dataTypes[i].CapacityType, CapacityUnits.l));

                if (_numbers[i] > _biggestCapacityItem)
                {
                    _biggestCapacityItem = _numbers[i];
                }

                _dataTypes[i].images[0] = _picture[i]._image;
                // Stored in litres so UnitComparer compares one unit; Help converts it back to
                // millilitres.
                _dataTypes[i].value = ConvertVolumeTo(_picture[i]._capacity * _dataTypes[i].multiplier, _dataTypes[i].CapacityType, CapacityUnits.l);
            }

            // Sorts _dataTypes in place; the event callback and Help later index it by card
            // position, so it stays in box order.
            Array.Sort(_dataTypes, new UnitComparer());

            for (int i = 0; i < NUM_BOXES; i++)
            {
                block._boxes[i]._images = _dataTypes[i].images;
            }

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);
            Dependencies.Resources.SetComparision(false);

            return block;
        }

        private void OnAllCardsSetUpCallback(OnAllCardsSetUpEvent eventData)
        {
            _tavernCards = new List<TabernCard>();

            // Each card's cell size is multiplied by (0.5 + 0.5 × value / largest) × 1.5. The
            // largest capacity gets 1.5, one at half the largest gets 1.125, and values near zero
            // approach 0.75. Card i is scaled by _dataTypes[i].
            for (int i = 0; i < eventData.TabernCards.Count; i++)
            {
                _tavernCards.Add(eventData.TabernCards[i]);
                //Resize the cards to the right size.
                eventData.TabernCards[i].GridLayoutGroup.cellSize *= ((MINIMUM_IMAGE_SIZE + MINIMUM_IMAGE_SIZE * (_dataTypes[i].value / _biggestCapacityItem)) * MAXIMUM_IMAGE_SIZE);
            }
        }

        /// <summary>
        /// Uses the _tavernCards stored by the last OnAllCardsSetUpEvent, so that event must have
        /// arrived first. For example, a value of 0.25 l is written as 250 followed by the
        /// millilitre unit string.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);

            for (int i = 0; i < _tavernCards.Count; i++)
            {
                _tavernCards[i].InputField.Text = NumberToString(ConvertVolumeTo(_dataTypes[i].value, CapacityUnits.l, CapacityUnits.ml)) + GetStringCapacityUnit(CapacityUnits.ml);
                _tavernCards[i].InputField.gameObject.SetActive(true);
            }
            Dependencies.MotorController.SetInputFieldTextSizes();

        }

        /// <summary>
        /// Removes the listener added in GenerateVariation before the base reset runs.
        /// </summary>
        public override void ResetVariation()
        {
            RemoveListener<OnAllCardsSetUpEvent>(OnAllCardsSetUpCallback);
            base.ResetVariation();
        }
    }
}
