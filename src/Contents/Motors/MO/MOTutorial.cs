/*
 * Plays a guided demonstration of the ordering game with an animated hand. InitTutorial picks the
 * first unlocked card that is out of place, pins it to a target slot and drags it there. After the
 * drag it shows a click on the submit button if the order is now correct, and otherwise asks the
 * controller to settle the cards. When no card is out of place it goes straight to the submit
 * click, and the click hint stays until the submit button fires once.
 */
using System.Collections;
using System.Collections.Generic;
using Core.UI.TutorialHand;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOTutorial
    {
        private const float HAND_SCALE = 0.5f;
        private const float HAND_CLICK_ROTATION = -220;
        private MOController _controller;
        private TutorialHandController _tutorialHandController;
        private TutorialHandAnimation _tutorialHandAnimation;
        private CardsDeckHandler _cardsDeckHandler;


        public MOTutorial(MOController controller, TutorialHandController tutorialHandController, CardsDeckHandler cardsDeckHandler)
        {    
            _controller = controller;
            _tutorialHandController = tutorialHandController;
            _cardsDeckHandler = cardsDeckHandler;
        }

        public void InitTutorial()
        {
            List<CardController> playerCards = _cardsDeckHandler.GetPlayersOrderedCards();
            CardController currentSelectedCard = null;

            for (int i = 0; i < playerCards.Count; i++)
            {
                // A card is out of place when its current index is not among its possible
                // positions; locked cards are skipped.
                if(!playerCards[i].IsBlocked && !playerCards[i].PossiblePositions.Contains(i))
                {
                    currentSelectedCard = playerCards[i];
                    break;
                }
            }
            
            //IF there's no card to move, we go to click requirement
            if(!currentSelectedCard)
            {
                ClickSubmitTutorial();
                return;
            }

            // The first possible slot is taken as the target, and CollapsePossibilities pins the
            // card to it before the animation starts.
            int possibleId = currentSelectedCard.PossiblePositions[0];

            _cardsDeckHandler.CollapsePossibilities(currentSelectedCard, possibleId);

            // The destination is where the card now in that slot last rested.
            Vector3 finalPosition = playerCards[possibleId].LastStablePosition;

            _controller.StartCoroutine(DragTutorial(currentSelectedCard, finalPosition));
        }

        private IEnumerator DragTutorial(CardController card, Vector3 endPosition)
        {
            _cardsDeckHandler.OnCardDragStart(card);
            // Raises the card to the grabbed sorting layer so it draws above the other cards while
            // the hand drags it.
            card.CanvasHandler.SetSortingOrderBySortType(CardCanvasHandler.SortType.GRABBED);

            TutorialHandAnimation handAnimation = _tutorialHandController.DragAnimation(card.gameObject, endPosition, false);

            // Polls each frame until the hand animation object is destroyed; Unity's overloaded
            // null check reports a destroyed component as null.
            while(handAnimation != null)
            {
                yield return null;
            }
            
            // Ends the drag as if the card were dropped, then locks the card so later passes that
            // skip locked cards leave it alone.
            _cardsDeckHandler.OnDragEnd(null);
            card.IsBlocked = true;

            if (_controller.CorrectStatement())
            {
                ClickSubmitTutorial();
            }
            else
            {
                _controller.CardsInPlaceAction();
            }
        }
        private void ClickSubmitTutorial()
        {
            _controller.CardsInPlaceAction();
            // Kept in a field so OnSubmitClicked can stop this same animation.
            _tutorialHandAnimation = _tutorialHandController.ClickAnimation(_controller.SubmitButton.transform.localPosition, true);
            SetClickHandScale(_tutorialHandAnimation.transform);
            // Subscribed here and removed in OnSubmitClicked, so the hint stops on the first
            // submit click only.
            _controller.SubmitButton.OnPointerClickEvent += OnSubmitClicked;
        }

        private void SetClickHandScale(Transform transform)
        {
            transform.localScale = new Vector2(HAND_SCALE, HAND_SCALE);
            transform.rotation = Quaternion.Euler(0, 0, HAND_CLICK_ROTATION);
        }

        private void OnSubmitClicked()
        {
            _controller.SubmitButton.OnPointerClickEvent -= OnSubmitClicked;
            _tutorialHandAnimation.StopHandAnimation();
        }
    }
}
