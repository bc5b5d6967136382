/*
 * Plays the deck's entry and exit animations as coroutines on the controller; starting one stops
 * the previous one, so only one runs at a time. The entry snaps all cards to one shared start
 * point, waits, then sends them to their slots one by one; the last card carries the controller's
 * CardsInPlaceAction callback. The exit shows correct colors, waits, then sends the cards back in
 * left-to-right order; the last card carries an optional end action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOAnimator
    {
        private const float CARD_INITIAL_WAIT = 1f;
        private const float CARD_TRANSITION_WAIT = 0.25f;
        private const float FINAL_ANIMATION_WAIT = 2f;

        private MOController _controller;
        private CardsDeckHandler _cardsDeckHandler;

        /// <summary>
        /// Cached so the same WaitForSeconds instances can be yielded repeatedly without allocating
        /// new ones.
        /// </summary>
        private readonly WaitForSeconds _waitInitialAnimation = new WaitForSeconds(CARD_INITIAL_WAIT);
        private readonly WaitForSeconds _waitCardTransition = new WaitForSeconds(CARD_TRANSITION_WAIT);
        private readonly WaitForSeconds _waitFinalAnimation = new WaitForSeconds(FINAL_ANIMATION_WAIT);

        /// <summary>
        /// Shared start and end point for every card: the entry starts from here and the exit
        /// returns here.
        /// </summary>
        private readonly Vector3 _initalPosition = new Vector3(0f, -500f, 0f);

        public float CardTransitionTime => CARD_TRANSITION_WAIT;

        private Coroutine _animationCoroutine;
        /// <summary>
        /// Stored by FinalAnimation for the last card's exit move and cleared once that move has
        /// been started.
        /// </summary>
        private Action _finalEndAction;

        public MOAnimator(MOController controller, CardsDeckHandler cardsDeckHandler)
        {
            _controller = controller;
            _cardsDeckHandler = cardsDeckHandler;
        }
        
        public void InitialAnimation()
        {
            if (_animationCoroutine != null)
                _controller.StopCoroutine(_animationCoroutine);

            _animationCoroutine = _controller.StartCoroutine(StartInitialAnimation());
        }

        public void FinalAnimation(Action endAction = null)
        {
            if (_animationCoroutine != null)
                _controller.StopCoroutine(_animationCoroutine);
            
            _finalEndAction = endAction;
            _animationCoroutine = _controller.StartCoroutine(StartFinalAnimation());

        }

        private IEnumerator StartInitialAnimation()
        {
            InitialCardsPosition();
            yield return _waitInitialAnimation;
            yield return CardsInPlacement();
        }

        private void InitialCardsPosition()
        {
            _cardsDeckHandler.DraggableStatusAllCards(false);
            SetInitialPosition(_initalPosition);
            _cardsDeckHandler.FlipDeckSortingOrderLayer(_cardsDeckHandler.Cards);
        }

        private void SetInitialPosition(Vector3 position)
        {
            foreach (var card in _cardsDeckHandler.Cards)
                card.Movement.SnapToPosition(position);
        }

        /// <summary>
        /// The last card is handled separately so only its arrival triggers CardsInPlaceAction.
        /// With 4 cards, cards 0 to 2 start 0.25 s apart and the last card starts 0.75 s after the
        /// first, 1.75 s after the entry began.
        /// </summary>
        private IEnumerator CardsInPlacement()
        {
            var numberCards = _cardsDeckHandler.NumberCards;
            yield return PlaceCardsInScene(numberCards-1);

            PlaceCardWithActionInScene(numberCards-1);
        }

        /// <summary>
        /// After each wait the next card is raised to the GRABBED order before it starts moving.
        /// Cards must hold numberCards + 1 entries, which CardsInPlacement ensures by passing
        /// NumberCards - 1.
        /// </summary>
        private IEnumerator PlaceCardsInScene(int numberCards)
        {
            for (var i = 0; i < numberCards; i++)
            {
                _cardsDeckHandler.Cards[i].Movement.MoveToPosition(_cardsDeckHandler.Cards[i].LastStablePosition, null);

                yield return _waitCardTransition;
                _cardsDeckHandler.Cards[i+1].CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.GRABBED);
            }
        }

        private void PlaceCardWithActionInScene(int numberCard)
        {
            var card = _cardsDeckHandler.Cards[numberCard];
            card.Movement.MoveToPosition(card.LastStablePosition, _controller.CardsInPlaceAction);
            // The whole deck's sorting order is reset as soon as the last card starts moving, not
            // when it arrives.
            _cardsDeckHandler.ResetDeckSortingOrder();
        }

        private IEnumerator StartFinalAnimation()
        {
            _cardsDeckHandler.ColorCorrectAllCards();
            _cardsDeckHandler.ResetDeckSortingOrder();
            
            // Cards ordered by x get rising sorting order, so right-hand cards draw on top during
            // the 2 s pause; colors return to normal before the exit.
            _cardsDeckHandler.InverseFlipDeckSortingOrderLayer(_cardsDeckHandler.GetPlayersOrderedCards());

            yield return _waitFinalAnimation;
            _cardsDeckHandler.InitialColorsAllCards();
            yield return CardsOutPlacement();
        }

        private IEnumerator CardsOutPlacement()
        {
            // Order is measured at this moment; the rightmost card leaves last and carries the end
            // action.
            var cards = _cardsDeckHandler.GetPlayersOrderedCards();
            var numberCards = cards.Count;

            yield return PlaceCardsOutScene(cards, numberCards-1);

            cards[numberCards - 1].Movement.MoveToPosition(_initalPosition, _finalEndAction); 
            _finalEndAction = null;
        }

        private IEnumerator PlaceCardsOutScene(List<CardController> cards, int lastNumberCard)
        {
            for (int i = 0; i < lastNumberCard; i++)
            {
                cards[i].Movement.MoveToPosition(_initalPosition, null);
                yield return _waitCardTransition;
            }
        }
    }
}
