/*
 * Builds and owns the deck of cards inside the answer box and runs drag-and-drop reordering.
 * CreateCards instantiates the prefab into the container, subscribes to each card's drag events
 * and records each card's laid-out position as its LastStablePosition slot. While a card is
 * dragged, a coroutine on the shared coroutine holder swaps slots with any unblocked card it comes
 * near. On release the card travels back to whatever slot it now owns. The other methods act on
 * the whole deck for the animator, corrector, shuffler and controller: ordering by x, narrowing
 * possible positions, colors, draggability and sorting order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardsDeckHandler
    {
        private AnswerBoxHandler _answerBoxHandler;

        private Transform _cardsContainer;
        private GameObject _cardPrefab;
        private MonoBehaviour _coroutineHolder;

        /// <summary>
        /// Handle of the running SortOnDrag loop, kept so a new drag or a drop can stop it; null
        /// until the first drag.
        /// </summary>
        private Coroutine _sortOnDragCoroutine;
        private CardController _currentDraggedCard;
        /// <summary>
        /// Card that was released and is still travelling back to its slot; a new drag demotes its
        /// sorting order and forgets it.
        /// </summary>
        private CardController _returningCard;

        private CardsDeckTextSizer _cardsDeckTextSizer;

        /// <summary>
        /// Compared against a squared distance, so a swap triggers when the dragged card is within
        /// 1 world unit of another card's slot.
        /// </summary>
        private const float MIN_CARD_DISTANCE = 1f;

        public int NumberCards { get; private set; }
        public List<CardController> Cards { get; private set; } = new List<CardController>();

        public CardsDeckHandler(AnswerBoxHandler answerBoxHandler, GameObject cardPrefab, MonoBehaviour coroutineHolder)
        {
            _answerBoxHandler = answerBoxHandler;
            _cardsContainer = answerBoxHandler.CardsContainer;
            _cardPrefab = cardPrefab;
            _coroutineHolder = coroutineHolder;
            _cardsDeckTextSizer = new CardsDeckTextSizer(coroutineHolder);
        }

        public void CreateCards(int numberCards)
        {
            // NumberCards is the count that later loops use, such as GetPlayersOrderedCards and
            // the sorting-order flips, rather than Cards.Count.
            NumberCards = numberCards;
            // The controller calls DestroyCards beforehand; here the list is simply replaced.
            Cards = new List<CardController>();
            while (Cards.Count != numberCards)
            {
                var card = _cardPrefab.InstantiateAndGet<CardController>(_cardsContainer);
                card.Init();
                card.Draggable.OnDragStartEvent += OnDragStart;
                card.Draggable.OnDragEndEvent += OnDragEnd;
                Cards.Add(card);
            }
            // The layout is rebuilt before SetLastStablePositions, so the recorded slots are the
            // positions the layout assigns.
            _answerBoxHandler.ForceRebuildLayout();
            SetLastStablePositions();
        }
        
        /// <summary>
        /// Builds one CardData per card in list order, which the controller hands to the variations
        /// manager.
        /// </summary>
        public List<CardData> CreateCardsData()
        {
            var cardsData = new List<CardData>();
            foreach (var card in Cards)
            {
                cardsData.Add(new CardData(card));
            }
            return cardsData;
        }
        
        /// <summary>
        /// Returns a copy of the current cards list with all cards ordered by their horizontal position
        /// </summary>
        public List<CardController> GetPlayersOrderedCards()
        {
            // Selection sort by CurrentPosition.x, ascending: each pass takes the leftmost
            // remaining card, and because of the strict < a tie goes to the card earlier in Cards.
            // E.g. x values 50, -20, 10 give the cards in the order -20, 10, 50. The deck list
            // itself is not reordered.
            var playersOrderedCards = new List<CardController>();
            var correctableCards = new List<CardController>(Cards);
            for (int i = 0; i < NumberCards; i++)
            {
                CardController orderedCard = GetSmallestCard(correctableCards);
                playersOrderedCards.Add(orderedCard);
                correctableCards.Remove(orderedCard);
            }

            return playersOrderedCards;
        }

        private static CardController GetSmallestCard(List<CardController> cards)
        {
            // Returns null for an empty list.
            CardController smallestCard = null;
            float smallestPosition = float.MaxValue;

            for (int i = 0; i < cards.Count; i++)
            {
                var cardPosition = cards[i].CurrentPosition.x;
                if (cardPosition < smallestPosition)
                {
                    smallestCard = cards[i];
                    smallestPosition = cardPosition;
                }
            }

            return smallestCard;
        }

        public void DestroyCards()
        {
            foreach (var card in Cards)
                card.Destroy();

            Cards.Clear();
        }

        /// <summary>
        /// Subscribed to every card's drag-start event; cards whose Draggable is switched off are
        /// ignored here, while OnCardDragStart itself makes no such check.
        /// </summary>
        private void OnDragStart(GameObject cardObject)
        {
            var card = cardObject.GetComponent<CardController>();
            
            if (!card.Draggable.IsDraggable)
                return;
            
            OnCardDragStart(card);
        }

        public void OnCardDragStart(CardController card)
        {
            // Stops any earlier sort loop so only one card at a time drives slot swaps.
            if (_sortOnDragCoroutine != null)
                _coroutineHolder.StopCoroutine(_sortOnDragCoroutine);

            _currentDraggedCard = card;
            
            HandleReturningCard();
            
            // Halts any movement the card had in progress, such as a return trip to its slot.
            _currentDraggedCard.Movement.StopCardMovement();
            _sortOnDragCoroutine = _coroutineHolder.StartCoroutine(SortOnDrag(_currentDraggedCard));
        }

        private void HandleReturningCard()
        {
            // If the newly dragged card is the one still returning, it is simply forgotten.
            // Otherwise the returning card, unless blocked, gets the RETURNING sort order and is
            // then forgotten.
            if (_returningCard == _currentDraggedCard)
                _returningCard = null;

            if (_returningCard != null)
            {
                if (!_returningCard.IsBlocked)
                    _returningCard.CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.RETURNING);
                
                _returningCard = null;
            }
        }

        public void OnDragEnd(GameObject cardObject)
        {
            // Returns early when no drag is in progress, for example a drag end on a non-draggable
            // card whose start was ignored.
            if (!_currentDraggedCard)
                return;
            
            _coroutineHolder.StopCoroutine(_sortOnDragCoroutine);
            
            // LastStablePosition may have changed through swaps during the drag; the sorting order
            // layer is reset on arrival.
            _currentDraggedCard.Movement.MoveToPosition(_currentDraggedCard.LastStablePosition,
                _currentDraggedCard.CanvasHandler.ResetSortingOrderLayer);
            
            _returningCard = _currentDraggedCard;
            _currentDraggedCard = null;
        }

        private IEnumerator SortOnDrag(CardController draggedCard)
        {
            // Runs HandleCardsSwapping once per frame until OnCardDragStart or OnDragEnd stops it;
            // it never ends by itself.
            while (true)
            {
                HandleCardsSwapping(draggedCard);
                yield return null;
            }
        }

        private void HandleCardsSwapping(CardController draggedCard)
        {
            foreach (var card in Cards)
            {
                if(card == draggedCard || card.IsBlocked)
                    continue;

                // LastStablePosition is in the container's local space, so it is converted to
                // world space before it is compared with the dragged card's world position.
                var cardsWorldDistance = (_cardsContainer.TransformPoint(card.LastStablePosition) - draggedCard.Transform.position).sqrMagnitude;
                
                if (cardsWorldDistance < MIN_CARD_DISTANCE)
                {
                    // The two cards trade slots. The dragged card takes the other's slot, where it
                    // lands on release, and the other card animates into the dragged card's old
                    // slot, drawn with the RETURNING order until it arrives.
                    var draggedCardPreviousPosition = draggedCard.LastStablePosition;
                    draggedCard.LastStablePosition = card.LastStablePosition;
                    card.LastStablePosition = draggedCardPreviousPosition;

                    card.CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.RETURNING);

                    card.Movement.MoveToPosition(card.LastStablePosition, card.CanvasHandler.ResetSortingOrderLayer);
                }
            }
        }

        private void SetLastStablePositions()
        {
            foreach (var card in Cards)
                card.LastStablePosition = card.CurrentPosition;
        }

        /// <summary>
        /// Fixes blockedCard to blockedPosition and removes that position from every other card.
        /// E.g. two equal-weight cards both hold {1, 2}; blocking one at 2 leaves it {2} and the
        /// other {1}.
        /// </summary>
        public void CollapsePossibilities(CardController blockedCard, int blockedPosition)
        {
            foreach (var card in Cards)
            {
                if (card == blockedCard)
                    continue;
                
                if(card.PossiblePositions.Contains(blockedPosition))
                    card.PossiblePositions.Remove(blockedPosition);
            }
            
            blockedCard.PossiblePositions.Clear();
            blockedCard.PossiblePositions.Add(blockedPosition);
        }

        public void DraggableStatusAllCards(bool status)
        {
            foreach (var card in Cards)
                card.DraggableStatus(status);
        }

        public void SetDraggableAllUnblockedCards()
        {
            foreach (var card in Cards)
            {
                if (!card.IsBlocked)
                    card.DraggableStatus(true);
            }
        }

        public void ColorCorrectAllCards()
        {
            foreach (var card in Cards)
                card.Color.SetCorrectColorFeedback();
        }

        public void InitialColorsAllCards()
        {
            foreach (var card in Cards)
                card.Color.ResetColors();
        }

        /// <summary>
        /// Gives the last card order 0 and the first card NumberCards - 1, so earlier cards draw
        /// above later ones; with 3 cards, cards[0] gets 2, cards[1] gets 1 and cards[2] gets 0.
        /// </summary>
        public void FlipDeckSortingOrderLayer(List<CardController> cards)
        {
            for (int i = 0; i < NumberCards; i++)
                cards[NumberCards - 1 - i].CanvasHandler.SetSortingOrderInLayer(i);
        }
        
        /// <summary>
        /// Walks from index NumberCards - 1 down to index 1, giving each of those cards its own
        /// index as sorting order, so later cards in the given list draw above earlier ones.
        /// </summary>
        public void InverseFlipDeckSortingOrderLayer(List<CardController> cards)
        {
            for (int i = NumberCards-1; i > 0; i--)
                cards[i].CanvasHandler.SetSortingOrderInLayer(i);
        }

        public void ResetDeckSortingOrder()
        {
            foreach (var card in Cards)
                card.CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.RESTING);
        }

        public void DetectCardsTextResize()
        {
            // Reads the first card's text, so the deck must not be empty; resizing is skipped when
            // that text is empty.
            if (!string.IsNullOrEmpty(Cards[0].CardContentHandler.Text.text))
            {
                _cardsDeckTextSizer.SetMaxTextSizeForAllCards(Cards);
            }
        }

        /// <summary>
        /// Acts only on cards already flagged IsBlocked, applying the block and its color feedback.
        /// </summary>
        public void BlockAllMarkedCards()
        {
            foreach (var card in Cards)
            {
                if (card.IsBlocked)
                {
                    card.Block(true);
                    card.Color.SetBlockedColorFeedback();
                }
            }
        }
    }
}
