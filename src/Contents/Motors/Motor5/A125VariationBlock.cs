/*
 * Builds sorting statements whose cards show fractions, either as "n / d" text or, for some
 * variations, as sliced-circle drawings placed on the cards. GenerateVariation picks a
 * configuration by variation id, generates and sorts the fractions, chooses the sort direction and
 * fills one box per fraction. The fractions stay in _fractionsCollection, which the card setup
 * callback and Help later read by card index. The callback is registered only on the first
 * statement and stores the cards it receives, so that Help can draw circles on them and seed their
 * help text. Help reads the dictionary that GenerateVariation builds, so it expects
 * GenerateVariation to have run first.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Commons.SlicedObjects;
using Core.EventManager;
using UnityEngine;
using Utils;
using static Contents.Motors.Commons.FractionsGenerator;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor5
{
    public class A125VariationBlock : M5VariationBlock
    {
        #region Configurations

        /// <summary>
        /// Pairs the fraction generator's settings with a flag. When CompleteRepresentation is
        /// true, the fraction goes into each box's help text instead of its visible text, and Help
        /// stops after the base call.
        /// </summary>
        private readonly struct VariationStatistics
        {
            public VariationStatistics(FractionsStatistics fractionStatistics, bool completeRepresentation = false)
            {
                FractionStatistics = fractionStatistics;
                CompleteRepresentation = completeRepresentation;
            }

            public FractionsStatistics FractionStatistics { get; }

            public bool CompleteRepresentation { get; }
        }

        /// <summary>
        /// CHEESE_SIZE is both the circle size and the grid cell edge, so each cell is 120 by 120.
        /// </summary>
        private const float CHEESE_LINE_WIDTH = 3f;
        private const float CHEESE_SIZE = 120f;
        /// <summary>
        /// Which id is shown depends on the sort direction chosen at random in GenerateVariation.
        /// </summary>
        private const string STATEMENT_ID_DECREASE = "S4492";
        private const string STATEMENT_ID_INCREASE = "S4493";

        #endregion
        
        /// <summary>
        /// Holds the fractions in sorted order; index i is the fraction for card i in the callback,
        /// InstantiateCheese and GetFractionOfCard.
        /// </summary>
        private List<Fraction> _fractionsCollection;
        /// <summary>
        /// Rebuilt on every GenerateVariation call; Help indexes it by variation, so an id that is
        /// not a key here throws there.
        /// </summary>
        private IDictionary<string, VariationStatistics> _variationStatistics;
        /// <summary>
        /// Emptied per statement and replaced by the cards from the setup event; until that event
        /// arrives, the loop in Help has nothing to iterate.
        /// </summary>
        private List<TabernCard> _tavernCards;
        /// <summary>
        /// The callback gets no variation id, so it reads this field to decide whether to draw
        /// circles.
        /// </summary>
        private string _actualVariation;

        protected override Motor5Controller.Statement GenerateVariation(string variation)
        {
            // The listener is added only on the first statement; later statements of this instance
            // rely on that one registration.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                EventManager.AddListener<OnAllCardsSetUpEvent>(OnAllCardsSetUpCallback);
            }
            _actualVariation = variation;
            _tavernCards = new List<TabernCard>();

            _variationStatistics = new Dictionary<string, VariationStatistics>
            {
                {
                    "502",
                    new VariationStatistics(
                        new FractionsStatistics(
                            4,
                            new[] {2f, 3f, 4f, 5f},
                            true,
                            false,
                            false,
                            1
                        ),
                        true
                    )
                },
                {
                    "503",
                    new VariationStatistics(
                        new FractionsStatistics(
                            5,
                            new[] {2f, 3f, 4f, 5f, 6f, 7f, 8f},
                            true,
                            false,
                            false,
                            1
                        ),
                        true
                    )
                },
                {
                    "504",
                    new VariationStatistics(
                        new FractionsStatistics(
                            4,
                            new[] {2f, 3f, 4f},
                            true,
                            false,
                            false,
                            1
                        )
                    )
                },
                {
                    "505",
                    new VariationStatistics(
                        new FractionsStatistics(
                            4,
                            new[] {2f, 3f, 4f, 5f, 6f},
                            true,
                            false,
                            false,
                            1
                        )
                    )
                },
                {
                    "506",
                    new VariationStatistics(
                        new FractionsStatistics(
                            5,
                            new[] {2f, 3f, 4f, 5f, 6f, 8f},
                            true,
                            false,
                            false,
                            1
                        )
                    )
                },
                {
                    "507",
                    new VariationStatistics(
                        new FractionsStatistics(
                            5,
                            new[] {2f, 3f, 4f, 5f, 6f, 8f, 10f, 12f},
                            true,
                            false,
                            false,
                            1
                        )
                    )
                },
                {
                    "508",
                    new VariationStatistics(
                        new FractionsStatistics(
                            5,
                            new[] {2f, 3f, 4f, 5f, 6f, 8f, 10f, 12f},
                            true,
                            false,
                            true,
                            2
                        )
                    )
                },
            };
            var statement = new Motor5Controller.Statement();

            _fractionsCollection = GenerateFractions(_variationStatistics[variation].FractionStatistics);
            // Integer Random.Range excludes its upper bound, so this yields 0 or 1, cast to one of
            // the two sort types.
            var sortingType = (FractionSortingType) Random.Range(0, 2);
            Dependencies.MotorController.SetStatementText(sortingType == FractionSortingType.LowerToHigher
                ? STATEMENT_ID_DECREASE
                : STATEMENT_ID_INCREASE);
            SortFractions(_fractionsCollection, sortingType);
            // Passes true for higher-to-lower, the same direction SortFractions just applied.
            Dependencies.Resources.SetComparision(sortingType == FractionSortingType.HigherToLower);

            statement._boxes = new Motor5Controller.SortingBox[_variationStatistics[variation].FractionStatistics.NumFractionsToGenerate];
            for (var i = 0; i < statement._boxes.Length; i++)
            {
                // Variations 502 and 503 put the fraction only in help text, because the callback
                // draws circles on their cards; the others show "n / d" directly.
                if (!_variationStatistics[variation].CompleteRepresentation)
                    statement._boxes[i]._text = GetFractionOfCard(i);
                else
                    statement._boxes[i]._helpText = GetFractionOfCard(i);
            }

            return statement;
        }

        /// <summary>
        /// Shows each card's grid and sizes its cells. For 502 and 503 only, it also draws circles
        /// on card i from fraction i.
        /// </summary>
        private void OnAllCardsSetUpCallback(OnAllCardsSetUpEvent eventData)
        {
            _tavernCards = eventData.TabernCards;
            
            for (var i = 0; i < eventData.TabernCards.Count; i++)
            {
                eventData.TabernCards[i].GridLayoutGroup.gameObject.SetActive(true);
                eventData.TabernCards[i].GridLayoutGroup.cellSize = Vector2.one * CHEESE_SIZE;
                if (_actualVariation == "502" || _actualVariation == "503")
                    InstantiateCheese(eventData.TabernCards[i], i);
            }
        }

        /// <summary>
        /// Draws one circle with Denominator and Numerator as given. An improper fraction gets a
        /// second circle holding the remainder.
        /// </summary>
        private void InstantiateCheese(TabernCard _tavernCard, int cardId)
        {
            var circle = UnityEngine
                .GameObject.Instantiate(Dependencies.Resources.SlicedCircle, _tavernCard.GridLayoutGroup.transform)
                .GetComponent<SlicedCircle>();
            circle.SetLineWidth(CHEESE_LINE_WIDTH);
            circle.InitializeFractionObject(CHEESE_SIZE, _fractionsCollection[cardId].Denominator, _fractionsCollection[cardId].Numerator);

            // For 7/4 the first circle is initialized with (4, 7) and the second with (4, 7 - 4 =
            // 3).
            if (_fractionsCollection[cardId].Denominator < _fractionsCollection[cardId].Numerator)
            {
                var secondCircle =
                    UnityEngine.GameObject.Instantiate(Dependencies.Resources.SlicedCircle, _tavernCard.GridLayoutGroup.transform).GetComponent<SlicedCircle>();
                secondCircle.SetLineWidth(CHEESE_LINE_WIDTH);
                secondCircle.InitializeFractionObject(CHEESE_SIZE,  _fractionsCollection[cardId].Denominator, _fractionsCollection[cardId].Numerator - _fractionsCollection[cardId].Denominator);
            }
        }

        /// <summary>
        /// Clears the card's visible text, enables its input box and seeds its help text with the
        /// fraction string.
        /// </summary>
        private void SetFractionOnHelpText(int idCard)
        {
            _tavernCards[idCard].CardText = "";
            _tavernCards[idCard].ActivateInputBox(true);
            var fractionString = GetFractionOfCard(idCard);
            _tavernCards[idCard].SetHelpTextStartup(fractionString);
        }

        /// <summary>
        /// Puts spaces around the slash: numerator 3 and denominator 5 give "3 / 5".
        /// </summary>
        private string GetFractionOfCard(int cardId) =>
            $"{_fractionsCollection[cardId].Numerator} / {_fractionsCollection[cardId].Denominator}";


        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);

            // Only step 1 is handled here. Complete-representation variations already carry
            // circles and help text, so they stop after the base call.
            if (Dependencies.MotorController.CurrentStep != 1 || _variationStatistics[variation].CompleteRepresentation) return;

            // Card i is paired with fraction i, so there must be no more cards than generated
            // fractions.
            for (var i = 0; i < _tavernCards.Count; i++)
            {
                InstantiateCheese(_tavernCards[i], i);
                SetFractionOnHelpText(i);
            }
        }
    }
}
