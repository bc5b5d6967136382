/*
 * Abstract base for one MCD variation: it stores the variation asset, the state assigned through
 * SetVariationState, and the cards and tags a subclass produces during LoadStatement. From the
 * tags in _tags it works out which asset cards fit the left set, the right set or neither, and
 * marks each card's CanBePlaced on the asset. GetRandomCard hands out cards that still have no
 * info. SetVariationState must be called before LoadStatement, since loading uses _variationState
 * to create tags and cards.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using MyBox;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public abstract class MCDVariationBlock
    {
        protected List<MCDCard> _cards = new List<MCDCard>();
        protected List<MCDVariationScriptableObject.TagPosition> _tags = new List<MCDVariationScriptableObject.TagPosition>();

        protected MCDVariationScriptableObject _variationScriptable;
        protected MCDDependencies _dependencies;
        protected MCDScriptableDependencies _scriptableDependencies;

        protected MCDState _variationState;
      
        protected MCDTutorialController _tutorialController;

        //BASIC OPERATIONS 
        protected MCDVariationBlock(MCDVariationScriptableObject scriptableObject)
        {
            _variationScriptable = scriptableObject;
        }

        public abstract InterfaceConfiguration ConfigureInterface();
        public abstract StepsConfiguration ConfigureSteps();
        public abstract StatementText SetStatementText();
        
        public abstract void InitializeVariation(MCDDependencies dependencies,
            MCDScriptableDependencies _scriptableDependencies);
        public abstract void LoadStatement();
        public abstract void ResetStatement();

        public abstract void HelpAction(int currentStep, bool isLastStep);
        public abstract bool IsInputOk();
        public abstract void Tutorial();


        public MCDController.VariationType GetCurrentVariationType() => _variationScriptable.VariationType;

        public void SetVariationState(MCDState state)
        {
            _variationState = state;

        }

        /// <summary>
        /// Returns asset cards carrying every tag placed on the given side. Example: with Left tags
        /// Red and Circle, a card tagged Red, Circle, Big is kept and a card tagged Red, Square is
        /// not. If no tag is on that side, every card with at least one tag is kept.
        /// </summary>
        protected List<MCDCardScriptable> GetPossibleOptions(MCDSet.SetPosition position)
        {
            List<MCDCardScriptable> posibleOptions = new List<MCDCardScriptable>();
           List<MCDController.TagsType> typeTag = GetTags(position);
            for (int i = 0; i < _variationScriptable.CardsConfiguration.Cards.Length; i++)
            {
                var card = _variationScriptable.CardsConfiguration.Cards[i];

                for (int j = 0; j < (card.Tags.Length); j++)
                {
                    // The check is the same on every pass, so the inner loop only serves to skip
                    // cards with no tags, and break adds a card once.
                    if (ContainsAllTags(card, typeTag))
                    {
                        card.CanBePlaced = true;
                        posibleOptions.Add(card);
                        break;
                    }
                }
            }

            return posibleOptions;
        }
        /// <summary>
        /// Cards that match neither side's full tag list, flagged CanBePlaced false. If either side
        /// has no tags, ContainsAllTags is true for that side, and the pool comes out empty.
        /// </summary>
        protected List<MCDCardScriptable> GetImpossibleOptions()
        {
            List<MCDCardScriptable> imposibleOptions = new List<MCDCardScriptable>();
            List<MCDController.TagsType> leftTag = GetTags(MCDSet.SetPosition.Left);
            List<MCDController.TagsType> rightTag = GetTags(MCDSet.SetPosition.Right);
            for (int i = 0; i < _variationScriptable.CardsConfiguration.Cards.Length; i++)
            {
                var card = _variationScriptable.CardsConfiguration.Cards[i];

                for (int j = 0; j < (card.Tags.Length); j++)
                {
                    if (!ContainsAllTags(card, leftTag) && !ContainsAllTags(card, rightTag))
                    {
                        card.CanBePlaced = false;
                        imposibleOptions.Add(card);
                        break;
                    }
                }
            }

            return imposibleOptions;
        }

        private List<MCDController.TagsType> GetTags(MCDSet.SetPosition position)
        {
            List<MCDController.TagsType> tagsType = new List<MCDController.TagsType>();

            for (int i = 0; i < _tags.Count; i++)
            {
                if (_tags[i].setPosition == position)
                {
                    tagsType.Add(_tags[i].tag);
                }
            }

            return tagsType;
        }

        /// <summary>
        /// Counts matches of each wanted tag on the card and compares the total with the wanted
        /// count, so an empty list is always satisfied.
        /// </summary>
        private bool ContainsAllTags(MCDCardScriptable possibleCard, List<MCDController.TagsType> tagsTypes)
        {
            int count = 0;

            for (int i = 0; i < tagsTypes.Count; i++)
            {
                for (int j = 0; j < possibleCard.Tags.Length; j++)
                {
                    if (tagsTypes[i] == possibleCard.Tags[j])
                    {
                        count++;
                    }
                }
            }

            return count == tagsTypes.Count;
        }
        /// <summary>
        /// Redraws until it finds a card whose InfoSet is false, so at least one such card must
        /// remain or the loop never ends.
        /// </summary>
        protected int GetRandomCard()
        {
            int cardIndex = 0;
            do
            {
                cardIndex = Random.Range(0, _cards.Count);
            } while (_cards[cardIndex].InfoSet);

            return cardIndex;
        }
    }
}
