/*
 * Shuffles the deck by swapping cards between slots at random until the corrector no longer judges
 * the list order to be correct. Blocked cards are never picked, so they keep both their index and
 * their slot. It gives up at once when all cards share one weight or fewer than two cards are
 * unblocked.
 */
using System;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardsDeckShuffler
    {
        private const int MIN_RANDOM_CARDS_NUMBER = 2;

        private MOCorrector _corrector;
        private CardsDeckHandler _cardsDeckHandler;

        public CardsDeckShuffler(CardsDeckHandler cardsDeckHandler, MOCorrector corrector)
        {
            _corrector = corrector;
            _cardsDeckHandler = cardsDeckHandler;
        }

        public void ShuffleDeckUntilIncorrect()
        {
            if (DetectAllCardsSame())
                return;
            
            if(DetectRandomShufflingImpossibility())
                return;
            
            // The deck is checked only after a full round, so at least one round of swaps always
            // happens.
            do
            {
                ShuffleCards();
            }
            while (_corrector.DetectAlreadyCorrectCardDeck(_cardsDeckHandler.Cards));  
        }

        /// <summary>
        /// One round performs NumberCards random swaps; e.g. 5 cards means 5 swaps, and some of
        /// them may undo earlier ones.
        /// </summary>
        private void ShuffleCards()
        {
            var cardsNumber = _cardsDeckHandler.NumberCards;

            for (var i = 0; i < cardsNumber; i++)
            {
                var randomNumbers = GetTwoRandomNumbers(cardsNumber);
                SwapCardsPositions(randomNumbers.Item1, randomNumbers.Item2);
            }
        }

        /// <summary>
        /// Random.Range with int bounds excludes maxNumber, so indices fall in 0..maxNumber-1. The
        /// loops end only when at least two unblocked cards exist, which ShuffleDeckUntilIncorrect
        /// checks first.
        /// </summary>
        private (int,int) GetTwoRandomNumbers(int maxNumber)
        {
            var randomNumber1 = 0;
            do
            {
                randomNumber1 = UnityEngine.Random.Range(0, maxNumber);
            }
            while (_cardsDeckHandler.Cards[randomNumber1].IsBlocked);

            var randomNumber2 = 0;
            do
            {
                randomNumber2 = UnityEngine.Random.Range(0, maxNumber);
            }
            while (randomNumber1 == randomNumber2 || _cardsDeckHandler.Cards[randomNumber2].IsBlocked);

            return (randomNumber1, randomNumber2);
        }

        /// <summary>
        /// The cards trade list indices while each index keeps its slot position. Swapping A (index
        /// 0, slot x) with B (index 1, slot y) leaves B at index 0 with slot x and A at index 1
        /// with slot y, so list order keeps matching slot order.
        /// </summary>
        private void SwapCardsPositions(int cardNumber1, int cardNumber2)
        {
            var tempCardPosition = _cardsDeckHandler.Cards[cardNumber1].LastStablePosition;
            var tempCardPosition2 = _cardsDeckHandler.Cards[cardNumber2].LastStablePosition;

            var tempCard = _cardsDeckHandler.Cards[cardNumber1];
            _cardsDeckHandler.Cards[cardNumber1] = _cardsDeckHandler.Cards[cardNumber2];
            _cardsDeckHandler.Cards[cardNumber1].LastStablePosition = tempCardPosition;
            
            _cardsDeckHandler.Cards[cardNumber2] = tempCard;
            _cardsDeckHandler.Cards[cardNumber2].LastStablePosition = tempCardPosition2;
        }

        /// <summary>
        /// Compares neighbours in list order; with zero or one card the loop does not run and true
        /// is returned.
        /// </summary>
        private bool DetectAllCardsSame()
        {
            var cardsNumber = _cardsDeckHandler.NumberCards;
            
            for (int i = 0; i < cardsNumber - 1; i++)
            {
                if(_cardsDeckHandler.Cards[i].Weight != _cardsDeckHandler.Cards[i+1].Weight)
                    return false;
            }

            return true;
        }

        private bool DetectRandomShufflingImpossibility()
        {
            //Only blocked cards remain
            return (_cardsDeckHandler.NumberCards - GetNumberBlockedCards() < MIN_RANDOM_CARDS_NUMBER);
        }

        private int GetNumberBlockedCards()
        {
            var numberBlockedCards = 0;
            foreach (var card in _cardsDeckHandler.Cards)
                if (card.IsBlocked)
                    numberBlockedCards++;

            return numberBlockedCards;
        }
    }
}
