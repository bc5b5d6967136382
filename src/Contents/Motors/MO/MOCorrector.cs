/*
 * Works out which positions each card may occupy under the statement's order type, then grades the
 * player's arrangement against them. SetOrderType must be called first, since the comparer it
 * picks drives SetPossibleCardsOrder and DetectAlreadyCorrectCardDeck. CorrectCards then checks
 * each card's index in the player's order against its stored positions.
 */
using System.Collections.Generic;

namespace Contents.Motors.MO
{
    public class MOCorrector
    {
        private IComparer _comparer;
        private Dictionary<OrderType, IComparer> _comparerByOrderType;
        
        public bool IsCorrect { get; private set; }

        public enum OrderType
        {
            SMALL_TO_BIG,
            BIG_TO_SMALL
        }
        
        public MOCorrector()
        {
            _comparerByOrderType = new Dictionary<OrderType, IComparer>()
            {
                [OrderType.SMALL_TO_BIG] = new SmallToBigComparer(),
                [OrderType.BIG_TO_SMALL] = new BigToSmallComparer()
            };
        }
        
        public void SetOrderType(OrderType orderType)
        {
            // The dictionary indexer throws for an unmapped key; both enum values are mapped in
            // the constructor.
            _comparer = _comparerByOrderType[orderType];
        }
        
        /// <summary>
        /// Sets the list of correct positions for all cards
        /// </summary>
        public void SetPossibleCardsOrder(List<CardController> cards)
        {
            // The copy shrinks as cards are placed, while position counts up across passes until
            // it reaches cards.Count.
            var copyCardsList = new List<CardController>(cards);
            var possiblePositions = cards.Count;
            int position = 0;

            while (position < possiblePositions)
            {
                for (int cardIndex = 0; cardIndex < copyCardsList.Count; cardIndex++)
                {
                    position = CompareCards(copyCardsList, cardIndex, position);
                }
            }
        }
        
        /// <summary>
        /// A card is placed at position only if the comparer accepts it against every other
        /// unplaced card; otherwise position comes back unchanged. Equal-weight cards share a
        /// block: a placed card with one twin at position 0 gets {0, 1}, the twin gets a copy, both
        /// leave the list and 2 is returned.
        /// </summary>
        private int CompareCards(List<CardController> cards, int cardIndex, int position)
        {
            var cardsLength = cards.Count;
            Queue<CardController> sameCards = new Queue<CardController>();

            for (var i = 0; i < cardsLength; i++)
            {
                if (cardIndex != i)
                {
                    if (!_comparer.Compare(cards[cardIndex].Weight, cards[i].Weight))
                        return position;

                    if (cards[cardIndex].Weight == cards[i].Weight)
                        sameCards.Enqueue(cards[i]);
                }
            }

            cards[cardIndex].PossiblePositions.Add(position);
            cards[cardIndex].SameCards = sameCards;
            int sameCardsNumber = cards[cardIndex].SameCards.Count;

            if (sameCardsNumber != 0)
            {
                SetAllPossiblePositions(cards[cardIndex], position);
                SetSameCardsPosition(cards[cardIndex]);
            }

            RemovePositionedCards(cards, cards[cardIndex]);
            
            return position += (1 + sameCardsNumber);
        }

        private void SetAllPossiblePositions(CardController card, int position)
        {
            int sameCardsNumber = card.SameCards.Count;
            for(int i = 0; i < sameCardsNumber; i++)
            {
                position++;
                card.PossiblePositions.Add(position);
            }
        }

        private void SetSameCardsPosition(CardController card)
        {
            foreach (var sameCard in card.SameCards)
            {
                // Each same-weight card gets its own list copy, so a later CollapsePossibilities
                // edit on one card does not change another.
                sameCard.PossiblePositions = new List<int>(card.PossiblePositions);
            }
        }

        private void RemovePositionedCards(List<CardController> cards, CardController positionedCard)
        {
            cards.Remove(positionedCard);
            foreach (var sameCard in positionedCard.SameCards)
                cards.Remove(sameCard);
        }

        /// <summary>
        /// Every card's IsCorrect flag is set, even after a failure. The overall result is correct
        /// only if each card's index in the player's order is one of its possible positions.
        /// </summary>
        public void CorrectCards(List<CardController> playerOrderedCards)
        {
            var cardsLength = playerOrderedCards.Count;
            IsCorrect = true;
            for(int i = 0; i < cardsLength; i++)
            {
                playerOrderedCards[i].IsCorrect = (playerOrderedCards[i].PossiblePositions.Contains(i));
                if (IsCorrect && !playerOrderedCards[i].IsCorrect)
                    IsCorrect = false;
            }
        }
        
        /// <summary>
        /// True when each neighbouring pair in list order passes the comparer; the shuffler calls
        /// it on the deck list, whose order matches slot order.
        /// </summary>
        public bool DetectAlreadyCorrectCardDeck(List<CardController> cards)
        {
            int numberCards = cards.Count;
            for (var i = 0; i < numberCards - 1; i++)
            {
                if(!_comparer.Compare(cards[i].Weight, cards[i+1].Weight))
                    return false;
            }

            return true;
        }
    }
}
