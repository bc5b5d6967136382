/*
 * Runs the help actions of the ordering game on the cards held by CardsDeckHandler. It colours
 * each card by correctness, locks the correct ones, and can move the rest into valid slots before
 * calling the controller's final transition. Completion of the moves is counted through callbacks.
 * The controller hosts the coroutine that unlocks the UI after the feedback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOHelpController
    {
        // PRIVATE VARIABLES

        private const float VISUAL_FEEDBACK_TIME = 2f;

        private MOController _controller;

        private int _numberCardsInPlace;

        private int _totalNumberCardsInPlaceToUpdate;

        /// <summary>
        /// Four seconds, longer than the two-second colour feedback, so the UI unlocks only after
        /// the colours have finished.
        /// </summary>
        private WaitForSeconds _waitColorCorrection = new WaitForSeconds(4f);

        private CardsDeckHandler _cardsDeckHandler;

        // PUBLIC VARIABLES

        public float VisualFeedbackTime { get { return VISUAL_FEEDBACK_TIME; } }

        // METHODS

        public MOHelpController(MOController controller, CardsDeckHandler cardsDeckHandler)
        {
            _controller = controller;
            _cardsDeckHandler = cardsDeckHandler;
        }

        // Methods

        public void VisualFeedbackCorrection(bool unlockAfter = false)
        {
            int numberCards = _cardsDeckHandler.NumberCards;
            List<CardController> playerCards = _cardsDeckHandler.GetPlayersOrderedCards();
            // Index i is the card's current slot in player order; a correct card is locked there,
            // and CollapsePossibilities pins it to that slot.
            for (int i = 0; i < numberCards; i++)
            {
                playerCards[i].Color.SetCorrectColorFeedback(playerCards[i].IsCorrect, VISUAL_FEEDBACK_TIME);
                if (playerCards[i].IsCorrect)
                {
                    playerCards[i].Block(true);
                    _cardsDeckHandler.CollapsePossibilities(playerCards[i], i);
                }
            }

            if (unlockAfter)
            {
                _controller.StartCoroutine(UnlockAfterWait());
            }
        }

        public void SetCorrectOrder()
        {
            _cardsDeckHandler.DraggableStatusAllCards(false);
            List<CardController> playerCards = _cardsDeckHandler.GetPlayersOrderedCards();
            HashSet<int> usedPositions = new HashSet<int>();
            // Cards locked earlier stay put. Each unlocked card goes to the first of its possible
            // slots that is neither taken in this pass nor held by a locked card, and falls back
            // to its first possible slot when none is free.
            for (int numberCards = _cardsDeckHandler.NumberCards, i = 0; i < numberCards; i++)
            {
                if (!playerCards[i].IsBlocked)
                {
                    int possiblePosition = playerCards[i].PossiblePositions[0];
                    foreach (int position in playerCards[i].PossiblePositions)
                    {
                        if (!usedPositions.Contains(position) && !playerCards[position].IsBlocked)
                        {
                            possiblePosition = position;
                            break;
                        }
                    }
                    usedPositions.Add(possiblePosition);
                    // Counted before the move starts so UpdateCardsInPlace knows how many arrivals
                    // to wait for; if every card is already locked, no move starts and
                    // FinalTransition is not reached from here.
                    _totalNumberCardsInPlaceToUpdate++;
                    // The target is the last stable position of the card currently sitting in the
                    // chosen slot.
                    playerCards[i].Movement.MoveToPosition(playerCards[possiblePosition].LastStablePosition, UpdateCardsInPlace);
                }
            }
        }

        private void UpdateCardsInPlace()
        {
            _numberCardsInPlace++;
            // Both counters are zeroed before the transition so a later SetCorrectOrder starts
            // counting from zero.
            if (_numberCardsInPlace == _totalNumberCardsInPlaceToUpdate)
            {
                _numberCardsInPlace = 0;
                _totalNumberCardsInPlaceToUpdate = 0;

                _controller.FinalTransition();
            }
        }

        private IEnumerator UnlockAfterWait()
        {
            yield return _waitColorCorrection;
            _controller.UnLockUI();
        }
    }
}
