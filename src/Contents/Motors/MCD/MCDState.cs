/*
 * Holds the runtime side of a round: the card objects it instantiates, the sets they go on and the
 * help controller. Variations call InstantiateBlankCards and InstantiateTags while loading,
 * IsInputOk when the answer is checked and ResetState between rounds. InitState builds the help
 * factory and then the help controller through hooks that subclasses fill. It also wires the end
 * of the correction display to the controller's manual submit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDState : IMCDState
    {
        private MCDCard _cardPrefab;
        private Transform _answerParent;

        protected List<MCDCard> _cardList = new List<MCDCard>();

        protected MCDSet[] _sets;
        protected MCDController _controller;

        protected MCDHelpFactory _helpFactory;
        protected MCDHelpController _helpController;

        public MCDSet[] Sets => _sets;

        // GENERACION DE EL ESTADO ALMACEN DE LOS DATOS
        protected MCDState(MCDController contrller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent)
        {
            _controller = contrller;
            _sets = sets;
            _answerParent = answerParent;
            _cardPrefab = cardPrefab;
        }

        //INIT STATE
        public virtual void InitState()
        {
            GenerateHelpFactory();
            GenerateHelpController();

            // Needs _helpController to be set by GenerateHelpController; in this class that hook
            // is empty.
            _helpController.OnFinishedShowCorrection += _controller.ManualSubmit;
        }
        //INSTANTIATE MCD CARD OPERATIONS
        public virtual List<MCDCard> InstantiateBlankCards(int cards)
        {
            // Returns this same list, so any reference a caller keeps is emptied and refilled by
            // later calls.
            _cardList.Clear();
            for (int i = 0; i < cards; i++)
            {
                var card = UnityEngine.Object.Instantiate(_cardPrefab.gameObject, _answerParent);
                // Each clone is activated explicitly and parented under _answerParent.
                card.SetActive(true);
                var mcdCard = card.GetComponent<MCDCard>();
                _cardList.Add(mcdCard);
            }

            return _cardList;
        }

        //INSTANTIATE TAGS
        public virtual List<MCDVariationScriptableObject.TagPosition> InstantiateTags(MCDTagScriptableObject tagBlock,
            MCDVariationScriptableObject.TagPosition[] tags)
        {
            List<MCDVariationScriptableObject.TagPosition> localPosition =
                new List<MCDVariationScriptableObject.TagPosition>();

            // Every entry is returned, but only those with a non-Global position get a visible
            // tag, on the set whose index is the position's int value.
            for (int j = 0; j < tags.Length; j++)
            {
                if (tags[j].setPosition != MCDSet.SetPosition.Global)
                {
                    _sets[(int) tags[j].setPosition].InstantiateVisibleTag(tagBlock, tags[j].tag);
                }
                localPosition.Add(tags[j]);
            }

            return localPosition;
        }

        /// <summary>
        /// Adds every tag to every set and enables each set's add-tag button; MCDTagState calls it
        /// after the visible tags are placed.
        /// </summary>
        protected void InstantiateGlobalTags(MCDTagScriptableObject tagBlock,
            MCDVariationScriptableObject.TagPosition[] tags)
        {
           for (int i = 0; i < _sets.Length; i++)
           {
               for (int j = 0; j < tags.Length; j++)
               {
                   _sets[i].InstantiateTag(tagBlock, tags[j].tag);
               }
               _sets[i].EnableAddTagButton();
           }
        }

        //RESET

        public virtual void HelpAction(int currentStep, bool isLastStep){ }

        /// <summary>
        /// Resets each set, then destroys every card object, walking the list from the end.
        /// </summary>
        public void ResetState()
        {
            for (int i = 0; i < _sets.Length; i++)
            {
                _sets[i].ResetSet();
            }

            for (int i = _cardList.Count - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(_cardList[i].gameObject);
            }
        }

        /// <summary>
        /// Locks dragging on all cards before checking, so input stays locked whatever the result.
        /// Fails if any set's CheckSet fails, or if an unattached card would have been correct on
        /// some set; otherwise returns true.
        /// </summary>
        public bool IsInputOk()
        {
           
            foreach (var cards in _cardList)
            {
                cards.EnableDrag(false);
            }

            foreach (var t in _sets)
            {
                if (t.CheckSet() == false)
                {
                    return false;
                }
            }
           
            foreach (var cards in _cardList)
            {
                if (cards.AttachedSet == null)
                {
                    foreach (var checkCorrectSet in _sets)
                    {
                        if (checkCorrectSet.IsCardOnCorrectSet(cards))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Attaches each card to every set that accepts it; if several do, AttachedSet ends up as
        /// the last of them in _sets.
        /// </summary>
        public void AttachCardsToSets(List<MCDCard> cardList)
        {
            foreach (var card in cardList)
            {
                foreach (var set in _sets)
                {
                    if (set.IsCardOnCorrectSet(card))
                    {
                        set.AttachCard(card);
                        card.AttachedSet = set;
                    }
                }
            }
        }
       

        protected virtual void GenerateHelpFactory() {}
        protected virtual void GenerateHelpController() {}

    }
}
