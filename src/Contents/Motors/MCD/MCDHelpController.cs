/*
 * Runs the three help levels of the card-sorting activity over the cards and sets the controller
 * hands in. The first step has every set animate and split its attached cards into wrong and right
 * ones, sending the wrong ones back and blocking the right ones. The second step repeats that and
 * then places the first free card that some set takes. The correction puts each card that is loose
 * or wrongly placed onto the first set that accepts it, turns off dragging, and raises
 * OnFinishedShowCorrection after a two-second wait run as a coroutine on the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Definitions.General;

namespace Contents.Motors.MCD
{
    /// <summary>
    /// Help of the MCD activity: the first step sends the wrong cards back and fixes the right
    /// ones, the second also places one card, the correction places them all and then ends the
    /// statement.
    /// </summary>
    public class MCDHelpController : IMCDHelpController
    {
        private const float CORRECTION_SECONDS = 2f;

        public event VoidDelegate OnFinishedShowCorrection;

        protected readonly MCDController _controller;
        protected readonly List<MCDCard> _cards;
        protected readonly MCDSet[] _sets;

        public MCDHelpController(MCDController controller, List<MCDCard> cards, MCDSet[] sets)
        {
            _controller = controller;
            _cards = cards;
            _sets = sets;
        }

        public virtual void FirstStepHelp()
        {
            foreach (var set in _sets)
            {
                set.AnimateSet(out var incorrectCards, out var correctCards);
                foreach (var card in incorrectCards)
                    card.ReturnToAnswers();
                foreach (var card in correctCards)
                    card.BlockCard();
            }
        }

        public virtual void SecondStepHelp()
        {
            FirstStepHelp();
            foreach (var card in _cards)
            {
                // Blocked cards are already right, and attached ones were judged right by the
                // first step, so only loose cards are tried.
                if (card.Blocked || card.AttachedSet != null)
                    continue;
                if (PlaceOnCorrectSet(card))
                    return;
            }
        }

        public virtual void ShowCorrection()
        {
            foreach (var card in _cards)
            {
                // A wrongly placed card is sent back first, so the check below sees it as loose
                // and places it on a right set.
                if (card.AttachedSet != null && !card.AttachedSet.IsCardOnCorrectSet(card))
                    card.ReturnToAnswers();
                if (card.AttachedSet == null)
                    PlaceOnCorrectSet(card);
                card.EnableDrag(false);
            }
            _controller.StartCoroutine(FinishCorrection());
        }

        private IEnumerator FinishCorrection()
        {
            yield return new WaitForSeconds(CORRECTION_SECONDS);
            OnFinishedShowCorrection?.Invoke();
        }

        /// <summary>
        /// Returns false when no set both accepts the card and takes it; the card is then left
        /// where it is.
        /// </summary>
        private bool PlaceOnCorrectSet(MCDCard card)
        {
            foreach (var set in _sets)
            {
                // AttachCard can refuse, such as for a full set; the loop then goes on to the next
                // accepting set.
                if (!set.IsCardOnCorrectSet(card) || !set.AttachCard(card))
                    continue;
                card.AttachedSet = set;
                card.BlockCard();
                return true;
            }
            return false;
        }
    }
}
