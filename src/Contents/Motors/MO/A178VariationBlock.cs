/*
 * Builds the cards, title and instruction text for the A178 ordering exercises, and there is one
 * instance for each variation id. The base class supplies VariationNumber, which selects an
 * A178Statement from _statementsByVariation. GenerateStatement passes that entry's card count and
 * order to the controller. GenerateCards then fills the controller's card list with either
 * consecutive numbers or a run that steps by two. Each round picks a picture style that differs
 * from the previous one, and a second pick replaces dice when any number falls outside one to six.
 * The last style and the last parity are kept between rounds, and Reset does not clear them.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Motors.MO.A178;
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class A178VariationBlock : MOVariationBlock
    {
        private const int STEPS = 2;
        private const int HELPS = 2;
        private const string SMALL_TO_BIG_ID = "S6061";
        private const string BIG_TO_SMALL_ID = "S6062";
        /// <summary>
        /// Inclusive range a dice face can show; DetectDiceImpossibility swaps the style when any
        /// card number falls outside it.
        /// </summary>
        private const int MINIMUM_REPRESENTED_DICE_NUMBER = 1;
        private const int MAXIMUM_REPRESENTED_DICE_NUMBER = 6;
        /// <summary>
        /// Step between cards in odd/even runs, which keeps every card the same parity as the
        /// first, e.g. 3,5,7,9.
        /// </summary>
        private const int EVEN_SUM = 2;


        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);
        private readonly StatementText _smallToBigStatementText = new StatementText(SMALL_TO_BIG_ID);
        private readonly StatementText _bigToSmallStatementText = new StatementText(BIG_TO_SMALL_ID);

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        /// <summary>
        /// Keyed by the variation id cast to int, so a VariationNumber with no entry makes each
        /// lookup below throw KeyNotFoundException. This class only reads NumberCards, OrderType,
        /// IsConsecutive, IsOddEven and GenerateStartingNumber from each entry.
        /// </summary>
        private readonly Dictionary<int, A178Statement> _statementsByVariation = new Dictionary<int, A178Statement>
        {
            {
                (int) VariationId.A178_VARIATION_A,
                new A178Statement(3, new Vector2Int(1, 3), true, MOCorrector.OrderType.SMALL_TO_BIG, false)
            },
            {
                (int) VariationId.A178_VARIATION_B,
                new A178Statement(4, new Vector2Int(0, 4), true, MOCorrector.OrderType.SMALL_TO_BIG, false)
            },
            {
                (int) VariationId.A178_VARIATION_C,
                new A178Statement(4, new Vector2Int(0, 6), true, MOCorrector.OrderType.SMALL_TO_BIG, false)
            },
            {
                (int) VariationId.A178_VARIATION_D,
                new A178Statement(5, new Vector2Int(5, 10), true, MOCorrector.OrderType.SMALL_TO_BIG, false)
            },
            {
                (int) VariationId.A178_VARIATION_E,
                new A178Statement(5, new Vector2Int(0, 10), false, MOCorrector.OrderType.SMALL_TO_BIG, true)
            },
            {
                (int) VariationId.A178_VARIATION_F,
                new A178Statement(4, new Vector2Int(0, 4), true, MOCorrector.OrderType.BIG_TO_SMALL, false)
            },
            {
                (int) VariationId.A178_VARIATION_G,
                new A178Statement(4, new Vector2Int(0, 6), true, MOCorrector.OrderType.BIG_TO_SMALL, false)
            },
            {
                (int) VariationId.A178_VARIATION_H,
                new A178Statement(5, new Vector2Int(5, 10), true, MOCorrector.OrderType.BIG_TO_SMALL, false)
            },
            {
                (int) VariationId.A178_VARIATION_A_MIRROR,
                new A178Statement(5, new Vector2Int(0, 10), false, MOCorrector.OrderType.BIG_TO_SMALL, true)
            }
        };

        /// <summary>
        /// Candidate styles for one round; with three of them RandomRepresentationType can always
        /// find one that differs from the last.
        /// </summary>
        private readonly NumberRepresentation.RepresentationType[] _possibleRepresentationTypes = new NumberRepresentation.RepresentationType[]
        {
            NumberRepresentation.RepresentationType.Dices,              
            NumberRepresentation.RepresentationType.Eggs,
            NumberRepresentation.RepresentationType.Hands
        };

        private NumberAsSprites _numberAsSprites;

        /// <summary>
        /// Style used for the current round; RandomRepresentationType also reads it so the next
        /// round avoids repeating it.
        /// </summary>
        private NumberRepresentation.RepresentationType _lastRandomRepresentationType;
        /// <summary>
        /// True when the last odd/even run started on an even number; it starts false, so the first
        /// run starts even.
        /// </summary>
        private bool _lastPair;
        private int _numberPossibleRepresentationTypes;

        /// <summary>
        /// Must run before GenerateCards, because SetRepresentation is called on the component
        /// fetched here; the array length is cached as the upper bound for random picks.
        /// </summary>
        protected override void OnVariationInit()
        {
            _numberAsSprites = Resources.NumberAsSprites.GetComponent<NumberAsSprites>();
            _numberAsSprites.Initialization();
            _numberPossibleRepresentationTypes = _possibleRepresentationTypes.Length;
        }

        public override MOStatement GenerateStatement()
        {
            // Card count and order come from this variation's entry; shuffleCards is left at its
            // default of true.
            return new MOStatement(_statementsByVariation[VariationNumber].NumberCards,
                _statementsByVariation[VariationNumber].OrderType);
        }

        public override void GenerateCards(List<CardData> cards)
        {
            A178Statement statement = _statementsByVariation[VariationNumber];
            // A new style is drawn every round before any numbers exist; the generators may still
            // replace it after checking the dice limits.
            _lastRandomRepresentationType = RandomRepresentationType();
            // Consecutive takes precedence if an entry sets both flags; with neither set, the
            // cards are left untouched.
            if (statement.IsConsecutive)
            {
                GenerateConsecutiveCards(statement, cards);
                return;
            }

            if (statement.IsOddEven)
            {
                GenerateOddEvenCards(statement, cards);
                return;
            }
        }

        public override void GenerateTitle(TitleBoxHandler title)
        {
            GameObject textInstance;
            // SMALL_TO_BIG picks the ascending title prefab; any other order picks the descending
            // one.
            if (_statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG)
            {
                textInstance = Resources.SmallToBigTitle;
            }
            else
            {
                textInstance = Resources.BigToSmallTitle;
            }

            // The prefab is cloned under the title container, which TitleBoxHandler.Reset empties
            // again.
            Object.Instantiate(textInstance, title.Container);
        }

        private NumberRepresentation.RepresentationType RandomRepresentationType()
        {
            int pos;
            // Rerolls until the pick differs from the last style, so the same style never appears
            // twice in a row; with three candidates, each draw succeeds two times in three.
            do
            {
                pos = Random.Range(0, _numberPossibleRepresentationTypes);
            } while (_possibleRepresentationTypes[pos] == _lastRandomRepresentationType);

            return _possibleRepresentationTypes[pos];
        }

        private void DetectDiceImpossibility(Queue<int> cardNumbers)
        {
            // Only dice have a limited range; eggs and hands accept any number here.
            if (_lastRandomRepresentationType != NumberRepresentation.RepresentationType.Dices) { return; }
            foreach (int number in cardNumbers)
            {
                if (number < MINIMUM_REPRESENTED_DICE_NUMBER || number > MAXIMUM_REPRESENTED_DICE_NUMBER)
                {
                    // The last style is Dices at this point, so the reroll always yields a
                    // different type; e.g. cards 4,5,6,7 drawn as dice become eggs or hands.
                    _lastRandomRepresentationType = RandomRepresentationType();
                    return;
                }
            }
        }

        private void GenerateConsecutiveCards(A178Statement statement, List<CardData> cards)
        {
            // The card count comes from the list passed in, not from the statement.
            int numberCards = cards.Count;
            int firstNumber = statement.GenerateStartingNumber;
            Queue<int> cardNumbers = new Queue<int>();
            // Fills numbers one apart, e.g. a start of 2 with four cards gives 2,3,4,5.
            for (int i = 0; i < numberCards; i++)
            {
                cardNumbers.Enqueue(firstNumber);
                firstNumber++;
            }

            // Needs the full set before drawing, because one out-of-range number changes the style
            // for every card.
            DetectDiceImpossibility(cardNumbers);

            for (int i = 0; i < numberCards; i++)
            {
                // Weight equals the index, which is the card's rank from smallest to largest
                // because the numbers rise with i.
                cards[i].Weight = i;
                _numberAsSprites.SetRepresentation(cardNumbers.Dequeue(), cards[i].InteriorContainer, null, _lastRandomRepresentationType);
            }
        }

        private void GenerateOddEvenCards(A178Statement statement, List<CardData> cards)
        {
            int numberCards = cards.Count;
            int firstNumber;

            // Rerolls the start while its parity matches the last round, so odd and even alternate
            // between exercises. _lastPair true means the last round was even.
            do
            {
                // This loop only ends when the starting-number source can return a number of the
                // needed parity.
                firstNumber = statement.GenerateStartingNumber;
            } while (CheckOddEven(firstNumber));

            // Flipped after the reroll so it records this run's parity: from false, an even start
            // is forced and the flag becomes true.
            _lastPair = !_lastPair;
            Queue<int> cardNumbers = new Queue<int>();
            for (int i = 0; i < numberCards; i++)
            {
                cardNumbers.Enqueue(firstNumber);
                // E.g. a start of 4 with five cards gives 4,6,8,10,12; runs like this go past six
                // and drop the dice style.
                firstNumber += EVEN_SUM;
            }

            DetectDiceImpossibility(cardNumbers);

            for (int i = 0; i < numberCards; i++)
            {
                _numberAsSprites.SetRepresentation(cardNumbers.Dequeue(), cards[i].InteriorContainer, null, _lastRandomRepresentationType);
                cards[i].Weight = i;
            }
        }

        /// <summary>
        /// True when the number has the same parity as the last run: even when _lastPair is true,
        /// odd when it is false.
        /// </summary>
        private bool CheckOddEven(int number)
        {
            return (_lastPair && number % 2 == 0) || (!_lastPair && number % 2 != 0);
        }

        public override void Help(bool isCalledByHelper)
        {
        }

        public override InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfiguration;
        }

        public override BackgroundConfiguration ConfigureBackground()
        {
            return _backgroundConfiguration;
        }

        public override StepsConfiguration ConfigureSteps()
        {
            return _stepsConfiguration;
        }

        public override StatementText SetStatementText()
        {
            if (_statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG)
            {
                return _smallToBigStatementText;
            }

            return _bigToSmallStatementText;
        }

        /// <summary>
        /// Leaves the style and parity fields as they are, so the alternation carries over between
        /// rounds on the same instance.
        /// </summary>
        public override void Reset()
        {
        }
    }
}
