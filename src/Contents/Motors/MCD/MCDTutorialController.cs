/*
 * Runs the tutorial hand in two phases. First, with every card's drag disabled, the hand drags a
 * random card that can be placed onto its correct set. When that animation stops, dragging is
 * re-enabled and a coroutine on the controller waits until every card sits in a set. If the step
 * is still 0 at that point, the hand then points at the submit button.
 */
using Core.UI.TutorialHand;
using Definitions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDTutorialController
    {
        private List<MCDCard> _cards;
        private TutorialHandController _handController;
        private MCDSet[] _sets;
        private MCDController _controller;
        public MCDTutorialController(List<MCDCard> cards, TutorialHandController handController, MCDSet[] sets, MCDController controller)
        {
            _cards = cards;
            _handController = handController;
            _sets = sets;
            _controller = controller;
        }

        public void StartDragTutorial()
        {
            int randomCard;
            for (int x = 0;x < _cards.Count;x++)
            {
                _cards[x].EnableDrag(false);
            }
            // Requires at least one card with CanBePlaced set. Random indexes are drawn until one
            // such card is found.
            do
            {
                randomCard = Random.Range(0, _cards.Count);
            }
            while (!_cards[randomCard].CanBePlaced);
            Vector2 position = _cards[randomCard].SelectCorrectSet(_sets);
            // The target set's position is converted into the hand's local space before being
            // passed to DragAnimation.
            TutorialHandAnimation tutorialHandAnimation = _handController.DragAnimation(_cards[randomCard].gameObject, _handController.transform.InverseTransformPoint(position), false);
            tutorialHandAnimation.RestoreParent = false;
            // The handlers capture randomCard, which is fixed once the loop ends. At the end of
            // the drag, the card is handled as dropped and then BlockCard is called.
            tutorialHandAnimation.OnDragAnimationStart += () => _cards[randomCard].EnableCollider(false);
            tutorialHandAnimation.OnDragAnimationEnd += () => _cards[randomCard].OnDragEnd(_cards[randomCard].gameObject);
            tutorialHandAnimation.OnDragAnimationEnd += () => _cards[randomCard].BlockCard();
            tutorialHandAnimation.OnDragAnimationStop += () =>
            {
                for (int x = 0; x < _cards.Count; x++)
                {
                    _cards[x].EnableDrag(true);
                }
                _controller.StartCoroutine(WaitUntilAllOnSet());
            };
            
        }

        /// <summary>
        /// Checks every frame until every card has an AttachedSet. If the player has already moved
        /// past step 0, the click hint is skipped.
        /// </summary>
        private IEnumerator WaitUntilAllOnSet()
        {
            yield return new WaitUntil(() =>
            {
                bool hasAllCardsOnSet = true;
                for (int x = 0; x < _cards.Count; x++)
                {
                    if (_cards[x].AttachedSet == null)
                    {
                        hasAllCardsOnSet = false;
                    }
                }
                return hasAllCardsOnSet;
            });
            if(_controller.CurrentStep != 0)
            {
                yield break;
            }
            StartClickTutorial();
        }
        private void StartClickTutorial()
        {
            Vector3 position = _handController.transform.InverseTransformPoint(_controller.SubmitButton.transform.position);
            _handController.ClickAnimation(position, false);
        }
    }
}
